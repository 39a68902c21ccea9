/*
 * Reads and writes primitive values at a moving byte cursor inside a named memory-mapped region
 * that other processes can open by name. Open attaches to an existing map and Create makes or
 * reuses one; both take the usable length from the caller and return null on failure. Each Read or
 * Write maps a view just for its own bytes, then advances Position. Access past the length is
 * refused without moving the cursor, so typed reads return 0 and text reads return an empty
 * string. Reader and writer must make the same sequence of calls, since no types or offsets are
 * stored.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;
using System.Text;

namespace Grand
{
	public class MappedFileStream : IDisposable
	{
		private MemoryMappedFile mFile;
		/// <summary>
		/// Caller-stated size that bounds every read and write. Open does not check it against the
		/// map's real size.
		/// </summary>
		private long mLength;
		/// <summary>
		/// Byte offset of the next read or write.
		/// </summary>
		private int mPt;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MappedFileStream()
		{
			eubSsbdK97gmqXthiQ.eUc9bjVI2hakELayvm.i1VTZkczkLxDx();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (this.mFile != null)
			{
				this.mFile.Dispose();
			}
			this.mFile = null;
			this.mLength = 0L;
			this.mPt = 0;
		}

		public int Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.mPt;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Not range-checked. A cursor past the length just makes later reads and writes
				// fail their bounds check.
				this.mPt = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static MappedFileStream Open(string name, long length)
		{
			MappedFileStream result;
			try
			{
				MemoryMappedFile mFile = MemoryMappedFile.OpenExisting(name);
				MappedFileStream mappedFileStream = new MappedFileStream();
				mappedFileStream.mFile = mFile;
				mappedFileStream.mLength = length;
				result = mappedFileStream;
			}
			catch
			{
				result = null;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static MappedFileStream Create(string name, long length)
		{
			MappedFileStream result;
			try
			{
				MemoryMappedFile mFile = MemoryMappedFile.CreateOrOpen(name, length, MemoryMappedFileAccess.ReadWrite);
				MappedFileStream mappedFileStream = new MappedFileStream();
				mappedFileStream.mFile = mFile;
				mappedFileStream.mLength = length;
				result = mappedFileStream;
			}
			catch
			{
				result = null;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Write(byte[] buffer)
		{
			// All or nothing. Example: with length 16 and Position 12, an 8-byte write gives
			// 12+8=20 > 16, so nothing is written and Position stays 12. The sum is taken in long
			// so it cannot overflow int.
			if (this.mFile == null || (long)this.mPt + (long)buffer.Length > this.mLength)
			{
				return;
			}
			MemoryMappedViewAccessor memoryMappedViewAccessor = this.mFile.CreateViewAccessor((long)this.mPt, (long)buffer.Length);
			try
			{
				memoryMappedViewAccessor.WriteArray<byte>(0L, buffer, 0, buffer.Length);
			}
			finally
			{
				if (memoryMappedViewAccessor != null)
				{
					memoryMappedViewAccessor.Dispose();
				}
			}
			this.mPt += buffer.Length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Read(int len)
		{
			// Returns null for a closed map, a length below 1, or a read past the end, leaving
			// Position unchanged.
			if (this.mFile == null || len < 1 || (long)this.mPt + (long)len > this.mLength)
			{
				return null;
			}
			byte[] array = new byte[len];
			MemoryMappedViewAccessor memoryMappedViewAccessor = this.mFile.CreateViewAccessor((long)this.mPt, (long)len);
			try
			{
				memoryMappedViewAccessor.ReadArray<byte>(0L, array, 0, len);
			}
			finally
			{
				if (memoryMappedViewAccessor != null)
				{
					memoryMappedViewAccessor.Dispose();
				}
			}
			this.mPt += len;
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteDouble(double value)
		{
			// BitConverter uses the machine's byte order, so writer and reader must share it.
			this.Write(BitConverter.GetBytes(value));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double ReadDouble()
		{
			byte[] array = this.Read(8);
			// A failed read gives 0.0, which looks the same as a stored zero.
			if (array == null)
			{
				return 0.0;
			}
			return BitConverter.ToDouble(array, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteByte(byte value)
		{
			this.Write(new byte[]
				{
					value
				});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte ReadByte()
		{
			byte[] array = this.Read(1);
			if (array == null)
			{
				return 0;
			}
			return array[0];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteInt32(int value)
		{
			this.Write(BitConverter.GetBytes(value));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ReadInt32()
		{
			byte[] array = this.Read(4);
			if (array == null)
			{
				return 0;
			}
			return BitConverter.ToInt32(array, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteInt64(long value)
		{
			this.Write(BitConverter.GetBytes(value));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long ReadInt64()
		{
			byte[] array = this.Read(8);
			if (array == null)
			{
				return 0L;
			}
			return BitConverter.ToInt64(array, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteText(string s)
		{
			// Layout is one length byte, then that many UTF-8 bytes; null and empty both store a
			// lone 0.
			if (s == null || s.Length == 0)
			{
				this.WriteByte(0);
				return;
			}
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
			// The length prefix is one byte, so text longer than 255 UTF-8 bytes is cut to at most
			// 255 bytes, ending on a whole character.
			if (bytes.Length > 255)
			{
				int len = 255;
				// Backs off while bytes[len] is a UTF-8 continuation byte (10xxxxxx). Example: a
				// 3-byte character at bytes 254..256 makes bytes[255] a continuation, so len drops
				// to 254, its lead byte, and the resize drops the whole character.
				while (len > 0 && (bytes[len] & 0xC0) == 0x80)
				{
					len--;
				}
				Array.Resize(ref bytes, len);
			}
			this.WriteByte((byte)bytes.Length);
			this.Write(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ReadText()
		{
			int num = (int)this.ReadByte();
			if (num == 0)
			{
				return "";
			}
			byte[] array = this.Read(num);
			// The length byte has already been read here, so Position has moved one byte past
			// where it started.
			if (array == null)
			{
				return "";
			}
			return System.Text.Encoding.UTF8.GetString(array, 0, num);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Point2d ReadPoint2d()
		{
			double x = this.ReadDouble();
			double y = this.ReadDouble();
			return new Point2d(x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WritePoint2d(Point2d pt)
		{
			this.WriteDouble(pt.X);
			this.WriteDouble(pt.Y);
		}

		/// <summary>
		/// Stores only X and Y of a 3D point, in the same 16-byte layout that ReadPoint2d expects;
		/// Z is not kept.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WritePoint2d(Point3d pt)
		{
			this.WriteDouble(pt.X);
			this.WriteDouble(pt.Y);
		}
	}
}
