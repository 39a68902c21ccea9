using System.IO;
using System.Text;

namespace Earth.IO
{
    /// <summary>
    /// 参数文件流（ess.dat）：按写入顺序读回的字节流
    /// </summary>
    public class EStream
    {
        MemoryStream ms;
        BinaryWriter w;
        BinaryReader r;

        public EStream() : this(new byte[0]) { }

        EStream(byte[] bs)
        {
            ms = new MemoryStream();
            ms.Write(bs, 0, bs.Length);
            ms.Position = 0;
            w = new BinaryWriter(ms, Encoding.UTF8);
            r = new BinaryReader(ms, Encoding.UTF8);
        }

        public static EStream OpenFile(string path) { return new EStream(File.ReadAllBytes(path)); }
        public void SaveFile(string path) { File.WriteAllBytes(path, ms.ToArray()); }

        public void WriteByte(byte b) { w.Write(b); }
        public void WriteBool(bool b) { w.Write(b); }
        public void WriteText2(string s) { w.Write(s ?? ""); }
        public void WriteFloat(float f) { w.Write(f); }
        public void WriteDouble(double d) { w.Write(d); }
        public void WriteInt32(int i) { w.Write(i); }

        public int ReadByte() { return r.ReadByte(); }
        public bool ReadBool() { return r.ReadBoolean(); }
        public string ReadText2() { return r.ReadString(); }
        public float ReadFloat() { return r.ReadSingle(); }
        public double ReadDouble() { return r.ReadDouble(); }
        public int ReadInt32() { return r.ReadInt32(); }
    }
}
