using System;

namespace Grand
{
	public abstract partial class ArrayStream : IDisposable
	{
        /// <summary>
        /// Bytes the buffer holds; setting it reallocates (never below Length).
        /// </summary>
        public long Capacity
        {
            get
            {
                return _capacity;
            }
            set
            {
                if (value < _length || value > MemStreamMaxLength)
                    throw new ArgumentOutOfRangeException("value");
                if (value != _capacity)
                {
                    byte[] nb = new byte[value];
                    if (_length > 0)
                        Buffer.BlockCopy(_buffer, 0, nb, 0, (int)_length);
                    _buffer = nb;
                    _capacity = value;
                }
            }
        }

        public void WriteByte(byte value)
        {
            long end = _position + 1;
            EnsureCapacity(end);
            _buffer[_position] = value;
            _position = end;
            if (end > _length)
                _length = end;
        }

        /// <summary>
        /// The byte at Position, or -1 at the end.
        /// </summary>
        public int ReadByte()
        {
            if (_position >= _length)
                return -1;
            return _buffer[_position++];
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (count <= 0)
                return;
            long end = _position + count;
            EnsureCapacity(end);
            Buffer.BlockCopy(buffer, offset, _buffer, (int)_position, count);
            _position = end;
            if (end > _length)
                _length = end;
        }

        /// <summary>
        /// Copies up to count bytes from Position; returns how many there were.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            long n = _length - _position;
            if (n > count)
                n = count;
            if (n <= 0)
                return 0;
            Buffer.BlockCopy(_buffer, (int)_position, buffer, offset, (int)n);
            _position += n;
            return (int)n;
        }

        /// <summary>
        /// Number of bytes from Position to the next zero byte (to the end when there is none).
        /// </summary>
        public int Find0()
        {
            long i = _position;
            while (i < _length && _buffer[i] != 0)
                i++;
            return (int)(i - _position);
        }

        /// <summary>
        /// The buffer itself (Capacity bytes, of which the first Length hold data).
        /// </summary>
        public byte[] GetBuffer()
        {
            return _buffer;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// A copy of the Length bytes written.
        /// </summary>
        public byte[] ToArray()
        {
            byte[] bs = new byte[_length];
            if (_length > 0)
                Buffer.BlockCopy(_buffer, 0, bs, 0, (int)_length);
            return bs;
        }
	}
}
