/*
 * Contracts for binary persistence: an IFileObject saves and loads itself through writer and
 * reader primitives. Nested objects go through WriteObject and ReadObject, whose new() constraint
 * needs a parameterless constructor.
 */
using System.Text;

namespace Grand
{
	public interface IFileObject
	{
		void Write(IWriteObject f);

		void Read(IReadObject f);
	}

	public interface IWriteObject
	{
		void WriteByte(byte value);

		void WriteUInt16(ushort i);

		void WriteUInt32(uint i);

		void WriteInt16(short i);

		void WriteInt32(int i);

		void WriteFloat(float i);

		void WriteDouble(double i);

		void WriteBool(bool i);

		/// <summary>
		/// Text calls take the Encoding explicitly rather than assuming one.
		/// </summary>
		void WriteText(string s, Encoding e);

		void WriteObject<T>(T value) where T : IFileObject, new();
	}

	public interface IReadObject
	{
		/// <summary>
		/// Returns int, although WriteByte takes a byte.
		/// </summary>
		int ReadByte();

		ushort ReadUInt16();

		uint ReadUInt32();

		short ReadInt16();

		int ReadInt32();

		float ReadFloat();

		double ReadDouble();

		bool ReadBool();

		string ReadText(Encoding e);

		T ReadObject<T>() where T : IFileObject, new();
	}
}
