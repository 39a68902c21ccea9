/*
 * XmlWriteNode builds an element tree in memory and serialises it as indented text with
 * single-quoted, escaped attributes, while XmlReadNode wraps a parsed XmlNode for attribute reads,
 * typed conversion and object creation. Objects implementing IXmlFileObject round-trip through
 * them: Copy serialises what Write returns and parses it back, and ToObject or ToObjectForName
 * creates an instance and hands it the node to Read. CollectName on the write side replaces
 * element names with short names recorded as attributes of a separate names node, and
 * DistributeName on the read side uses such a node to restore the recorded names. XML holds static
 * helpers for attribute reading, escaping and colour text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security;
using System.Xml;
using System.IO;
using System.ComponentModel;
using System.Drawing;

namespace Grand
{
    public class XmlWriteNode
    {
        #region 转字符串
        string mName;
        /// <summary>
        /// Overrides mName when serialising; only CollectName sets it.
        /// </summary>
        string Name2;
        /// <summary>
        /// Values are stored already converted to text; Dictionary.Add means a repeated key throws
        /// ArgumentException, whether it arrives through Add, Adds or the indexer.
        /// </summary>
        Dictionary<string, string> mAttributes;
        List<XmlWriteNode> mNodes;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        public XmlWriteNode(string name)
        {
            mAttributes = new Dictionary<string, string>();
            mNodes = new List<XmlWriteNode>();
            mName = name;
        }
        /// <summary>
        /// 获取节点列表
        /// </summary>
        public List<XmlWriteNode> Nodes
        {
            get
            {
                return mNodes;
            }
        }
        /// <summary>
        /// 获取节点数量
        /// </summary>
        public int Count
        {
            get
            {
                return mNodes.Count;
            }
        }
        /// <summary>
        /// 节点赋值（属性）
        /// </summary>
        /// <param name="key">属性名</param>
        /// <param name="value">属性值</param>
        public object this[string key]
        {
            // Write-only: assignments go through Add, so the same skipping of null, false and
            // empty text applies.
            set
            {
                Add(key, value);
            }
        }
        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="node">节点</param>
        public void Add(XmlWriteNode node)
        {
            if (node != null)
            {
                mNodes.Add(node);
            }
        }
        /// <summary>
        /// 添加节点（属性）
        /// </summary>
        /// <param name="key">属性名</param>
        /// <param name="value">属性值</param>
        public void Add(string key, object value)
        {
            if (value != null)
            {
                // A bool is written only when true; false leaves the attribute out, so a reader's
                // default stands for it.
                if (value is bool)
                {
                    if ((bool)value)
                    {
                        mAttributes.Add(key, "true");
                    }
                    return;
                }
                else if (value is System.Drawing.Color)
                {
                    System.Drawing.Color c = (System.Drawing.Color)value;
                    // Colours are stored as the unsigned ARGB value in eight hex digits, e.g.
                    // opaque red (A=255, R=255) becomes "FFFF0000".
                    mAttributes.Add(key, ((uint)c.ToArgb()).ToString("X8"));
                    return;
                }
                string v = value.ToString();
                // Values whose text is empty are dropped rather than written as an empty
                // attribute.
                if (v != "")
                {
                    if (v == typeof(object).ToString() && value is System.IConvertible)
                    {
                        TypeCode tc = (value as System.IConvertible).GetTypeCode();
                        if ((int)tc > (int)TypeCode.Boolean && (int)tc < (int)TypeCode.Decimal)
                        {
                            return;
                        }
                    }
                    mAttributes.Add(key, v);
                }
            }
        }
        /// <summary>
        /// 节点赋值（属性）
        /// </summary>
        /// <param name="values">键值对</param>
        public void Adds(params object[] values)
        {
            // Arguments are read as key, value pairs starting at index 1, so a trailing key
            // without a value is ignored; Adds("a", 1, "b") adds only a='1'.
            for (int i = 1; i < values.Length; i += 2)
            {
                Add(values[i - 1].ToString(), values[i]);
            }
        }
        /// <summary>
        /// Writes the element at depth*2 spaces of indentation with CRLF between lines; a childless
        /// element self-closes, so a root r with one child c becomes "&lt;r&gt;\r\n
        /// &lt;c/&gt;\r\n&lt;/r&gt;".
        /// </summary>
        void GetString(StringBuilder sb, int depth)
        {
            string n;
            if (Name2 != null)
            {
                n = Name2;
            }
            else
            {
                n = mName;
            }
            if (depth > 0)
            {
                sb.Append(new string(' ', depth * 2));
            }
            sb.Append('<');
            // Element and attribute names are written as they are; only values are escaped.
            sb.Append(n);
            foreach (var item in mAttributes)
            {
                sb.Append(' ');
                sb.Append(item.Key);
                sb.Append("='");
                // Values are escaped here, so callers pass plain text.
                sb.Append(XML.Xtxt(item.Value));
                sb.Append('\'');
            }
            if (mNodes.Count == 0)
            {
                sb.Append("/>");
                return;
            }
            sb.Append(">");
            foreach (var item in mNodes)
            {
                sb.Append("\r\n");
                item.GetString(sb, depth + 1);
            }
            sb.Append("\r\n");
            if (depth > 0)
            {
                sb.Append(new string(' ', depth * 2));
            }
            sb.Append("</");
            sb.Append(n);
            sb.Append(">");
        }
        /// <summary>
        /// 获取xml文本
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            this.GetString(sb, 0);
            return sb.ToString();
        }
        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="pth">文件路径</param>
        public void SaveFile(string pth)
        {
            // The file is overwritten, and the UTF-8 StreamWriter writes a byte-order mark, unlike
            // GetBytes, whose bytes carry none.
            using (StreamWriter st = new StreamWriter(pth, false, Encoding.UTF8))
            {
                st.Write(this.ToString());
            }
        }
        /// <summary>
        /// 获取字节序列
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            return Encoding.UTF8.GetBytes(this.ToString());
        }
        /// <summary>
        /// 整理节点名
        /// </summary>
        /// <param name="names">名称列表</param>
        /// <param name="f">获取名称的函数</param>
        public void CollectName(XmlWriteNode names, Func<string, int, string> f)
        {
            // Name2 is cleared first so a repeated call assigns names afresh against the given
            // names node.
            Name2 = null;
            // The names node serves as a map from short name (attribute key) to real name
            // (attribute value); an element name already recorded reuses its short name.
            foreach (var item in names.mAttributes)
            {
                if (this.mName == item.Value)
                {
                    Name2 = item.Key;
                    break;
                }
            }
            if (Name2 == null)
            {
                // New short names are numbered by the current entry count plus one: with an empty
                // names node and no f, the first element "Shape" gets "take1" and every later
                // "Shape" element reuses it.
                int i = names.mAttributes.Count + 1;
                if (f != null)
                {
                    Name2 = f(this.mName, i);
                }
                else
                {
                    Name2 = "take" + i;
                }
                // A null or empty name from f is not recorded.
                if (Name2 != null && Name2 != "")
                {
                    names.Add(Name2, this.mName);
                }
            }
            // Children are named after their parent, depth first, so numbering follows document
            // order.
            foreach (var item in this.mNodes)
            {
                item.CollectName(names, f);
            }
        }
        #endregion
    }
    public class XmlReadNode
    {
        #region 解析
        /// <summary>
        /// Instances come only from OpenFile, LoadForString and the child accessors, since the
        /// constructor is private.
        /// </summary>
        XmlNode mNode;
        /// <summary>
        /// 获取节点名称
        /// </summary>
        public string Name
        {
            get
            {
                return mNode.Name;
            }
        }
        /// <summary>
        /// 获取子节点数量
        /// </summary>
        public int Count
        {
            get
            {
                return mNode.ChildNodes.Count;
            }
        }
        /// <summary>
        /// 索引
        /// </summary>
        /// <param name="i">索引</param>
        /// <returns></returns>
        public XmlReadNode this[int i]
        {
            get
            {
                // Each access creates a new wrapper, including for text and comment children,
                // which Count also includes.
                return new XmlReadNode(mNode.ChildNodes[i]);
            }
        }
        /// <summary>
        /// 按名查找
        /// </summary>
        /// <param name="key">名称</param>
        /// <returns></returns>
        public List<XmlReadNode> GetElementsByTagName(string key)
        {
            List<XmlReadNode> ret = new List<XmlReadNode>();
            // Only direct children are searched, and null rather than an empty list comes back
            // when none match, so callers must check for null.
            for (int i = 0; i < mNode.ChildNodes.Count; i++)
            {
                if (mNode.ChildNodes[i].Name == key)
                {
                    ret.Add(new XmlReadNode(mNode.ChildNodes[i]));
                }
            }
            if (ret.Count == 0)
            {
                return null;
            }
            return ret;
        }
        /// <summary>
        /// Shared by every XmlReadNode; resolvers are only ever added and are tried in the order
        /// registered.
        /// </summary>
        static List<TypeResolver> mTypeResolvers = new List<TypeResolver>();
        /// <summary>
        /// 按名匹配类型
        /// </summary>
        /// <param name="fun"></param>
        public static void AddTypeResolver(TypeResolver fun)
        {
            mTypeResolvers.Add(fun);
        }
        /// <summary>
        /// 类型解析器
        /// </summary>
        /// <param name="name">类型名称</param>
        /// <returns></returns>
        public delegate System.Type TypeResolver(string name);
        /// <summary>
        /// 获取节点属性
        /// </summary>
        /// <param name="key">属性名</param>
        /// <returns></returns>
        public string this[string key]
        {
            get
            {
                // A missing attribute reads as an empty string, the same as one present but empty.
                XmlAttribute att = mNode.Attributes[key];
                if (att == null)
                {
                    return "";
                }
                return att.Value;
            }
        }
        XmlReadNode(XmlNode n)
        {
            mNode = n;
        }
        /// <summary>
        /// 读取属性
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="key">属性名</param>
        /// <param name="def">缺省值</param>
        /// <returns></returns>
        public T Read<T>(string key, T def = default(T))
        {
            XmlAttribute att = mNode.Attributes[key];
            // A missing or empty attribute gives def, so attributes Add left out (false bools,
            // empty strings) read back as the default.
            if (att == null || att.Value == "")
            {
                return def;
            }
            string val = att.Value;
            #region Color
            if (typeof(T) == typeof(Color))
            {
                // The value goes through Text.HexVal and the result, cast to int, becomes the ARGB
                // value of the colour.
                int rgb = (int)Text.HexVal(att.Value);
                Color lc = Color.FromArgb(rgb);
                return (T)Convert.ChangeType(lc, typeof(T));
            }
            #endregion
            #region bool
            if (typeof(T) == typeof(bool))
            {
                // Only "true" and "false" are normalised here; other text, such as "1", reaches
                // the converter unchanged and makes it throw.
                bool lb = att.Value == "true";
                if (lb || att.Value == "false")
                {
                    val = lb.ToString();
                }
            }
            #endregion
            #region else
            // All other types use their TypeDescriptor converter, which throws when the text
            // doesn't parse as T.
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(val);
            #endregion
        }
        /// <summary>
        /// 读取属性列表
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="key">属性名</param>
        /// <param name="separator">分隔符</param>
        /// <param name="step">分隔符数量</param>
        /// <param name="vs">列表容器</param>
        public void Reads<T>(string key, char separator, int step, List<T> vs)
        {
            XmlAttribute att = mNode.Attributes[key];
            if (att == null || att.Value == "")
            {
                return;
            }
            // Splitting is left to Text.Split; a null result adds nothing, and each piece is
            // converted and appended to vs without clearing what it already holds.
            string[] sv = Text.Split(att.Value, separator, step);
            if (sv == null)
            {
                return;
            }
            for (int i = 0; i < sv.Length; i++)
            {
                // A piece that fails to convert throws, leaving any earlier pieces already in vs.
                T t = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(sv[i]);
                vs.Add(t);
            }
        }
        /// <summary>
        /// Shaped as the typeResolver callback of Type.GetType, with the assembly and ignore-case
        /// arguments unused; Type.GetType(name) is tried first, then each registered resolver, and
        /// the first non-null type wins.
        /// </summary>
        static Type _TypeResolver(System.Reflection.Assembly assembly, string name, bool b)
        {
            Type type = Type.GetType(name);
            if (type != null)
            {
                return type;
            }
            foreach (var fun in mTypeResolvers)
            {
                type = fun(name);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
        /// <summary>
        /// 读取为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T ToObject<T>() where T : IXmlFileObject, new()
        {
            // T is created by its parameterless constructor and then fills itself from this node.
            T o = new T();
            o.Read(this);
            return o;
        }
        /// <summary>
        /// 读取为对象（匹配类型名称）
        /// </summary>
        /// <returns></returns>
        public object ToObjectForName()
        {
            // The element name is taken as a type name; null comes back when no type is found or
            // the created instance isn't an IXmlFileObject.
            Type type = Type.GetType(this.Name, null, _TypeResolver);
            if (type == null)
            {
                return null;
            }
            // CreateInstance needs a public parameterless constructor and throws otherwise.
            object o = System.Activator.CreateInstance(type);
            if (o is IXmlFileObject)
            {
                var n = o as IXmlFileObject;
                n.Read(this);
                return n;
            }
            return null;
        }
        /// <summary>
        /// 为节点名赋值
        /// </summary>
        /// <param name="node"></param>
        public void DistributeName(XmlReadNode node)
        {
            // node is a names node as CollectName fills it: an attribute keyed by this element's
            // name gives the name to restore, and an element with no entry keeps its name.
            string name = node[this.Name];
            if (name != "")
            {
                // An element can't be renamed, so one of the real name takes over its attributes,
                // children and place.
                XmlElement e = this.mNode.OwnerDocument.CreateElement(name);
                while (this.mNode.Attributes.Count > 0) e.Attributes.Append(this.mNode.Attributes[0]);
                while (this.mNode.HasChildNodes) e.AppendChild(this.mNode.FirstChild);
                this.mNode.ParentNode.ReplaceChild(e, this.mNode);
                // Pointing at the new element lets the loop below walk the moved children.
                this.mNode = e;
            }
            // Count and the indexer are re-read each pass, and renaming a child replaces it at the
            // same position, so the indices stay valid.
            for (int i = 0; i < this.Count; i++)
            {
                this[i].DistributeName(node);
            }
        }
        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="path">文件地址</param>
        /// <returns></returns>
        public static XmlReadNode OpenFile(string path)
        {
            // A missing file gives null, but malformed XML makes LoadXml throw an XmlException.
            if (!System.IO.File.Exists(path))
            {
                return null;
            }
            using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
            {
                string txt = sr.ReadToEnd();
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while parsing.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(txt);
                if (xmlDoc.ChildNodes.Count == 0)
                {
                    return null;
                }
                // The root element is used, past any leading XML declaration or comment.
                XmlReadNode cn = new XmlReadNode(xmlDoc.DocumentElement);
                return cn;
            }
        }
        /// <summary>
        /// 从字符串加载
        /// </summary>
        /// <param name="txt">xml字符串</param>
        /// <returns></returns>
        public static XmlReadNode LoadForString(string txt)
        {
            // Null, empty or whitespace-only text gives null without parsing.
            if (string.IsNullOrWhiteSpace(txt))
            {
                return null;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(txt);
            if (!xmlDoc.HasChildNodes)
            {
                return null;
            }
            XmlReadNode cn = new XmlReadNode(xmlDoc.DocumentElement);
            return cn;
        }
        /// <summary>
        /// 对象复制
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T Copy<T>(T obj) where T : IXmlFileObject, new()
        {
            // Copies by a round trip through XML text, so only what Write emits and Read consumes
            // carries over to the new object.
            var xwn = obj.Write();
            if (xwn == null)
            {
                return default(T);
            }
            XmlReadNode con = XmlReadNode.LoadForString(xwn.ToString());
            if (con == null)
            {
                return default(T);
            }
            return con.ToObject<T>();
        }
        #endregion
    }
    /// <summary>
    /// xml功能箱子
    /// </summary>
    public static class XML
    {
        /// <summary>
        /// A null node, missing attribute or whitespace-only value all give default(T); otherwise
        /// the text goes to T's TypeDescriptor converter.
        /// </summary>
        public static T AttrVal<T>(System.Xml.XmlNode Node, string N)
        {
            if (Node == null) return default(T);
            System.Xml.XmlAttribute A;
            A = Node.Attributes[N];
            if (A == null) return default(T);
            string s = A.Value;
            if (s.Trim() == "") return default(T);
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(s);
        }
        public static string Xtxt(string C)
        {
            if (C == null || C == "") return "";
            // SecurityElement.Escape turns <, >, &, " and ' into entities, which keeps the
            // single-quoted attributes from GetString intact.
            return SecurityElement.Escape(C);
        }
        public static string ColorToString(System.Drawing.Color C)
        {
            // Writes decimal R,G,B and drops alpha, e.g. (255,165,0) becomes "255,165,0".
            return C.R.ToString() + "," + C.G.ToString() + "," + C.B.ToString();
        }
        public static System.Drawing.Color StringToColor(string v)
        {
            string[] a = v.Split(',');
            // Fewer than three parts gives White, and parts beyond the third are ignored.
            if (a.Length < 3)
                return Color.White;
            int r = (int)Text.Val(a[0]);
            int g = (int)Text.Val(a[1]);
            int b = (int)Text.Val(a[2]);
            // The colour is fully opaque; a component outside 0 to 255 makes FromArgb throw
            // ArgumentException.
            return Color.FromArgb(r, g, b);
        }
    }
}
