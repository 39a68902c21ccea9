using System;
using System.Text;
using System.IO;
using Grand;

using ShxFonts;
using StrokeGlyph=App.StrokeFonts.StrokeGlyph;

namespace SimpleRecords {
	/// <summary>
	/// Big font SHX reader.
	/// For internal use only.
	/// </summary>
	internal class SimpleRecordReader:BinaryRecords.TableRecordReader {
		internal SimpleRecordReader(BinaryReader reader, Encoding encoding, ShxFont consumer):base(reader,encoding,consumer){
		}
		/// <summary>
		/// The big-font header is ordered differently: shape count first, then a value skipped,
		/// then the header length.
		/// </summary>
		internal override void Read() {
			ushort shapeCount=Reader.ReadUInt16();//number of shapes
			Reader.ReadUInt16();//low
			ushort headerLength=Reader.ReadUInt16();//hight

			long start=Reader.BaseStream.Position;
			string description=ReadString();//shape name
			long end=Reader.BaseStream.Position;
			Consumer.SetDescription(description);
			// The header length covers the description and its terminator, so the rest is the
			// settings block; at least five bytes are indexed from it.
			byte[] bytes=Reader.ReadBytes((int)(headerLength-(end-start)));
			Consumer.SetLineHeight(bytes[0]);					
			Consumer.SetAscent(bytes[1]);
			Consumer.SetDescent(bytes[2]);
			Consumer.SetKind(bytes[3]);
			Consumer.SetVersion(bytes[4]);

			// The loop starts at 1 because the header block counts as the first shape.
			for(int i=1; i<shapeCount; i++) {//loop all shapes
				ushort code=Reader.ReadUInt16();//Shape number in font sequence
				ushort length=Reader.ReadUInt16();//Bytes length
				start=Reader.BaseStream.Position;
				string name=ReadString();//read shape name
				long nameLength=(Reader.BaseStream.Position-start);
				byte[] data=Reader.ReadBytes(length-(int)nameLength);//read shape description
				// The code becomes the glyph symbol as one UTF-16 value, with no encoding step.
				Consumer.AddGlyph( new StrokeGlyph(Consumer, code, Convert.ToChar(code), name, data) );
			}
		}
	}
}
