/*
 * Reads a shape font table from a binary stream and hands its description, metrics and glyphs to a
 * consumer font. Read skips two 16-bit values and reads a shape count. It then reads that many
 * code/length header pairs and walks the shape records in header order, each a zero-terminated
 * name followed by data bytes. When the first header has code 0, that record supplies the
 * description, line height, ascent and descent instead of a glyph. ReadString reuses one
 * MemoryStream and empties it after each successful call.
 */
using System;
using System.IO;
using System.Text;

using Grand;

using App.StrokeFonts;
using ShxFonts;
using StrokeGlyph=App.StrokeFonts.StrokeGlyph;

namespace BinaryRecords {
	/// <summary>
	/// Skeleton for font SHX reader.
	/// For internal use only.
	/// </summary>
	internal class TableRecordReader{
		private struct RecordHeader{
			public ushort Code;//Shape number
			public ushort Length;//bytes length
			public RecordHeader(ushort code, ushort length) {
				Code=code;
				Length=length;
			}
		}
		protected internal System.IO.BinaryReader Reader;
		protected readonly System.Text.Encoding TextEncoding;
		protected internal ShxFonts.ShxFont Consumer;
		private readonly MemoryStream buffer;
		
		internal TableRecordReader(System.IO.BinaryReader reader, System.Text.Encoding encoding,ShxFonts.ShxFont consumer){
			Reader=reader; TextEncoding=encoding; Consumer=consumer;
			this.buffer=new MemoryStream();
		}
		internal virtual void Read() {
			Reader.ReadUInt16();//low
			Reader.ReadUInt16();//hight
			
			ushort shapeCount=Reader.ReadUInt16(); //number of shapes
			// shapeCount is unsigned, so only zero returns here, and an empty table adds nothing
			// to the consumer.
			if(shapeCount<=0) {
				return;
			}
			RecordHeader[] headers=new RecordHeader[shapeCount];
			int index=0;
			for(; index<shapeCount; index++) {
				ushort code=Reader.ReadUInt16();//shape number
				ushort length=Reader.ReadUInt16();//shape size
				headers[index]=new RecordHeader(code, length);
			}
			int first=0;//shape number
			if(headers[0].Code==0) {
				first=1;
				Consumer.SetDescription(ReadString());
				// The fourth byte is read to keep the stream position right but is not used.
				byte[] bytes=Reader.ReadBytes(4);
				Consumer.SetLineHeight(bytes[0]);
				Consumer.SetAscent(bytes[1]);
				Consumer.SetDescent(bytes[2]);
			}
			for(int shape=first; shape<shapeCount; shape++) {//loop all shapes
				long start=Reader.BaseStream.Position;
				string name=ReadString();//read shape name
				long nameLength=(Reader.BaseStream.Position-start);
				// The header length counts the name and its terminator, so subtracting what
				// ReadString consumed leaves the data size; for example, length 10 with name "A"
				// (2 bytes) reads 8 data bytes.
				byte[] data=Reader.ReadBytes(headers[shape].Length-(int)nameLength);
				int code=headers[shape].Code;
				// Codes 256 to 258 map to the degree, plus-minus and diameter signs, and higher
				// codes map to '\0'. Codes up to 255 are decoded from the code's bytes in machine
				// order, keeping the first char.
				char symbol=	code>255?
					code==256?'\u00B0'://°
					code==257?'\u00B1'://±
					code==258?'\u00D8'://Ø
					'\x00'
					:TextEncoding.GetChars(System.BitConverter.GetBytes(headers[shape].Code))[0];
				Consumer.AddGlyph( new StrokeGlyph(Consumer, (ushort)code, symbol, name, data) );
			}
		}
		protected internal string ReadString() {
			byte value;
			try {
				value=Reader.ReadByte();
				while(value!=0) {//read next symbol
					buffer.WriteByte(value);
					value=Reader.ReadByte();
				}
			}catch { return null; }
			string text=TextEncoding.GetString(buffer.GetBuffer(), 0, (int)buffer.Length);
			// GetBuffer returns the whole backing array, which is why the length is passed
			// explicitly above, and clearing it here lets the next call start empty.
			buffer.SetLength(0);
			buffer.Position=0;
			return text;
		}
	}
}
