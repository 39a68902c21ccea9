// Plain stand-in for the Tesseract OCR engine: no language data or native engine here, so every page reads as empty text.
using System;
using System.Drawing;

namespace Tesseract
{
    public enum EngineMode { TesseractOnly, LstmOnly, TesseractAndLstm, Default }

    public enum PageSegMode { OsdOnly, AutoOsd, AutoOnly, Auto, SingleColumn, SingleBlockVertText, SingleBlock, SingleLine, SingleWord, CircleWord, SingleChar, SparseText, SparseTextOsd, RawLine }

    public class TesseractEngine : IDisposable
    {
        public TesseractEngine(string datapath, string language, EngineMode engineMode) { }

        public Page Process(Bitmap image, PageSegMode pageSegMode) { return new Page(); }

        public void Dispose() { }
    }

    public class Page : IDisposable
    {
        public string GetText() { return ""; }

        public void Dispose() { }
    }
}
