using System;
using System.Collections.Generic;
using Grand;

namespace Forming
{
    /// <summary>
    /// 图形集合: the store a Forming draws from (FigureSet is the default one).
    /// </summary>
    public interface FigureCollection
    {
        void Add(Figure e);
        void AddRange(IList<Figure> es);
        void Remove(Figure e);
        void Clear();
        void ForEach(Func<Figure, bool> f);
        int Count { get; }
        Figure this[int i] { get; }
    }

    /// <summary>
    /// Bits of Figure.m_mode: Cancel hides a figure while a moved copy is previewed, Instance is
    /// the hidden bit set by Visible = false, Selected and Grip the highlight states.
    /// </summary>
    public static class FigureMode
    {
        public const byte Cancel = 1;
        public const byte Instance = 2;
        public const byte Selected = 4;
        public const byte Grip = 8;
    }

    /// <summary>
    /// Flags for Forming.Reduction: which pieces of interaction state to clear.
    /// </summary>
    public static class CLEARTYPE
    {
        public const uint GRIP = 1;
        public const uint SELECT = 2;
        public const uint EDIT = 4;
        public const uint Text = 8;
        public const uint Catch = 16;
        public const uint ALL = GRIP | SELECT | EDIT | Text | Catch;
    }

    public enum ResultStatus
    {
        OK,
        Cancel,
        Keyword,
        Other
    }

    /// <summary>
    /// Text alignment bits used by DrawText: 1/2 shift the text left by half/all of its width,
    /// 4/8 down by half/all of its height.
    /// </summary>
    [Flags]
    public enum TextLayout
    {
        Left = 0,
        HorizonalCenter = 1,
        Right = 2,
        VerticalCenter = 4,
        Bottom = 8
    }

    public enum ArrowType
    {
        ArrowArchTick,
        ArrowDatumFilled,
        ArrowClosedBlank
    }

    /// <summary>
    /// A curve piece (SLine, SArc) that can be intersected with another.
    /// </summary>
    public interface Linear
    {
        Boundf Bound { get; }
        Pointf[] Intersect(Linear s);
    }

    /// <summary>
    /// Called with text typed during a prompt; the handler may change the prompt.
    /// </summary>
    public delegate void MouseInPutCall(string txt, ref string prompt);

    public delegate void SelectStateChangeEventHandler(Figure sender, bool select);

    public delegate void FormingSoonDeleteEventHandler(IList<Figure> es);

    public delegate void FormingFinishDeleteEventHandler(IList<Figure> es);

    public delegate void FigureClickEventHandler(Forming sender, Figure e, Pointf pt);

    public delegate void SelectionClearEventHandler(Forming sender);
}
