/*
 * Keeps a growable in-memory byte buffer with a read/write cursor, and FStream turns primitives,
 * strings, geometry, colors and nested objects into a fixed binary layout on top of it. Data comes
 * in through the constructors or the FStream factories (a caller's array, a file, a Base64 string,
 * a char-offset string or a named memory-mapped file). It goes out through WriteTo, SaveFile,
 * DataString/DataString2 or a memory map. ArrayStream holds the shared state (buffer, length,
 * position, capacity); each FStream write helper turns a value into bytes and passes them to
 * Write, and each read helper pulls bytes through Read starting at the current position. Nothing
 * in the stream records types, so values must be read back in the same order and with the same
 * types they were written. Collections and most strings carry a length prefix, and a zero count
 * comes back as null.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Drawing;
using System.Collections.Generic;

namespace Grand
{
	public abstract partial class ArrayStream
	{

        /// <summary>
        /// When a non-empty array is passed to the constructor it is stored by reference, not
        /// copied, so later writes into this buffer change the caller's array too.
        /// </summary>
        internal byte[] _buffer;		// Either allocated internally or externally.
        /// <summary>
        /// Bytes from _length up to _capacity are spare room; DataString, WriteTo and SaveFile only
        /// emit the first _length bytes.
        /// </summary>
        internal long _length;		// Number of bytes within the memory stream
        private long _position;		// Current read/write position within the buffer
        /// <summary>
        /// Both constructors set this to _buffer.Length, so capacity and the array size start out
        /// equal.
        /// </summary>
        private long _capacity;		// Number of bytes the memory stream can hold
        const int MemStreamMaxLength = Int32.MaxValue;


        #region constructors

        // 创建内存流
        public ArrayStream(byte[] bs)
        {
            // A null or empty array gets a fresh 256-byte buffer with length 0, so an empty stream
            // still has room to write into.
            if (bs == null || bs.Length == 0)
            {
                _buffer = new byte[256];
                _length = 0; 
            }
            else
            {
                // The caller's bytes count as existing content: Length is the full array size,
                // while Position starts at 0 so reading begins at the front.
                _buffer = bs;
                _length = _buffer.Length;
            }
            _position = 0;
            _capacity = _buffer.Length;
        }

        // 默认创建 长度为0，缓冲区为256
        public ArrayStream()
        {
            _buffer = new byte[256];
            _length = 0;
            _position = 0;
            _capacity = 256;
        }

        /// <summary>
        /// Length属性，只读
        /// </summary>
        public long Length
        {
            get
            {

                return _length;
            }

        }

        /// <summary>
        /// Position属性 可读可写
        /// </summary>
        public long Position
        {
            get
            {
                return _position;
            }
            set
            {
                // A value below 0 or above Int32.MaxValue is silently ignored and the old position
                // is kept; no exception is raised.
                if (value <= MemStreamMaxLength && value >= 0)
                {
                    _position = value;
                }

            }
        }

        /// <summary>
        /// Returns true only when value is larger than the current capacity and a new capacity was
        /// assigned; a negative value or one that already fits returns false and changes nothing.
        /// </summary>
        private bool EnsureCapacity(long value)
        {
            // Check for overflow
            if (value < 0)
            {
                return false;
            }

            if (value > _capacity)
            {
                // Growth takes the largest of the requested size, 256 and double the old capacity.
                // For example, with capacity 256 and value 300, 300 is raised to 512.
                long newCapacity = value;
                if (newCapacity < 256)
                    newCapacity = 256;
                if (newCapacity < _capacity * 2)
                    newCapacity = _capacity * 2;
                // Once doubling would pass 0x7FFFFFC6, that value is used instead unless the
                // request itself is larger, so growth stops doubling near the top of the int
                // range.
                if (_capacity * 2 > 0x7FFFFFC6)
                {
                    long newCap2 = value > (0x7FFFFFC6) ? value : (0x7FFFFFC6);
                    newCapacity = newCap2;
                }
                Capacity = newCapacity;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Encodes only the used bytes as Base64; FStream.StringData turns such a string back into
        /// a stream.
        /// </summary>
        public string DataString()
        {
            if (_length == 0)
                return "";

            string str = Convert.ToBase64String(_buffer, 0, (int)_length);
            return str;
        }

        /// <summary>
        /// Maps each used byte to one char by adding 21000, so byte 5 becomes char 21005;
        /// FStream.NewFile subtracts the same offset to rebuild the bytes.
        /// </summary>
        public string DataString2()
        {
            if (_length == 0)
                return "";

            StringBuilder sb = new StringBuilder((int)_length);
            for (int i = 0; i < _length; i++)
            {
                sb.Append((char)(_buffer[i] + 21000));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the used bytes at the target file stream's current position; it does nothing when
        /// the target is null or this stream is empty.
        /// </summary>
        public void WriteTo(FileStream stream)
        {
            if (stream != null && _length != 0)
            {
                stream.Write(_buffer, 0, (int)_length);
            }
        }

        /// <summary>
        /// Appends this stream's used bytes to the other stream at that stream's position through
        /// its Write.
        /// </summary>
        public void WriteTo(ArrayStream stream)
        {
            if (stream != null)
            {
                stream.Write(_buffer, 0, (int)_length);
            }
        }

        public void Close()
        {
        }

        /// <summary>
        /// FileMode.Create replaces any existing file at path with exactly the used bytes.
        /// </summary>
        public void SaveFile(string path)
        {
            var fs = new FileStream(path, FileMode.Create);
            fs.Write(this._buffer, 0, (int)_length);
            fs.Close();
        }



        #endregion
	}

    /// <summary>
    /// Adds typed read/write helpers; every helper advances Position by the number of bytes it
    /// consumes or produces.
    /// </summary>
    public class FStream : ArrayStream, IWriteObject, IReadObject
    {
        public FStream(byte[] bs) : base(bs) { }

        /// <summary>
        /// Passing null gives the empty 256-byte buffer path of the base constructor.
        /// </summary>
        public FStream() : base(null) { }

        /// <summary>
        /// The whole file is loaded and becomes the stream content with Position at 0.
        /// </summary>
        public static FStream OpenFile(string path)
        {
            var bt = File.ReadAllBytes(path);
            return new FStream(bt);
        }

        /// <summary>
        /// Null or empty input returns null instead of an empty stream; the input must be valid
        /// Base64 or Convert.FromBase64String throws.
        /// </summary>
        public static FStream StringData(string data)
        {
            if (data == null || data == "")
            {
                return null;
            }

            var bt = Convert.FromBase64String(data);
            return new FStream(bt);
        }

        /// <summary>
        /// Reverses DataString2: each char minus 21000, truncated to a byte, gives one byte, so
        /// char 21005 becomes 5. Null or empty input returns null.
        /// </summary>
        public static FStream NewFile(string dt)
        {
            if (dt == null || dt == "")
            {
                return null;
            }

            var bt = new byte[dt.Length];
            for (var i = 0; i < dt.Length; i++)
            {
                bt[i] = (byte)(dt[i] - 21000);
            }
            return new FStream(bt);
        }

        #region MemoryMap

        /// <summary>
        /// The map is created or opened with a capacity equal to the current length; this method
        /// writes none of the stream's bytes into it.
        /// </summary>
        public MemoryMappedFile CreateMemoryMappedFile(string name, MemoryMappedFileAccess mod)
        {
            return MemoryMappedFile.CreateOrOpen(name, _length, mod);
        }

        /// <summary>
        /// Copies the first length bytes of an existing named map into a new stream; a length below
        /// 1 returns null without touching the map.
        /// </summary>
        public static FStream OpenMemoryMappedFile(string name, int length)
        {
            if (length < 1)
                return null;
            var bs = new byte[length];
            // Both the map handle and the view accessor are disposed before returning, so the
            // returned stream holds a copy and not a live view.
            using (var mmf = MemoryMappedFile.OpenExisting(name))
            {
                using (var acc = mmf.CreateViewAccessor(0, bs.Length))
                {
                    acc.ReadArray(0, bs, 0, bs.Length);
                }
            }
            return new FStream(bs);
        }

        #endregion

        public void Write(byte[] buffer)
        {
            this.Write(buffer, 0, buffer.Length);
        }

        public int Read(byte[] buffer, int count)
        {
            return this.Read(buffer, 0, count);
        }


        /// <summary>
        /// BitConverter lays out each value in the machine's byte order, and the matching Read
        /// method uses the same converter, so files move only between machines with the same
        /// endianness.
        /// </summary>
        public void WriteInt16(short i)
        {
            this.Write(BitConverter.GetBytes(i), 0, 2);
        }

        public void WriteUInt16(UInt16 i)
        {
            this.Write(BitConverter.GetBytes(i), 0, 2);
        }

        public void WriteInt32(int i)
        {
            this.Write(BitConverter.GetBytes(i), 0, 4);
        }

        public void WriteUInt32(uint i)
        {
            this.Write(BitConverter.GetBytes(i), 0, 4);
        }

        public void WriteInt64(long i)
        {
            this.Write(BitConverter.GetBytes(i), 0, 8);
        }

        public void WriteDouble(double i)
        {
            this.Write(BitConverter.GetBytes(i), 0, 8);
        }
        public void WriteFloat(float i)
        {
            this.Write(BitConverter.GetBytes(i), 0, 4);
        }


        /// <summary>
        /// Writes one byte, 1 or 0; ReadBool treats only 1 as true.
        /// </summary>
        public void WriteBool(bool i)
        {
            this.WriteByte(i ? (byte)1 : (byte)0);
        }

        #region FileObject

        /// <summary>
        /// The layout is an Int32 byte count followed by UTF-16 bytes, so "ab" writes prefix 4 and
        /// then 4 bytes; null and "" both write a bare 0.
        /// </summary>
        [Obsolete("void WriteText(string s, Encoding e)")]
        public void WriteString(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                WriteInt32(0);
                return;
            }

            var bs = System.Text.Encoding.Unicode.GetBytes(s);
            WriteInt32(bs.Length);
            Write(bs, 0, bs.Length);
        }

        /// <summary>
        /// The layout is Encoding.Default bytes followed by a single 0 terminator, with no length
        /// prefix; the legacy ReadText() reads up to that terminator and then steps over it.
        /// </summary>
        [Obsolete("void WriteText(string s, Encoding e)")]
        public void WriteText(string s)
        {

            if (s != null && s.Length > 0)
            {

                var bs = System.Text.Encoding.Default.GetBytes(s);
                Write(bs, 0, bs.Length);

            }
            WriteByte(0);
        }

        /// <summary>
        /// The layout is a UInt16 byte count followed by the bytes in encoding e; null and "" both
        /// write count 0, and ReadText(Encoding) returns "" for either. The same encoding must be
        /// passed on both sides.
        /// </summary>
        public void WriteText(string s, Encoding e)
        {
            if (s != null && s.Length > 0)
            {
                var bs = e.GetBytes(s);
                // The length prefix is two bytes, so text whose encoded form is longer than 65535
                // bytes is rejected before anything is written.
                if (bs.Length > UInt16.MaxValue)
                    throw new ArgumentException("文本过长", "s");
                WriteUInt16((ushort)bs.Length);
                Write(bs, 0, bs.Length);
                return;
            }
            WriteUInt16(0);
        }

        /// <summary>
        /// 每字节一换，为了加密
        /// </summary>
        /// <param name="s"></param>
        [Obsolete("void WriteText(string s, Encoding e)")]
        public void WriteText2(string s)
        {
            // The layout matches WriteString (Int32 count, then bytes), but the bytes come from
            // Encoding.Default and each byte has its two 4-bit halves swapped.
            if (string.IsNullOrEmpty(s))
            {
                WriteInt32(0);
                return;
            }

            var bs = System.Text.Encoding.Default.GetBytes(s);
            for (var i = 0; i < bs.Length; i++)
            {
                var b = bs[i];
                // The shift pair swaps the halves of the byte once it is truncated back to a byte,
                // so 0x4A becomes 0xA4.
                bs[i] = (byte)((b >> 4) | (b << 4));
            }

            WriteInt32(bs.Length);
            Write(bs, 0, bs.Length);
        }

        /// <summary>
        /// Reads an Int32 count and applies the same half-swap to each byte, turning 0xA4 back into
        /// 0x4A, before decoding with Encoding.Default.
        /// </summary>
        [Obsolete("改用ReadText(Encoding)")]
        public string ReadText2()
        {
            var len = ReadInt32();
            if (len == 0)
                return "";
            // Rejects a negative count or one larger than the unread bytes before allocating, so a
            // corrupt prefix cannot force a huge array.
            CheckCount(len, 1);
            var bs = new byte[len];
            for (var i = 0; i < len; i++)
            {
                byte b = (byte)ReadByte();
                bs[i] = (byte)((b << 4) | (b >> 4));
            }

            string str = System.Text.Encoding.Default.GetString(bs, 0, len);
            return str;
        }

        #endregion

        #region Drawer

        /// <summary>
        /// Each 3-D point or vector takes 24 bytes (X, Y, Z as doubles) and each 2-D one takes 16;
        /// the CheckCount element sizes in the array readers rely on these sizes.
        /// </summary>
        public void WritePoint3d(Point3d pt)
        {
            WriteDouble(pt.X);
            WriteDouble(pt.Y);
            WriteDouble(pt.Z);
        }

        public void WriteVector3d(Vector3d pt)
        {
            WriteDouble(pt.X);
            WriteDouble(pt.Y);
            WriteDouble(pt.Z);
        }

        public void WriteVector2d(Vector2d pt)
        {
            WriteDouble(pt.X);
            WriteDouble(pt.Y);
        }

        public void WritePoint2d(Point2d pt)
        {
            WriteDouble(pt.X);
            WriteDouble(pt.Y);
        }

        /// <summary>
        /// The field order X1, Y1, X2, Y2 must match ReadBound2d.
        /// </summary>
        public void WriteBound2d(Bound2d b)
        {
            WriteDouble(b.X1);
            WriteDouble(b.Y1);
            WriteDouble(b.X2);
            WriteDouble(b.Y2);
        }

        /// <summary>
        /// The color is stored as its packed 32-bit ARGB value; ReadColor rebuilds it with
        /// Color.FromArgb, so only the ARGB value is kept.
        /// </summary>
        public void WriteColor(Color c)
        {
            WriteInt32(c.ToArgb());
        }

        /// <summary>
        /// All list writers share one layout: an Int32 count, then the elements. A null list and an
        /// empty list both write 0 and read back as null.
        /// </summary>
        public void WriteInt32Array(IList<int> list)
        {
            if (list == null || list.Count == 0)
            {
                WriteInt32(0);
                return;
            }

            WriteInt32(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                WriteInt32(list[i]);
            }
        }

        public void WritePoint2dArray(IList<Point2d> list)
        {
            if (list == null || list.Count == 0)
            {
                WriteInt32(0);
                return;
            }

            WriteInt32(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                Point2d pt = list[i];
                WritePoint2d(pt);
            }

        }

        public void WritePoint3dArray(IList<Point3d> list)
        {
            if (list == null || list.Count == 0)
            {
                WriteInt32(0);
                return;
            }

            WriteInt32(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                Point3d pt = list[i];
                WritePoint3d(pt);
            }
        }

        public void WriteVector2dArray(IList<Vector2d> list)
        {
            if (list == null || list.Count == 0)
            {
                WriteInt32(0);
                return;
            }

            WriteInt32(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                Vector2d pt = list[i];
                WriteVector2d(pt);
            }
        }

        public void WriteVector3dArray(IList<Vector3d> list)
        {
            if (list == null || list.Count == 0)
            {
                WriteInt32(0);
                return;
            }

            WriteInt32(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                Vector3d pt = list[i];
                WriteVector3d(pt);
            }
        }

        /// <summary>
        /// The Int32 length prefix is followed by the raw bytes; ReadByteArray returns null for the
        /// zero case.
        /// </summary>
        public void WriteByteArray(byte[] bs)
        {
            if (bs == null || bs.Length == 0)
            {
                WriteInt32(0);
                return;
            }

            WriteInt32(bs.Length);
            Write(bs);
        }

        /// <summary>
        /// Checks that count elements of elementSize bytes fit in what is left after Position. For
        /// example, with Length 100, Position 20 and size 16, at most 80/16 = 5 elements pass and 6
        /// throws EndOfStreamException.
        /// </summary>
        private void CheckCount(long count, int elementSize)
        {
            if (count < 0 || count > (Length - Position) / elementSize)
            {
                throw new EndOfStreamException();
            }
        }

        /// <summary>
        /// A stored length of 0 yields null, not an empty array, so callers must handle null.
        /// </summary>
        public byte[] ReadByteArray()
        {
            var ln = ReadInt32();
            if (ln == 0)
            {
                return null;
            }

            CheckCount(ln, 1);
            var bs = new byte[ln];
            Read(bs, 0, ln);
            return bs;
        }

        public short ReadInt16()
        {
            byte[] bt = new byte[2];
            Read(bt, 0, 2);
            return BitConverter.ToInt16(bt, 0); ;
        }

        public UInt16 ReadUInt16()
        {
            byte[] bt = new byte[2];
            Read(bt, 0, 2);
            // Reading through ToInt16 and casting to UInt16 keeps the same 16 bits, so values
            // above 32767 come back unchanged.
            return (UInt16)BitConverter.ToInt16(bt, 0);
        }

        public int ReadInt32()
        {
            byte[] bt = new byte[4];
            Read(bt, 0, 4);
            return BitConverter.ToInt32(bt, 0);
        }

        public uint ReadUInt32()
        {
            byte[] bt = new byte[4];
            Read(bt, 0, 4);
            return BitConverter.ToUInt32(bt, 0);
        }

        public long ReadInt64()
        {
            byte[] bt = new byte[8];
            Read(bt, 0, 8);
            return BitConverter.ToInt64(bt, 0);
        }

        public double ReadDouble()
        {
            byte[] bt = new byte[8];
            Read(bt, 0, 8);
            return BitConverter.ToDouble(bt, 0);
        }

        public float ReadFloat()
        {
            byte[] bt = new byte[4];
            Read(bt, 0, 4);
            return BitConverter.ToSingle(bt, 0);
        }


        public bool ReadBool()
        {
            return this.ReadByte() == 1;
        }

        [Obsolete("改用ReadText(Encoding)")]
        public string ReadString()
        {
            var len = ReadInt32();
            if (len == 0)
                return "";
            CheckCount(len, 1);
            var bs = new byte[len];
            Read(bs, 0, len);
            var str = System.Text.Encoding.Unicode.GetString(bs, 0, len);
            return str;
        }

        /// <summary>
        /// Expects the zero-terminated layout of WriteText(string). Position is moved past the
        /// terminator by hand in both branches so that the next read starts after it.
        /// </summary>
        [Obsolete("改用ReadText(Encoding)")]
        public string ReadText()
        {
            var len = Find0();
            if (len == 0)
            {
                Position += 1;//跳过0
                return "";
            }
            var bs = new byte[len];
            Read(bs, 0, len);

            Position += 1;//跳过0
            var str = System.Text.Encoding.Default.GetString(bs, 0, len);
            return str;
        }

        /// <summary>
        /// Reads the UInt16 count written by WriteText(string, Encoding), so at most 65535 bytes
        /// are read.
        /// </summary>
        public string ReadText(Encoding e)
        {
            int len = ReadUInt16();
            if (len == 0)
                return "";
            var bs = new byte[len];
            Read(bs, 0, len);

            var str = e.GetString(bs, 0, len);
            return str;
        }

        public Point3d ReadPoint3d()
        {
            // C# evaluates the arguments left to right, so the three reads fill X, Y and Z in the
            // order they were written.
            Point3d pt = new Point3d(ReadDouble(), ReadDouble(), ReadDouble());
            return pt;
        }

        public Vector3d ReadVector3d()
        {
            Vector3d pt = new Vector3d(ReadDouble(), ReadDouble(), ReadDouble());
            return pt;
        }

        public Vector2d ReadVector2d()
        {
            Vector2d pt = new Vector2d(ReadDouble(), ReadDouble());
            return pt;
        }

        public Point2d ReadPoint2d()
        {
            Point2d pt = new Point2d(ReadDouble(), ReadDouble());
            return pt;
        }

        /// <summary>
        /// Reads the four doubles in the same X1, Y1, X2, Y2 order that WriteBound2d writes them.
        /// </summary>
        public Bound2d ReadBound2d()
        {
            Bound2d b = new Bound2d();
            b.X1 = ReadDouble();
            b.Y1 = ReadDouble();
            b.X2 = ReadDouble();
            b.Y2 = ReadDouble();
            return b;
        }

        public Color ReadColor()
        {
            return Color.FromArgb(ReadInt32());
        }

        public int[] ReadInt32Array()
        {
            int len = ReadInt32();
            if (len == 0)
            {
                return null;
            }

            // The element size passed to CheckCount (4 here, 16 and 24 below, 12 for VertexF) must
            // equal the bytes each element read consumes, or the bound check is wrong.
            CheckCount(len, 4);
            var a = new int[len];
            for (int i = 0; i < len; i++)
            {
                a[i] = ReadInt32();
            }
            return a;
        }

        public Point2d[] ReadPoint2dArray()
        {
            int len = ReadInt32();
            if (len == 0)
            {
                return null;
            }

            CheckCount(len, 16);
            var a = new Point2d[len];
            for (int i = 0; i < len; i++)
            {
                Point2d p = ReadPoint2d();
                a[i] = p;
            }
            return a;
        }

        public Point3d[] ReadPoint3dArray()
        {
            int len = ReadInt32();
            if (len == 0)
            {
                return null;
            }

            CheckCount(len, 24);
            var a = new Point3d[len];
            for (int i = 0; i < len; i++)
            {
                Point3d p = ReadPoint3d();
                a[i] = p;
            }
            return a;
        }

        public Vector2d[] ReadVector2dArray()
        {
            int len = ReadInt32();
            if (len == 0)
            {
                return null;
            }

            CheckCount(len, 16);
            var a = new Vector2d[len];
            for (int i = 0; i < len; i++)
            {
                var p = ReadVector2d();
                a[i] = p;
            }
            return a;
        }

        public Vector3d[] ReadVector3dArray()
        {
            int len = ReadInt32();
            if (len == 0)
            {
                return null;
            }

            CheckCount(len, 24);
            var a = new Vector3d[len];
            for (int i = 0; i < len; i++)
            {
                var p = ReadVector3d();
                a[i] = p;
            }
            return a;
        }
        #endregion


        /// <summary>
        /// A null value throws ArgumentException. Otherwise the object serializes itself through
        /// its own Write, with this stream as the target.
        /// </summary>
        public void WriteObject<T>(T value) where T : IFileObject, new()
        {
            if (value == null)
            {
                throw new ArgumentException("参数不能为NULL");
            }
            var d = value as IFileObject;
            d.Write(this);
        }

        /// <summary>
        /// For a reference type T a new instance is created; otherwise default(T) is boxed into the
        /// interface variable, and Read fills that instance from the current position before it is
        /// returned as T.
        /// </summary>
        public T ReadObject<T>() where T : IFileObject, new()
        {
            IFileObject d = default(T) == null ? new T() : default(T);
            d.Read(this);
            return (T)Convert.ChangeType(d, typeof(T));
        }

        #region float

        public void WritePointf(Pointf pt)
        {
            WriteFloat(pt.X);
            WriteFloat(pt.Y);
        }

        public Pointf ReadPointf()
        {
            Pointf pt = new Pointf(ReadFloat(), ReadFloat());
            return pt;
        }

        public void WriteVectorf(Vectorf pt)
        {
            WriteFloat(pt.X);
            WriteFloat(pt.Y);
        }

        public Vectorf ReadVectorf()
        {
            Vectorf pt = new Vectorf(ReadFloat(), ReadFloat());
            return pt;
        }

        /// <summary>
        /// A vertex takes 12 bytes: a point as two floats, then the bulge as a float.
        /// </summary>
        public void WriteVertexF(VertexF pt)
        {
            WritePointf(pt.Point);
            WriteFloat(pt.Bulge);
        }

        public VertexF ReadVertexF()
        {
            Pointf pt = ReadPointf();
            float f = ReadFloat();
            return new VertexF(pt, f);
        }

        /// <summary>
        /// Uses the same Int32 count layout as the other list writers; null and empty both write 0.
        /// </summary>
        public void WriteVertexFs(IList<VertexF> pt)
        {
            if (pt == null || pt.Count == 0)
            {
                WriteInt32(0);
            }
            else
            {
                WriteInt32(pt.Count);
                for (int i = 0; i < pt.Count; i++)
                {
                    WriteVertexF(pt[i]);
                }
            }
        }

        /// <summary>
        /// A count of 0 gives null. Otherwise CheckCount with 12 bytes per vertex runs before the
        /// array is allocated.
        /// </summary>
        public VertexF[] ReadVertexFs()
        {
            int count = ReadInt32();
            if (count == 0)
            {
                return null;
            }
            else
            {
                CheckCount(count, 12);
                var vs = new VertexF[count];
                for (int i = 0; i < count; i++)
                {
                    vs[i] = ReadVertexF();
                }
                return vs;
            }
        }
        #endregion
    }
}
