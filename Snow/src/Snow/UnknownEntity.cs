/*
 * Stores a type name and raw bytes as an entity, so the data can be written back unchanged and
 * later replayed into another entity. WriteFiele and ReadFiele share one layout: a 16-bit value
 * (written as 0 and ignored on read), the name, a 32-bit length and that many bytes, without the
 * base entity data. Write copies the bytes into a fresh SnowFile at position 0 and lets the target
 * entity parse them with its own ReadFiele.
 */
using System.IO;

namespace Snow
{
    /// <summary>
    /// 存储未知类型的图元，以便正常的图元丢失类型标识后程序依然能正常写入文件
    /// </summary>
    public class UnknownEntity : Entity
    {
        /// <summary>
        /// 类型全名
        /// </summary>
        public string FullName;
        /// <summary>
        /// 该类实体的数据
        /// </summary>
        public byte[] ByteS;

        public UnknownEntity(string fn, byte[] bs)
            : base()
        {
            FullName = fn;
            ByteS = bs;
        }
        public UnknownEntity()
            : base()
        {
            FullName = "";
            ByteS = null;
        }
        public override void WriteFiele(SnowFile f)
        {
            f.WriteInt16(0);
            f.WriteString(FullName);
            // Null and empty data both write length 0, which ReadFiele turns back into null.
            if (ByteS == null || ByteS.Length == 0)
            {
                f.WriteInt32(0);
            }
            else
            {
                f.WriteInt32(ByteS.Length);
                f.Write(ByteS, 0, ByteS.Length);
            }
        }
        public override void ReadFiele(SnowFile f)
        {
            f.ReadInt16();
            FullName = f.ReadString();
            int len = f.ReadInt32();
            if (len > 0)
            {
                // A length larger than the bytes left in the file throws EndOfStreamException
                // before any array is allocated.
                if (len > f.Length - f.Position)
                {
                    throw new EndOfStreamException();
                }
                ByteS = new byte[len];
                f.Read(ByteS, 0, len);
            }
            else
            {
                ByteS = null;
            }
        }
        /// <summary>
        /// 尝试还原为指定的类型
        /// </summary>
        /// <param name="e"></param>
        public void Write(Entity e)
        {
            using (SnowFile f = new SnowFile())
            {
                if (ByteS != null)
                {
                    f.Write(ByteS, 0, ByteS.Length);
                }
                f.Position = 0;
                e.ReadFiele(f);
                f.Close();
            }
        }
    }
}
