using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Grand;

using ShxFonts;
using App.StrokeFonts;
using StrokeGlyph=App.StrokeFonts.StrokeGlyph;

namespace DictionaryRecords {
	/// <summary>
	/// Unifont SHX reader.
	/// For internal use only.
	/// </summary>
	internal class DictionaryRecordReader:BinaryRecords.TableRecordReader {
		//Shape code range entry.
		private struct IndexedRecordHeader {
			public ushort Code;//Starting shape code of the range
			public ushort Length;//Length of the range
			public IndexedRecordHeader(ushort code, ushort length) {
				Code=code;
				Length=length;
			}
		}
		//Location of a shape definition in the file.
		private class RecordLocation {
			public readonly ushort StartCode;//Shape code
			public readonly ushort Size;//Length of the shape definition, in bytes
			public readonly uint Offset;//Offset of the shape definition
			public RecordLocation (ushort startCode, ushort size, uint offset) {
				this.StartCode=startCode;
				this.Size=size;
				this.Offset=offset;
			}
		}
		internal DictionaryRecordReader(BinaryReader reader, Encoding encoding, ShxFont consumer):base(reader,encoding,consumer){
		}
		internal override void Read() {
			ushort shapeCount=Reader.ReadUInt16();//Number of font shapes
			ushort rangeCount=Reader.ReadUInt16();//Defines the number of ranges in the font sequence 
			IndexedRecordHeader[] ranges=new IndexedRecordHeader[rangeCount];
			int rangeIndex=0;
			for(; rangeIndex<rangeCount; rangeIndex++) {
				ushort code=Reader.ReadUInt16();//Starting shape code for the specified ranges
				ushort length=Reader.ReadUInt16();//Length of the range
				ranges[rangeIndex]=new IndexedRecordHeader(code, length);
			}
			// Entries are keyed by file offset so each definition is found by where the stream
			// stands when it is reached.
			Dictionary<long,RecordLocation> locations=new Dictionary<long, RecordLocation>(shapeCount);
			int shapeIndex=0;
			for(; shapeIndex<shapeCount; shapeIndex++) {
				ushort code=Reader.ReadUInt16();//shape code
				ushort size=Reader.ReadUInt16();//shape code bytes length, used in laters reads
				uint offset=Reader.ReadUInt32();//Offset of the shape definition
				// Entries with offset zero have no definition and are never stored.
				if(offset!=0) {
					RecordLocation location=new RecordLocation(code, size, offset);
					// Two entries with the same offset leave only the last one.
					locations[offset]=location;
				}
			}
			ushort locationCount=(ushort)locations.Count;
			// The definitions must lie back to back in the same order as the offsets; if the
			// stream stands anywhere without an entry, reading stops with an exception.
			for(int shape=0; shape<locationCount; shape++) {//loop all shapes
				long position=Reader.BaseStream.Position;
				RecordLocation location=null;
				locations.TryGetValue(position, out location);
				if(location==null) {
					throw new Exception("An error occurs while reading shape ");
				}
				if(location.StartCode==0) {
					//shape 0 contains special settings for font
					long start=Reader.BaseStream.Position;
					ReadString();//read shape name
					long nameLength=(Reader.BaseStream.Position-start);
					int remaining=location.Size-(int)nameLength;
					// A five-byte settings block is read as height, a skipped byte, descent,
					// spacing and a skipped byte; any other size as line height, ascent and
					// descent with the rest skipped.
					if(remaining==5) {
						Consumer.SetHeight(Reader.ReadByte());
						Reader.ReadByte();
						Consumer.SetDescent(Reader.ReadByte());
						Consumer.SetSpacing(Reader.ReadByte());
						Reader.ReadByte();
					}else {
						Consumer.SetLineHeight(Reader.ReadByte());					
						Consumer.SetAscent(Reader.ReadByte());					
						Consumer.SetDescent(Reader.ReadByte());
						while(remaining-->3) {
							Reader.ReadByte();
						}
					}
				}else {
					long start=Reader.BaseStream.Position;
					string name=ReadString();//read shape name
					long nameLength=(Reader.BaseStream.Position-start);
					byte[] data=Reader.ReadBytes(location.Size-(int)nameLength);
					char symbol=	StrokeGlyph.DecodeCode(TextEncoding, location.StartCode);
					// When the code decodes to this character, the name is replaced by the
					// definition bytes in hex, such as "0A,FF,00,".
					if(symbol==0x5F20) {
						//no unicode char, show shape bytes
						StringBuilder builder=new StringBuilder();
						for(int i=0; i<data.Length; i++) {
							builder.Append(data[i].ToString("X2"));
							builder.Append(',');
						}
						string hex=builder.ToString();
						name=hex;
					}
					Consumer.AddGlyph( new StrokeGlyph(Consumer, location.StartCode, symbol, name, data) );
				}
			}
		}
	}
}
