/*
 * Defines the objects the wall panel's property grids edit. WallPropertyBase and WallProperty read
 * and write every value through ConfigKeeper keys under "ZL/墙计算/", so all their instances share
 * one stored set of settings. WallPropertyList overrides the virtual base properties to keep them
 * in its own fields, which it writes to and reads from an XML node, one per preset. The
 * EntityAttribute Mark on each property is the index that the panel's 匹配 menu uses to pick the
 * entity property to set. GetJbs, GetLiJin and GetWg turn the stored text into bar specifications
 * and numbers for the drawing tools.
 */
using System;
using System.Collections.Generic;

namespace BaseUnit
{
    public partial class WallGrapControl
    {
        #region 位置设置（一部分）
        /// <summary>
        /// Base set of horizontal and vertical bar settings; its virtual properties are backed by
        /// ConfigKeeper, and WallPropertyList replaces that storage with fields.
        /// </summary>
        public class WallPropertyBase
        {
            /// <summary>
            /// Builds up to three horizontal bar specs from the JBJJ1 to JBJJ3 keys, stopping at
            /// the first empty key. Example: JBJJ1 "C10@150" and JBJJ2 "" give one element; an
            /// empty JBJJ1 gives the single default "C8@200".
            /// </summary>
            public virtual BaseLib.SL_2JB_2ZJ_JJ[] GetJbs()
            {
                string v1 = Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/JBJJ1", "");
                if (v1 == "")
                    return new[] {((BaseLib.SL_2JB_2ZJ_JJ)"C8@200")};

                string v2 = Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/JBJJ2", "");
                if (v2 == "")
                    return new[] { ((BaseLib.SL_2JB_2ZJ_JJ)v1) };
                string v3 = Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/JBJJ3", "");
                if (v3 == "")
                    return new[] { ((BaseLib.SL_2JB_2ZJ_JJ)v1), ((BaseLib.SL_2JB_2ZJ_JJ)v2) };
                return new[] { ((BaseLib.SL_2JB_2ZJ_JJ)v1), ((BaseLib.SL_2JB_2ZJ_JJ)v2), ((BaseLib.SL_2JB_2ZJ_JJ)v3) };
            }

            #region 水平筋设置
            /// <summary>
            /// Mark 1 is one of the two Marks for which the context menu will not open, so this
            /// value cannot be matched onto walls.
            /// </summary>
            [System.ComponentModel.Category("水平筋")]
            [Snow.EntityAttribute(Mark = 1)]
            [System.ComponentModel.DisplayName("墙宽")]
            virtual public uint Width
            {
                get { return Grand.ConfigKeeper.GetValue<uint>("ZL/墙计算/Width", 200); }
                set { Grand.ConfigKeeper.SetValue<uint>("ZL/墙计算/Width", value); }
            }

            [System.ComponentModel.Category("水平筋")]
            [Snow.EntityAttribute(Mark = 3)]
            [System.ComponentModel.DisplayName("水平筋")]
            virtual public string JBJJ
            {
                // Returns the stored specs joined with commas, reading only up to the first empty
                // slot; an empty first slot shows "C8@200".
                get
                {
                    string v1 = Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/JBJJ1", "");
                    if (v1 == "")
                        return "C8@200";
                    string v2 = Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/JBJJ2", "");
                    if (v2 == "")
                        return v1;
                    string v3 = Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/JBJJ3", "");
                    if (v3 == "")
                        return string.Format("{0},{1}", v1, v2);
                    return string.Format("{0},{1},{2}", v1, v2, v3);
                }
                // value is passed by ref to Create up to three times with " " as separator; the
                // first null result stops parsing. All three keys are always written, with empty
                // strings for unfilled slots, so a shorter entry clears older slots and GetJbs and
                // the getter see the list end there.
                set
                {
                    string v1 = "", v2 = "", v3 = "";
                    BaseLib.SL_2JB_2ZJ_JJ? v = BaseLib.SL_2JB_2ZJ_JJ.Create(ref value, " ");
                    if (v != null)
                    {
                        v1 = v.Value.ToString();
                        v = BaseLib.SL_2JB_2ZJ_JJ.Create(ref value, " ");
                        if (v != null)
                        {
                            v2 = v.Value.ToString();
                            v = BaseLib.SL_2JB_2ZJ_JJ.Create(ref value, " ");
                            if (v != null)
                                v3 = v.Value.ToString();
                        }
                    }
                    Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/JBJJ1", v1);
                    Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/JBJJ2", v2);
                    Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/JBJJ3", v3);
                }
            }

            /// <summary>
            /// Mark 5 maps to "LaGou" in the panel's match table. The setter stores
            /// WallGrap.LaGouFormat's result rather than the raw text.
            /// </summary>
            [Snow.EntityAttribute(Mark = 5)]
            [System.ComponentModel.DisplayName("拉钩")]
            [System.ComponentModel.Category("水平筋")]
            virtual public string LaGou
            {
                get { return Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/LaGou", "C6@400x400(30)"); }
                set { Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/LaGou", WallGrap.LaGouFormat(value)); }
            }

            #endregion

            #region 立筋设置
            /// <summary>
            /// Mark 6 is above 5, so matching this picks vertical-bar points and sets their "JBZJ"
            /// property.
            /// </summary>
            [System.ComponentModel.Category("立筋")]
            [System.ComponentModel.DisplayName("立筋")]
            [Snow.EntityAttribute(Mark = 6)]
            virtual public string LijinJB
            {
                get { return Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/LijinJB", "C8@200x2"); }
                // Text that Extract cannot parse is ignored and the old value kept. Otherwise the
                // normalized spec is stored, plus any x, X or * with 2, 3 or 4 found in the text
                // Extract left in value, lower-cased. Example: a "X3" left over adds "x3", while
                // "*2" stays "*2". GetLiJin reads this suffix back as the row count.
                set
                {
                    BaseLib.JB_2ZJ_JJ? jb = BaseLib.JB_2ZJ_JJ.Extract(ref value, true);
                    if (jb == null)
                        return;
                    string val = jb.ToString();

                    if (System.Text.RegularExpressions.Regex.IsMatch(value, "[*xX][234]"))
                    {
                        System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(value, "[*xX][234]");
                        val += m.Value.ToLower();

                    }
                    Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/LijinJB", val);
                }
            }

            [Snow.EntityAttribute(Mark = 8)]
            [System.ComponentModel.DisplayName("上接")]
            [System.ComponentModel.Category("立筋")]
            virtual public string LijinTJE
            {
                get { return Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/LijinTJE", ""); }
                // Stores up to two LIJIN values parsed from value by ref, first with true and then
                // with false, joined by a space. The second is parsed only when the first is not
                // empty, so an empty first result stores "". Mark 8 maps to "TJen".
                set
                {
                    string v1 = (new WallGrapPoint.LIJIN(ref value, true)).ToString();
                    string fh = v1;
                    if (v1 != "")
                    {
                        v1 = (new WallGrapPoint.LIJIN(ref value, false)).ToString();
                        if (v1 != "")
                            fh = fh + " " + v1;
                    }
                    Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/LijinTJE", fh);
                }
            }
            /// <summary>
            /// Same parsing as LijinTJE, under its own key; Mark 9 maps to "BJen".
            /// </summary>
            [Snow.EntityAttribute(Mark = 9)]
            [System.ComponentModel.Category("立筋")]
            [System.ComponentModel.DisplayName("下插")]
            virtual public string LijinTJEB
            {
                get { return Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/LijinTJEB", ""); }
                set 
                {
                    string v1 = (new WallGrapPoint.LIJIN(ref value, true)).ToString();
                    string fh = v1;
                    if (v1 != "")
                    {
                        v1 = (new WallGrapPoint.LIJIN(ref value, false)).ToString();
                        if (v1 != "")
                            fh = fh + " " + v1;
                    }
                    Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/LijinTJEB", fh); 
                }
            }
            #endregion

            /// <summary>
            /// Splits LijinJB into the bar spec and a row count. Unparseable text gives C8@200 and
            /// 2. Otherwise the count is the digit after x, X or * in the text left by Extract, or
            /// 1 when there is none. Example: "C8@200x2" gives C8@200 and 2; "C10@150" gives
            /// C10@150 and 1.
            /// </summary>
            public void GetLiJin(out BaseLib.JB_2ZJ_JJ jb, out uint pai)
            {
                string 筋 = LijinJB;
                BaseLib.JB_2ZJ_JJ? 这 = BaseLib.JB_2ZJ_JJ.Extract(ref 筋, true);
                if (这 == null)
                {
                    jb = (BaseLib.JB_2ZJ_JJ)"C8@200";
                    pai = 2;
                    return;
                }

                jb = 这.Value;
                if (System.Text.RegularExpressions.Regex.IsMatch(筋, "[*xX][234]"))
                {
                    System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(筋, "[*xX](?<A>[234])");
                    pai = (uint)Grand.Text.Val(m.Groups["A"].Value);
                }
                else
                    pai = 1;
            }

            #region 类型转换器

            /// <summary>
            /// ToString prints one spec when all three are equal. When Value3's ZJ1 is 0 it prints
            /// Value1 and Value2; otherwise it prints Value1, Value3, Value2, in that order.
            /// </summary>
            public struct WallJBZJ
            {
                Grand.JB_2ZJ_JJ Value1;
                Grand.JB_2ZJ_JJ Value2;
                Grand.JB_2ZJ_JJ Value3;

                public override string ToString()
                {
                    if (this.Value1 == this.Value2 && this.Value1 == this.Value3)
                        return Value1.ToString();
                    else if (Value3.ZJ1 == 0)
                        return Value1.ToString() + "," + Value2.ToString();
                    return Value1.ToString() + "," + Value3.ToString() + "," + Value2.ToString();
                }
            }

            #region Converter class
            /// <summary>
            /// Type converter for WallJBZJ: it turns a WallJBZJ into its ToString text, and defers
            /// to the base converter for every other value or target type.
            /// </summary>
            private class WallJBZJConverter : System.ComponentModel.TypeConverter
            {

                public WallJBZJConverter()
                {
                }

                public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
                {
                    if (sourceType == typeof(string))
                    {
                        return true;
                    }
                    return base.CanConvertFrom(context, sourceType);
                }

                public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
                {
                    if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                    {
                        return true;
                    }
                    return base.CanConvertTo(context, destinationType);
                }

                public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
                {
                    if (destinationType == null)
                    {
                        throw new ArgumentNullException("destinationType");
                    }
                    if (value is WallJBZJ)
                    {
                        if (destinationType == typeof(string))
                        {
                            return ((WallJBZJ)value).ToString();
                        }
                    }
                    return base.ConvertTo(context, culture, value, destinationType);
                }

                /// <summary>
                /// Only checks propertyValues for null; the instance returned is a default
                /// WallJBZJ.
                /// </summary>
                public override object CreateInstance(System.ComponentModel.ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
                {
                    if (propertyValues == null)
                    {
                        throw new ArgumentNullException("propertyValues");
                    }

                    return new WallJBZJ() { };
                }

                public override bool GetCreateInstanceSupported(System.ComponentModel.ITypeDescriptorContext context)
                {
                    return true;
                }

                /// <summary>
                /// Exposes WallJBZJ's own properties, so a grid can show it as an expandable item.
                /// </summary>
                public override System.ComponentModel.PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, Object value, Attribute[] attributes)
                {
                    return System.ComponentModel.TypeDescriptor.GetProperties(typeof(WallJBZJ), attributes);
                }

                public override bool GetPropertiesSupported(System.ComponentModel.ITypeDescriptorContext context)
                {
                    return true;
                }
            }
            #endregion
            #endregion
        }
        #endregion

        #region 位置设置类
        /// <summary>
        /// The panel's Setup settings: the base properties plus numbering, height, cover, hook,
        /// lap, stock length, offsets and remarks, all kept in ConfigKeeper.
        /// </summary>
        public class WallProperty : WallGrapControl.WallPropertyBase
        {
            /// <summary>
            /// Mark 0 maps to "NumString". The panel's GetHao reads this and stores the advanced
            /// number after each use. The setter trims the text.
            /// </summary>
            [System.ComponentModel.Category("水平筋")]
            [Snow.EntityAttribute(Mark = 0)]
            [System.ComponentModel.DisplayName("编号")]
            public string BHao
            {
                get { return Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/Name", ""); }
                set { Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/Name", value.Trim()); }
            }

            [System.ComponentModel.Category("水平筋")]
            [Snow.EntityAttribute(Mark = 2)]
            [System.ComponentModel.DisplayName("层高")]
            public uint Height
            {
                get { return Grand.ConfigKeeper.GetValue<uint>("ZL/墙计算/Height", 3000); }
                set { Grand.ConfigKeeper.SetValue<uint>("ZL/墙计算/Height", value); }
            }

            /// <summary>
            /// BF and BF2 carry no EntityAttribute, so the context menu stays closed on them.
            /// </summary>
            [System.ComponentModel.DisplayName("保护层(两端)")]
            [System.ComponentModel.Category("水平筋")]
            public int BF
            {
                get { return Grand.ConfigKeeper.GetValue<int>("ZL/墙计算/BF", 50); }
                set { Grand.ConfigKeeper.SetValue<int>("ZL/墙计算/BF", value); }
            }

            [System.ComponentModel.DisplayName("保护层(侧面)")]
            [System.ComponentModel.Category("水平筋")]
            public int BF2
            {
                get { return Grand.ConfigKeeper.GetValue<int>("ZL/墙计算/BF2", 25); }
                set { Grand.ConfigKeeper.SetValue<int>("ZL/墙计算/BF2", value); }
            }

            [System.ComponentModel.DisplayName("弯钩长度")]
            [Snow.EntityAttribute(Mark = 4)]
            [System.ComponentModel.Category("水平筋")]
            public string WG
            {
                get { return Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/WG", "100"); }
                // Spaces are removed first. Text with any non-digit is test-evaluated with 10 in
                // the slot GetWg later fills with zj; a result of 0 rejects the text and keeps the
                // old value. Empty text and plain digits are stored as they are.
                set
                {
                    value = value.Trim().Replace(" ", "");
                    if (value != "")
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(value, @"\D"))
                        {
                            double w = Grand.Exp.Eval(value, false, "d", 10);
                            if (w == 0)
                                return;
                        }
                    }
                    Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/WG", value);
                }
            }

            [System.ComponentModel.DisplayName("弯钩方向")]
            [System.ComponentModel.Category("水平筋")]
            public WallProperty_WanGou Fang
            {
                // Stored as the enum through ConfigKeeper; 对向 is used when nothing is stored.
                get { return Grand.ConfigKeeper.GetValue<WallProperty_WanGou>("ZL/墙计算/Fang", WallProperty_WanGou.对向); }
                set { Grand.ConfigKeeper.SetValue<WallProperty_WanGou>("ZL/墙计算/Fang", value); }
            }

            [Snow.EntityAttribute(Mark = 5)]
            [System.ComponentModel.DisplayName("搭接长度")]
            [System.ComponentModel.Category("水平筋")]
            public string DaJie
            {
                get { return Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/搭接", "500"); }
                // Trimmed text is evaluated, and a result below 50 is stored as "", so "30" clears
                // the value while "600" is kept. Empty input stays empty.
                set 
                {
                    value = value.Trim();
                    if (value != "")
                    {
                        int tmp = (int)Grand.Exp.Eval(value, false, "d", 10);
                        if (tmp < 50)
                            value = "";
                    }
                    Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/搭接", value); 
                }
            }

            [Snow.EntityAttribute(Mark = 6)]
            [System.ComponentModel.Category("水平筋")]
            [System.ComponentModel.TypeConverter(typeof(Converter_YuanCai))]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.None)]
            [System.ComponentModel.DisplayName("原材长")]
            public int YuanCai
            {
                get { return Grand.ConfigKeeper.GetValue<int>("ZL/墙计算/Yuan", 9000); }
                // The value is made positive and then clamped to 3000..24000. Example: -2000
                // becomes 2000 and then 3000; 30000 becomes 24000.
                set
                {
                    if (value < 0) value = -value;
                    if (value < 3000)
                        value = 3000;
                    if (value > 24000)
                        value = 24000;
                    Grand.ConfigKeeper.SetValue<int>("ZL/墙计算/Yuan", value);
                }
            }

            [System.ComponentModel.DisplayName("位置偏移")]
            [System.ComponentModel.Category("水平筋")]
            [Snow.EntityAttribute(Mark = 6)]
            public uint LOFF
            {
                get { return Grand.ConfigKeeper.GetValue<uint>("ZL/墙计算/LOFF", 600); }
                set { Grand.ConfigKeeper.SetValue<uint>("ZL/墙计算/LOFF", value); }
            }

            /// <summary>
            /// Mark 7 maps to "QB" on vertical-bar points.
            /// </summary>
            [System.ComponentModel.DisplayName("起步距")]
            [System.ComponentModel.Category("立筋")]
            [Snow.EntityAttribute(Mark = 7)]
            public uint LiQB
            {
                get { return Grand.ConfigKeeper.GetValue<uint>("ZL/墙计算/LiQB", 50); }
                set { Grand.ConfigKeeper.SetValue<uint>("ZL/墙计算/LiQB", value); }
            }


            /// <summary>
            /// Mark 10 is the last entry of the match table and maps to "Beizu". The setter trims
            /// the text.
            /// </summary>
            [Snow.EntityAttribute(Mark = 10)]
            [System.ComponentModel.DisplayName("备注")]
            [System.ComponentModel.Category("立筋")]
            public string Beizu
            {
                get { return Grand.ConfigKeeper.GetValue<string>("ZL/墙计算/Beizu", ""); }
                set { Grand.ConfigKeeper.SetValue<string>("ZL/墙计算/Beizu", value.Trim()); }
            }

            /// <summary>
            /// Empty WG gives 0. Text with any non-digit is evaluated with zj in the slot
            /// WallProperty's setter tests with 10, and plain digits are read as a number. Example:
            /// WG "100" gives 100 whatever zj is.
            /// </summary>
            public int GetWg(float zj)
            {
                if (WG == "") return 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(WG, @"\D"))
                    return (int)Grand.Exp.Eval(WG, false, "d", zj);
                return (int)Grand.Text.Val(WG);
            }
        }
        #endregion

        #region 位置设置类
        /// <summary>
        /// One preset in the panel's list: it overrides the base's virtual properties with fields,
        /// so editing it changes only this entry and never the ConfigKeeper settings.
        /// </summary>
        internal class WallPropertyList : WallPropertyBase
        {
            /// <summary>
            /// Width is always written; every other field only when non-empty. Since the reader
            /// falls back to defaults for missing keys, an empty JBJJ1, LaGou or Lijin comes back
            /// as "C8@200", "C6@400x400(30)" or "C8@200x2" after a reload.
            /// </summary>
            internal void Write(Grand.XmlWriteNode n)
            {
                n.Add("Width", mWidth);
                if (JBJJ1 != "") n.Add("JBJJ1", JBJJ1);
                if (JBJJ2 != "") n.Add("JBJJ2", JBJJ2);
                if(JBJJ3 != "") n.Add("JBJJ3", JBJJ3);

                if (mLaGou != "") n.Add("LaGou", mLaGou);

                if (Lijin != "") n.Add("Lijin", Lijin);
                if (mLijinTJE != "") n.Add("TJE", mLijinTJE);
                if (mLijinBJE != "") n.Add("BJE", mLijinBJE);
            }
            /// <summary>
            /// Field defaults match the base ConfigKeeper defaults, so a new entry starts with the
            /// same values a fresh install shows.
            /// </summary>
            string JBJJ1 = "C8@200";
            string JBJJ2 = "";
            string JBJJ3 = "";
            string mLaGou = "C6@400x400(30)";
            uint mWidth = 200;

            string Lijin = "C8@200x2";
            string mLijinTJE = "";
            string mLijinBJE = "";

            internal WallPropertyList()
            {
            }

            /// <summary>
            /// Every missing key falls back to the same default as the field initializers above.
            /// </summary>
            internal WallPropertyList(Grand.XmlReadNode n)
            {
                 JBJJ1 = n.Read<string>("JBJJ1", "C8@200");
                 JBJJ2 = n.Read<string>("JBJJ2", "");
                 JBJJ3 = n.Read<string>("JBJJ3", "");
                 mLaGou = n.Read<string>("LaGou", "C6@400x400(30)");
                 mWidth = n.Read<uint>("Width", 200);

                 Lijin = n.Read<string>("Lijin", "C8@200x2");
                 mLijinTJE = n.Read<string>("TJE", "");
                 mLijinBJE = n.Read<string>("BJE", "");
            }
            /// <summary>
            /// Same rule as the base GetJbs, read from the fields: specs up to the first empty
            /// slot, or "C8@200" when the first is empty.
            /// </summary>
            public override BaseLib.SL_2JB_2ZJ_JJ[] GetJbs()
            {
                if (JBJJ1 == "")
                    return new[] { ((BaseLib.SL_2JB_2ZJ_JJ)"C8@200") };

                if (JBJJ2 == "")
                    return new[] { ((BaseLib.SL_2JB_2ZJ_JJ)JBJJ1) };
                if (JBJJ3 == "")
                    return new[] { ((BaseLib.SL_2JB_2ZJ_JJ)JBJJ1), ((BaseLib.SL_2JB_2ZJ_JJ)JBJJ2) };
                return new[] { ((BaseLib.SL_2JB_2ZJ_JJ)JBJJ1), ((BaseLib.SL_2JB_2ZJ_JJ)JBJJ2), ((BaseLib.SL_2JB_2ZJ_JJ)JBJJ3) };
            }
            override public string JBJJ
            {
                get
                {
                    if (JBJJ1 == "")
                        return "C8@200";

                    if (JBJJ2 == "")
                        return JBJJ1;
                    if (JBJJ3 == "")
                        return string.Format("{0},{1}", JBJJ1, JBJJ2);
                    return string.Format("{0},{1},{2}", JBJJ1, JBJJ2, JBJJ3);
                }
                // Same parsing as the base setter; all three fields are reassigned, so unfilled
                // slots become "".
                set
                {
                    string v1 = "", v2 = "", v3 = "";
                    BaseLib.SL_2JB_2ZJ_JJ? v = BaseLib.SL_2JB_2ZJ_JJ.Create(ref value, " ");
                    if (v != null)
                    {
                        v1 = v.Value.ToString();
                        v = BaseLib.SL_2JB_2ZJ_JJ.Create(ref value, " ");
                        if (v != null)
                        {
                            v2 = v.Value.ToString();
                            v = BaseLib.SL_2JB_2ZJ_JJ.Create(ref value, " ");
                            if (v != null)
                                v3 = v.Value.ToString();
                        }
                    }
                    JBJJ1 = v1;
                    JBJJ2 = v2;
                    JBJJ3 = v3;
                }
            }

            override public uint Width
            {
                get { return mWidth; }
                set { mWidth = value; }
            }
            override public string LaGou
            {
                get { return mLaGou; }
                // Stores WallGrap.LaGouFormat's result, as the base setter does for its key.
                set { mLaGou = WallGrap.LaGouFormat(value); }
            }

            override public string LijinJB
            {
                get { return Lijin; }
                // Same rule as the base setter: unparseable text keeps the old value, and an x, X
                // or * with 2, 3 or 4 left after the spec is appended in lower case.
                set
                {
                    BaseLib.JB_2ZJ_JJ? jb = BaseLib.JB_2ZJ_JJ.Extract(ref value, true);
                    if (jb == null)
                        return;
                    string val = jb.ToString();

                    if (System.Text.RegularExpressions.Regex.IsMatch(value, "[*xX][234]"))
                    {
                        System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(value, "[*xX][234]");
                        val += m.Value.ToLower();
                    }
                    Lijin = val;
                }
            }

            override public string LijinTJE
            {
                get { return mLijinTJE; }
                // mLijinTJE takes the first parsed value at once and gets the second appended
                // after a space only when both are non-empty.
                set
                {
                    string v1 = (new WallGrapPoint.LIJIN(ref value, true)).ToString();
                    mLijinTJE = v1;
                    if (v1 != "")
                    {
                        v1 = (new WallGrapPoint.LIJIN(ref value, false)).ToString();
                        if (v1 != "")
                            mLijinTJE = mLijinTJE + " " + v1;
                    }
                }
            }
            override public string LijinTJEB
            {
                get { return mLijinBJE; }
                // Same two-step parse as LijinTJE, stored in mLijinBJE, which Write saves under
                // "BJE".
                set
                {
                    string v1 = (new WallGrapPoint.LIJIN(ref value, true)).ToString();
                    mLijinBJE = v1;
                    if (v1 != "")
                    {
                        v1 = (new WallGrapPoint.LIJIN(ref value, false)).ToString();
                        if (v1 != "")
                            mLijinBJE = mLijinBJE + " " + v1;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Hook direction options shown by WallProperty.Fang and kept in ConfigKeeper.
        /// </summary>
        public enum WallProperty_WanGou
        {
            对向 = 0,
            自动 = 1,
            箍筋型 = 2,
            U型 = 3
        }
    }
}
