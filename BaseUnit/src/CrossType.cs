/*
 * Converts an entity of one of three kinds into a numeric tag plus serialized bytes, and back
 * again. Creator sets the tag from the entity's runtime type. WriteFiele and the SnowFile
 * constructor store and reload that pair. GetEntity rebuilds the entity from it, using tags 1 to 3
 * for CrossSteelPoint, CrossSteel and CrossFrame.
 */
using Snow;
using Grand;

namespace BaseUnit
{
    public class CrossType
    {

        public int Name;
        public byte[] Data;

        public CrossType(int n, byte[] bs)
        {
            this.Name = n;
            this.Data = bs;
        }

        public static CrossType Creator(Entity e)
        {
            SnowFile f = new SnowFile();
            int n = 0;
            // The first matching type check decides the tag.
            if (e is CrossSteelPoint)
            {
                ((CrossSteelPoint)e).WriteFiele2(f);
                n = 1;
            }
            else if (e is CrossSteel)
            {
                ((CrossSteel)e).WriteFiele2(f);
                n = 2;
            }
            else if (e is CrossFrame)
            {
                ((CrossFrame)e).WriteFiele2(f);
                n = 3;
            }
            else
            {
                return null;
            }
            // An entity that wrote nothing yields null rather than an empty payload.
            if (f.Length == 0) return null;
            byte[] buff = f.ToArray();
            return new CrossType(n, buff);
        }

        public Entity GetEntity()
        {
            if (this.Data == null || this.Data.Length == 0) return null;
            SnowFile f = new SnowFile(this.Data);
            if (this.Name == 1)
            {
                return new CrossSteelPoint(f);
            }
            else if (this.Name == 2)
            {
                return new CrossSteel(f);
            }
            else if (this.Name == 3)
            {
                return new CrossFrame(f);
            }
            return null;
        }

        public void WriteFiele(SnowFile f)
        {
            // Writes a zero Int16, the tag as one byte, the Int32 length and then the bytes, the
            // order the SnowFile constructor reads them back.
            f.WriteInt16(0);
            f.WriteByte((byte)this.Name);
            f.WriteInt32(this.Data.Length);
            f.Write(this.Data);
        }

        public CrossType(SnowFile f)
        {
            f.ReadInt16();
            this.Name = f.ReadByte();
            int i = f.ReadInt32();
            // A stored length of zero or less leaves Data null, which GetEntity turns into a null
            // entity.
            if (i > 0)
            {
                this.Data = new byte[i];
                f.Read(this.Data, i);
            }
            else
            {
                this.Data = null;
            }
        }

    }


}
