/*
 * Holds one drawing: a named list of entities, the dimension styles they refer to, a few settings
 * (origin, elevation, floors, height and two flags) and a dictionary of extra scalar values. It
 * creates a JCForm to display them only when one is needed. The selection constructor copies each
 * entity, moves the copies so that the selection's bounding-box centre sits at the origin, and
 * stores dimension styles under unique names. WriteFile and ReadFile use a versioned layout:
 * header fields, dimension styles, each entity as an index into a shared list of type names
 * followed by a byte length and its data, and then the extra values. The type-name list passed to
 * ReadFile must hold the same names in the same order as the list built while writing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Grand;
using Snow;

namespace BasePlate
{
    /// <summary>
    /// 图纸类
    /// </summary>
    public class Drawing
    {
        /// <summary>
        /// Creates an empty drawing tied to a project; the name stays empty.
        /// </summary>
        public Drawing(EProject e)
        {
            EProject = e;
        }

        /// <summary>
        /// 项目
        /// </summary>
        public EProject EProject { get;  set; }


        private String name = "";

        /// <summary>
        /// 图纸名字
        /// </summary>
        public String Name
        {
            get { return name; }
            set 
            {
                // Blank or whitespace-only values are ignored and the old name is kept. Other
                // values are trimmed first, so " A B " becomes "A B", which is then rejected for
                // its inner space.
                if (String.IsNullOrWhiteSpace(value))
                {
                    return;
                }
                else
                {
                    value = value.Trim();
                }


                // Rejects names that contain path separators, colon or full-width colon,
                // wildcards, quote, angle brackets, pipe, square brackets or a space.
                if (value.IndexOfAny(new char[] { '\\','/',':','*','?','\"','>','<','|','：', '[', ']', ' '}) != -1)
                {
                    return;
                }

                this.name = value;
                // The window title follows the name only while the form exists and is not
                // disposed.
                if (this.form != null && this.form.IsDisposed == false)
                {
                    this.form.Text = name;
                }
            }
        }

        /// <summary>
        /// CAD实体集合
        /// </summary>
        public List<Entity> EntityS = new List<Entity>();

        /// <summary>
        /// Dimension styles by name, referred to by the copied dimension entities. Filled by
        /// SetDimType and ReadFile, and saved with the drawing.
        /// </summary>
        private Dictionary<string, DimType> DimTypeS = new Dictionary<string, DimType>();

        /// <summary>
        /// Extra named values. AddValue admits only booleans, strings and the numeric types from
        /// Byte to Double, which are exactly the types WriteDictS can write.
        /// </summary>
        private Dictionary<string, object> DictS = new Dictionary<string, object>();

        /// <summary>
        /// 图纸原点
        /// </summary>
        public Grand.Vector3d OriginPoint;

        /// <summary>
        /// 标高
        /// </summary>
        public double Elevation = 0;

        /// <summary>
        /// 地上楼层，默认为1
        /// </summary>
        public int Floors = 1;

        /// <summary>
        /// 楼层的高度，默认3 m
        /// </summary>
        public double Height = 3.0;

        /// <summary>
        /// 关闭窗体，但是保留图纸的信息
        /// </summary>
        public void CloseForm()
        {
            // Closes only a live form. The entities and settings stay in this object, so Show can
            // rebuild the window later.
            if (form != null && this.form.IsDisposed == false)
            {
                form.Close();
            }
        }

        private JCForm form;

        /// <summary>
        /// 显示窗体
        /// </summary>
        public JCForm Show()
        {
            // A new JCForm is built and filled with the entities and dimension styles only when
            // none exists or the old one was disposed. Otherwise the same form is returned with
            // its title refreshed.
            if (this.form == null || this.form.IsDisposed == true)
            {
                this.form = new JCForm(this);
                this.form.AddEntity(this.EntityS, this.DimTypeS);
            }

            this.form.Text = this.Name;
            return this.form;
        }

        /// <summary>
        /// 关闭窗体，释放资源
        /// </summary>
        public void Close()
        {
            if (form != null && this.form.IsDisposed == false)
            {
                form.Close();
            }
        }

        /// <summary>
        /// 用于判断这个图块的实体是否改变了
        /// </summary>
        public int EntitySHashCode
        {
            get 
            {
                // RuntimeHelpers.GetHashCode gives the identity hash of the list object. It
                // changes only when EntityS is replaced by another list, not when entities in the
                // same list are added or edited.
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this.EntityS);
            }
        }

        /// <summary>
        /// 指明二维杆件插入时是否采用二维正交插入法
        /// </summary>
        public Boolean Orthogonal = true;

        /// <summary>
        /// 指明是否允许跟踪图纸附近的图元，默认允许跟踪
        /// </summary>
        public Boolean AllowFindPoint = true;

        /// <summary>
        /// 构造函数
        /// 尺寸实体，将尺寸类型添加到集合中
        /// </summary>
        public Drawing(EProject ep, String n, IList<Entity> es)
        {
            // The name goes through the validating setter, so an invalid n leaves the name empty.
            this.EProject =ep;
            this.Name = n;

            // A null or empty selection gives a drawing with no entities and no dimension styles.
            if (es == null || es.Count==0)
            {
                return;
            }
            
            Bound2d b = Entity.GetListBoundingBox(es);

            // Translating by minus the bounding-box centre moves the selection's centre to the
            // origin. For example, a centre at (100, 50) gives a shift of (-100, -50).
            Point2d p = b.Core;

            Matrax3d T = Matrax3d.CreateTranslated(new Vector3d(-p.X,-p.Y, 0)); 
            int n2 = es.Count;
            for (int i = 0; i < n2; i++)
            {
                // Each entity is copied, so the transform and the style renaming below leave the
                // caller's entities untouched.
                Entity e = es[i].Copy();

                // For aligned and linear dimensions, the copy's style name is replaced by the name
                // SetDimType stores the style under in this drawing.
                if (es[i] is AcDimAligned)
                {

                    var ed = es[i] as AcDimAligned;
                    (e as AcDimAligned).DimTypeName = this.SetDimType(ed.DimTypeName, ed.DimType);
                }
                else if (es[i] is AcDimLinear)
                {
                    var ed = es[i] as AcDimLinear;
                    (e as AcDimLinear).DimTypeName = this.SetDimType(ed.DimTypeName, ed.DimType);
                }
                
                //必须要统一到坐标原点，否则在解析选择集的时候因为涉及到过滤框，会导致一些图元不能被选中

                e.Transform(T);

                this.EntityS.Add(e);
            }
        }

        /// <summary>
        /// Returns the key under which dt is kept, and "" for an empty name or a null style. An
        /// unused name is added as is. A name whose stored style is alike is reused. Otherwise any
        /// stored style that is alike is reused under its own key. Failing that, ".重复" is appended
        /// until the key is free. Example: if "A" holds a different style and "A.重复" is taken, the
        /// style is stored as "A.重复.重复".
        /// </summary>
        private string SetDimType(string nam, DimType dt) 
        {
            if (nam == null || nam == "" || dt == null)
            {
                return "";
            }
            
            if (this.DimTypeS.ContainsKey(nam) == true)
            {
                if (this.DimTypeS[nam].Alike(dt) == true)
                {
                    return nam;
                }
                else
                {
                    foreach (KeyValuePair<string, DimType> p in this.DimTypeS)
                    {
                        if (p.Value.Alike(dt) == true)
                        {
                            return p.Key;
                        }
                    }

                    nam = nam + ".重复";
                    while (this.DimTypeS.ContainsKey(nam))
                    {
                        nam = nam + ".重复";
                    }
                    this.DimTypeS.Add(nam, dt);
                    return nam;
                }

            }
            else 
            { 
                //将尺寸类型添加到集合中
                this.DimTypeS.Add(nam, dt);
                return nam;
            }
        }


        /// <summary>
        /// 这个函数只是向文件中写入数据
        /// </summary>
        /// <param name="f"></param>
        public void WriteFile(SnowFile f, List<string> ns) 
        {
            // The version number lets ReadFile skip fields that older files lack. The fields below
            // must stay in the same order as ReadFile reads them.
            f.WriteInt32(3);    //注意：版本号,以前只有版本1和2

            f.WriteString(name);
            f.WriteBool(this.Orthogonal);
            f.WriteBool(this.AllowFindPoint);

            //写入原点和标高，版本3新增
            f.WriteVector3d(this.OriginPoint);
            f.WriteDouble(this.Elevation);

            // Writes a count, then for each style its name as UTF-8 text followed by the style's
            // own data.
            f.WriteInt32(this.DimTypeS.Count);
            if (this.DimTypeS.Count > 0)
            {
                foreach (KeyValuePair<string, DimType> p in this.DimTypeS)
                {
                    f.WriteText(p.Key, System.Text.Encoding.UTF8);
                    p.Value.WriteFiele(f);
                }
            }

            f.WriteInt32(this.EntityS.Count);

            foreach (Entity e in this.EntityS)
            {
                // Looks up the entity's class name in ns and appends it if it is new, so i is
                // always that name's position in ns.
                string st = e.GetType().FullName;
                int i = 0;
                for (; i < ns.Count; i++)
                {
                    if (ns[i] == st)
                    {
                        break;
                    }
                }

                if (i == ns.Count)
                {
                    i = ns.Count;
                    ns.Add(st);
                }

                f.WriteInt32(i);

                // Writes a 0 placeholder, writes the entity, then seeks back to replace the
                // placeholder with the real length and returns to the end. For example, if p1 is
                // 100 and the data ends at 140, then n = 40 - 4 = 36. ReadFile uses this length to
                // keep the bytes of classes it cannot create.
                long p1 = f.Position;
                f.WriteInt32(0);
                e.WriteFiele(f);

                long p2 = f.Position;

                int n = (int)(p2 - p1) - 4;

                f.Position = (int)p1;
                f.WriteInt32(n);
                f.Position = (int)p2;
            }

            //写入动态字段，版本3新增
            this.WriteDictS(f);

        }

        /// <summary>
        /// 从文件读取数据
        /// </summary>
        /// <param name="f"></param>
        public String ReadFile(SnowFile f, List<string> ns)
        {
            // Fields are gated by version: ver > 0 adds the two flags, ver > 1 adds dimension
            // styles, and ver > 2 adds origin, elevation and the extra values. Origin and
            // elevation are read before the styles, matching the write order.
            int ver = f.ReadInt32();

            this.name = f.ReadString();

            if (ver > 0)
            {
                this.Orthogonal = f.ReadBool();
                this.AllowFindPoint = f.ReadBool();
            }

            if (ver > 2)
            {
                this.OriginPoint = f.ReadVector3d();
                this.Elevation = f.ReadDouble();
            }

            if (ver > 1)
            {
                //读取尺寸类型的版本2新增内容
                int n = f.ReadInt32();
                if (n > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        String str = f.ReadText(System.Text.Encoding.UTF8);
                        DimType dt = new DimType();
                        dt.ReadFiele(f);

                        this.DimTypeS.Add(str, dt);
                    }
                }
            }

            //读取实体类型
            int Count = f.ReadInt32();

            for (int i = 0; i < Count; i++)
            {
                int ii = f.ReadInt32();

                // ii indexes the type-name list, which must already hold the names saved with the
                // file.
                string msg = ns[ii];
                int n = f.ReadInt32();

                // If no object can be created for the class name, the entity's n bytes are read
                // raw and kept with the name in an UnknownEntity.
                object o=BaseLib.UtilityB.Newobject(msg);

                if(o==null)
                {
                    byte[] bs = new byte[n];
                    f.Read(bs, 0, n);
                    EntityS.Add(new UnknownEntity(msg, bs));
                }
                else
                { 
                    Entity e = (Entity)o;
                    e.ReadFiele(f);

                    //复制，避免为junkentity
                    if (e is UnknownEntity)
                    {
                        UnknownEntity u = (UnknownEntity)e;
                        object o2 = BaseLib.UtilityB.Newobject(u.FullName);

                        if (o2 != null)
                        {
                            Entity e2 = (Entity)o2;
                            u.Write(e2);

                            EntityS.Add(e2);
                        }
                        else
                        {
                            EntityS.Add(e);
                        }
                    }
                    else
                    {
                        EntityS.Add(e);
                    }
                }
            }

            //读取动态字段，版本3新增
            if (ver > 2)
            {
                this.ReadDictS(f);
            }

            // Always returns null.
            return null;
        }

        /// <summary>
        ///  用于向 Drawing 添加一个动态字段
        /// </summary>
        public void AddValue(string n, object obj)
        {
            // A null value removes the key. Values of any type outside the accepted set are
            // ignored, leaving any existing entry unchanged.
            if (obj == null)
            {
                this.DictS.Remove(n);
                return;
            }

            TypeCode tc = Type.GetTypeCode(obj.GetType());
            if ((tc >= TypeCode.Byte && tc <= TypeCode.Double) ||
                tc == TypeCode.Boolean || tc == TypeCode.String)
            {
                if (this.DictS.ContainsKey(n))
                {
                    if (obj == null)
                    {
                        this.DictS.Remove(n);
                    }
                    else
                    {
                        this.DictS[n] = obj;
                    }
                }
                else 
                {
                    if (obj != null)
                    {
                        this.DictS.Add(n, obj);
                    }
                }
            }
        }

        /// <summary>
        ///  用于从 Drawing 获得一个动态字段的值
        /// </summary>
        public object GetValue(string n)
        {
            // Returns null for a missing key, just as for a key never set.
            if (this.DictS.ContainsKey(n))
            {
                return this.DictS[n];
            }
            else
            {
                return null;
            }
        }



        /// <summary>
        /// 向文件中写入动态字段
        /// </summary>
        private void WriteDictS(SnowFile f)
        {
            // Writes a count, then for each entry its name, a one-byte tag equal to the value's
            // TypeCode number, and the value. Unsigned values are written through signed casts of
            // the same width; for example, ushort 65535 is written as short -1.
            f.WriteInt32(this.DictS.Count);
            if (this.DictS.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<string, object> p in this.DictS)
            {
                f.WriteString(p.Key);

                TypeCode tc = Type.GetTypeCode(p.Value.GetType());
                switch (tc)
                {
                    case TypeCode.Boolean:
                        f.WriteByte(3);
                        f.WriteBool((bool)p.Value);
                        break;

                    case TypeCode.Byte:
                        f.WriteByte(6);
                        f.WriteByte((byte)p.Value);
                        break;

                    case TypeCode.Int16:
                        f.WriteByte(7);
                        f.WriteInt16((short)p.Value);
                        break;

                    case TypeCode.UInt16:
                        f.WriteByte(8);
                        f.WriteInt16((short)(ushort)p.Value);
                        break;

                    case TypeCode.Int32:
                        f.WriteByte(9);
                        f.WriteInt32((int)p.Value);
                        break;

                    case TypeCode.UInt32:
                        f.WriteByte(10);
                        f.WriteInt32((int)(uint)p.Value);
                        break;

                    case TypeCode.Int64:
                        f.WriteByte(11);
                        f.WriteInt64((long)p.Value);
                        break;

                    case TypeCode.UInt64:
                        f.WriteByte(12);
                        f.WriteInt64((long)(ulong)p.Value);
                        break;

                    case TypeCode.Single:
                        f.WriteByte(13);
                        f.WriteFloat((float)p.Value);
                        break;

                    case TypeCode.Double:
                        f.WriteByte(14);
                        f.WriteDouble((double)p.Value);
                        break;

                    case TypeCode.String:
                        f.WriteByte(18);
                        f.WriteString((string)p.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// 从文件中读取动态字段
        /// </summary>
        private void ReadDictS(SnowFile f)
        {
            // The count is read once and decremented per entry. Each tag decides how many bytes
            // follow and which type the value gets back.
            for (int i = f.ReadInt32(); i-- > 0; )
            {
                String n = f.ReadString();

                int b = f.ReadByte();
                switch (b)
                {
                    case 3:
                        this.DictS.Add(n, f.ReadBool());
                        break;

                    case 6:
                        // The cast keeps the value typed as byte, so a later save writes it again
                        // with tag 6.
                        this.DictS.Add(n, (byte)f.ReadByte());
                        break;

                    case 7:
                        this.DictS.Add(n, f.ReadInt16());
                        break;

                    case 8:
                        // Casting back to unsigned undoes the signed write; for example, short -1
                        // becomes 65535 again.
                        this.DictS.Add(n, (ushort)f.ReadInt16());
                        break;

                    case 9:
                        this.DictS.Add(n, f.ReadInt32());
                        break;

                    case 10:
                        this.DictS.Add(n, (uint)f.ReadInt32());
                        break;

                    case 11:
                        this.DictS.Add(n, f.ReadInt64());
                        break;

                    case 12:
                        this.DictS.Add(n, (ulong)f.ReadInt64());
                        break;

                    case 13:
                        this.DictS.Add(n, f.ReadFloat());
                        break;

                    case 14:
                        this.DictS.Add(n, f.ReadDouble());
                        break;

                    case 18:
                        this.DictS.Add(n, f.ReadString());
                        break;
                }
            }
        }

    }
}
