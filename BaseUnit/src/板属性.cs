/*
 * Holds the flat-slab rebar settings shown in a property grid, where the Category and DisplayName
 * attributes group and label each entry. No property keeps a field of its own: each getter reads
 * ConfigKeeper under a "ZL/平板/..." or "ZL/PinBan/LEN" key with a default, and setters write back,
 * so a change applies at once and is seen by any other reader of those keys. Several setters clamp
 * or reshape input before storing it. The static helpers 盖筋取整U and 取整 read the same rounding keys
 * straight from ConfigKeeper rather than through the properties. FuHaoListEditor supplies the
 * modal dialog that the grid opens for the two number-conversion lists.
 */
using System;
using System.Linq;
using Grand;
using BaseLib;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

namespace BaseUnit
{
    /// <summary>
    /// 平板属性
    /// </summary>
    public class 板属性
    {
        /// <summary>
        /// 板编号
        /// </summary>
        [Category("基本"), DisplayName("编号")]
        public string BHao
        {
            get
            {
                return ConfigKeeper.GetValue<string>("ZL/平板/编号", "");
            }
            set
            {
                ConfigKeeper.SetValue<string>("ZL/平板/编号", value.Trim());
            }
        }

        /// <summary>
        /// 直径间距
        /// </summary>
        [DisplayName("直径间距"), Category("基本")]
        public string JJB
        {
            get
            {
                return ConfigKeeper.GetValue<string>("ZL/平板/间距", "C8@200");
            }
            set
            {
                // value is passed by ref, so the second Extract call may see a string the first
                // call changed; the two results are joined with a space, giving "<first> <second>"
                // when both are found.
                JB_2ZJ_JJ? jj1 = JB_2ZJ_JJ.Extract(ref value, true);
                JB_2ZJ_JJ? jj2 = JB_2ZJ_JJ.Extract(ref value, false);
                string str = "";
                if (jj1.HasValue) { str = jj1.Value.ToString(); }
                if (jj2.HasValue) { str += " " + jj2.Value.ToString(); }
                // When neither extraction yields a value, the input is dropped and the stored
                // spacing stays as it was.
                if (str == "") return;
                ConfigKeeper.SetValue<string>("ZL/平板/间距", str);
            }
        }

        /// <summary>
        /// Edge rule for the top bars; when nothing is stored it reads as 为钢筋长.
        /// </summary>
        [Category("盖筋"), DisplayName("边部规则")]
        public 边部规则类型 边部规则
        {
            get
            {
                return ConfigKeeper.GetValue<边部规则类型>("ZL/平板/边部规则", 边部规则类型.为钢筋长);
            }
            set
            {
                ConfigKeeper.SetValue<边部规则类型>("ZL/平板/边部规则", value);
            }
        }

        /// <summary>
        /// 板中规则设置
        /// </summary>
        [Category("盖筋"), DisplayName("中部规则")]
        public 中部规则类型 中部规则
        {
            get
            {
                return ConfigKeeper.GetValue<中部规则类型>("ZL/平板/中部规则", 中部规则类型.到支座中);
            }
            set
            {
                ConfigKeeper.SetValue<中部规则类型>("ZL/平板/中部规则", value);
            }
        }

        /// <summary>
        /// 底筋左右锚入
        /// </summary>
        [Category("底筋"), DisplayName("底筋锚入")]
        public string Maoru
        {
            get
            {
                return ConfigKeeper.GetValue<string>("ZL/平板/底筋锚入", "W/2");
            }
            set
            {
                ConfigKeeper.SetValue<string>("ZL/平板/底筋锚入", value.Trim());
            }
        }

        /// <summary>
        /// 支座弯钩设置
        /// </summary>
        [Category("盖筋"), DisplayName("支座弯钩")]
        public string 支座弯钩
        {
            get
            {
                return ConfigKeeper.GetValue<string>("ZL/平板/支座弯钩", "50");
            }
            set
            {
                ConfigKeeper.SetValue<string>("ZL/平板/支座弯钩", value.Trim());
            }
        }

        /// <summary>
        /// 板中弯钩设置
        /// </summary>
        [Category("盖筋"), DisplayName("板中弯钩")]
        public string 板中弯钩
        {
            get
            {
                return ConfigKeeper.GetValue<string>("ZL/平板/板中弯钩", "50");
            }
            set
            {
                ConfigKeeper.SetValue<string>("ZL/平板/板中弯钩", value.Trim());
            }
        }

        /// <summary>
        /// 分布筋连接
        /// </summary>
        [DisplayName("分布筋连接"), Category("分布筋")]
        public int 分布连接
        {
            get
            {
                return ConfigKeeper.GetValue<int>("ZL/平板/分布筋连接", 150);
            }
            set
            {
                ConfigKeeper.SetValue<int>("ZL/平板/分布筋连接", value);
            }
        }

        /// <summary>
        /// 板文字字高
        /// </summary>
        [DisplayName("字高"), Category("基本")]
        public int 字高
        {
            get
            {
                int v = ConfigKeeper.GetValue<int>("ZL/平板/字高", 200);
                // A stored value below 1, such as a 0 written by the setter, reads back as the 200
                // default.
                if (v < 1) v = 200;
                return v;
            }
            set
            {
                // Negative input is made positive and capped at 600, so -300 stores 300 and 900
                // stores 600.
                ConfigKeeper.SetValue<int>("ZL/平板/字高", Math.Min(600, Math.Abs(value)));
            }
        }

        /// <summary>
        /// 起步距
        /// </summary>
        [Category("基本"), DisplayName("起步距")]
        public string 起步距
        {
            get
            {
                return ConfigKeeper.GetValue<string>("ZL/平板/起步距", "50");
            }
            set
            {
                ConfigKeeper.SetValue<string>("ZL/平板/起步距", value.Trim());
            }
        }

        /// <summary>
        /// 钢筋保护层
        /// </summary>
        [DisplayName("保护层"), Category("盖筋")]
        public int 保护层
        {
            get
            {
                return ConfigKeeper.GetValue<int>("ZL/平板/保护层", 50);
            }
            set
            {
                // Same folding with a cap of 100: -30 stores 30 and 150 stores 100; the getter
                // does no further check.
                ConfigKeeper.SetValue<int>("ZL/平板/保护层", Math.Min(100, Math.Abs(value)));
            }
        }

        /// <summary>
        /// 接头类型
        /// </summary>
        [Category("接头"), DisplayName("接头类型")]
        public ChineJointType JeTouType
        {
            get { return ConfigKeeper.GetValue<ChineJointType>("ZL/平板/接头类型", ChineJointType.机械连接); }
            set { ConfigKeeper.SetValue<ChineJointType>("ZL/平板/接头类型", value); }
        }

        /// <summary>
        /// 接头长度
        /// </summary>
        [Category("接头"), DisplayName("接头长度")]
        public string JeTouLong
        {
            get { return ConfigKeeper.GetValue<string>("ZL/平板/接头长度", "500"); }
            set { ConfigKeeper.SetValue<string>("ZL/平板/接头长度", value.Trim()); }
        }

        /// <summary>
        /// 原材长度，不小于3000
        /// </summary>
        [Category("盖筋"), DisplayName("原材长度")]
        public int YuanCan
        {
            get
            {
                int v = ConfigKeeper.GetValue<int>("ZL/平板/原材长度", 9000);
                // Anything below 3000 in the store reads as 9000.
                if (v < 3000) v = 9000;
                return v;
            }
            set
            {
                // Values below 3000 are ignored without notice, leaving the previous length in
                // place.
                if (value >= 3000)
                    ConfigKeeper.SetValue<int>("ZL/平板/原材长度", value);
            }
        }

        /// <summary>
        /// 板底筋取整，如果为1表示，不取整，范围：1,10-100
        /// </summary>
        [DisplayName("底筋取整"), Category("底筋")]
        public int 底筋取整
        {
            get
            {
                // Reads never return less than 1: a stored 0 reads as 1 (no rounding) and a stored
                // -30 reads as 30.
                return Math.Max(1, Math.Abs(ConfigKeeper.GetValue<int>("ZL/平板/底筋取整", 1)));
            }
            set
            {
                // Normalizes input to 1 or a multiple of 10 up to 100: 0 becomes 1, 5 becomes 50,
                // 47 becomes 40 and 150 becomes 100, while 1 and 10 pass through unchanged.
                if (value < 1) value = 1;
                if (value < 10 && value > 1) { value *= 10; }
                if (value > 100) value = 100;
                if (value > 10) { value = value - value % 10; }
                ConfigKeeper.SetValue<int>("ZL/平板/底筋取整", value);
            }
        }

        /// <summary>
        /// 盖筋取整，如果为1表示，不取整，最大为100
        /// </summary>
        [DisplayName("盖筋取整"), Category("盖筋")]
        public int 盖筋取整
        {
            get
            {
                // Reads the same key that 盖筋取整U and 取整(2, ...) use, with 1 (no rounding) as the
                // floor.
                return Math.Max(1, Math.Abs(ConfigKeeper.GetValue<int>("ZL/PinBan/LEN", 1)));
            }
            set
            {
                // Unlike the bottom-bar setter this only takes the absolute value and caps at 100,
                // so 0 or values such as 5 or 47 can be stored unchanged.
                if (value < 0) value = -value;
                if (value > 100) value = 100;
                ConfigKeeper.SetValue<int>("ZL/PinBan/LEN", value);
            }
        }

        /// <summary>
        /// 板分布筋取整，如果为1表示，不取整，范围：1,10-100
        /// </summary>
        [DisplayName("分布筋取整"), Category("分布筋")]
        public int 分布取整
        {
            get
            {
                return Math.Max(1, Math.Abs(ConfigKeeper.GetValue<int>("ZL/平板/分布取整", 1)));
            }
            set
            {
                // Same normalization as 底筋取整, so 3 becomes 30 and 99 becomes 90.
                if (value < 1) value = 1;
                if (value < 10 && value > 1) { value *= 10; }
                if (value > 100) value = 100;
                if (value > 10) { value = value - value % 10; }
                ConfigKeeper.SetValue<int>("ZL/平板/分布取整", value);
            }
        }



        /// <summary>
        /// 为钢筋长 is the value the 边部规则 getter falls back to when nothing is stored.
        /// </summary>
        public enum 边部规则类型
        {
            为钢筋长 = 0,
            到支座中,
            到支座边
        }
        public enum 中部规则类型
        {
            到支座中 = 0,
            到支座边 = 1
        }

        /// <summary>
        /// 展开线端点，根据取整设置的倍数取整
        /// </summary>
        public static void 盖筋取整U(ref Point2d sp, ref Point2d ep, int f)
        {
            // Unlike the property getter, the default here is 0, and any stored value below 1
            // leaves both points unchanged; a value of 1 also changes nothing, because every
            // length divides by it evenly.
            int len = ConfigKeeper.GetValue<int>("ZL/PinBan/LEN", 0);
            if (len < 1) return;
            // The segment length is truncated to an int, and q becomes the signed adjustment to
            // the nearest multiple of len. With len 50, a length of 1230 leaves remainder 30,
            // which is at least half, so q = 20 and the bar grows; a length of 1210 leaves
            // remainder 10, so q = -10 and it shrinks.
            int l = (int)(sp - ep).Length(), q = l % len;
            if (q == 0) return;
            if (q * 2 >= len) q = len - q; else q = -q;
            // Dr points from sp toward ep, so subtracting it from sp and adding it to ep both
            // lengthen the segment when q is positive.
            Vector2d Dr = (ep - sp).Normal();
            // f = -1 puts the whole adjustment on the start point, and f = 1 puts it on the end
            // point.
            if (f == -1)
            {
                sp = sp - Dr * q;
                return;
            }
            if (f == 1)
            {
                ep = ep + Dr * q;
                return;
            }
            // Any other f splits q between both ends by integer division: q = 15 gives 7 at the
            // start and 8 at the end, and q = -10 gives -5 and -5.
            int l1 = q / 2, l2 = q - l1;
            sp = sp - Dr * l1;
            ep = ep + Dr * l2;
        }

        /// <summary>
        /// Returns how far V lies from the nearest multiple of the chosen rounding length, so the
        /// caller can subtract the result to round V; a result of 0 means V is left unchanged.
        /// </summary>
        public static double 取整(int i, double V)
        {
            int len = 1;
            // 2 reads the top-bar rounding, 3 the distribution-bar rounding, any other the
            // bottom-bar rounding.
            switch (i)
            {
                case 2:
                    len = ConfigKeeper.GetValue<int>("ZL/PinBan/LEN", 1);
                    break;
                case 3:
                    len = ConfigKeeper.GetValue<int>("ZL/平板/分布取整", 1);
                    break;
                default:
                    len = ConfigKeeper.GetValue<int>("ZL/平板/底筋取整", 1);
                    break;
            }

            //小于10表示不取整
            if (len < 10) return 0;
            // Rounds V / len half-up: with len 50, V = 1230 gives 24.6, then 25, then 1250, and
            // returns -20; V = 1210 gives 24.2, then 24, then 1200, and returns 10. Math.Truncate
            // goes toward zero, so for a negative V the fraction is negative and the value rounds
            // toward zero, as -1230 returns -30.
            double V2 = V / len, h = Math.Truncate(V2), q = V2 - h;
            if (q >= 0.5) h++;
            h *= len;
            return V - h;
        }

        /// <summary>
        /// 钢筋号转换列表
        /// </summary>
        [Category("底筋"), DisplayName("底筋编号转换"), Editor(typeof(FuHaoListEditor), typeof(UITypeEditor))]
        public FuHaoList 底筋编号
        {
            get
            {
                // A new FuHaoList is built from the stored text on every read, so changing the
                // returned object has no effect until it is assigned back, which stores its Text.
                return new FuHaoList(ConfigKeeper.GetValue<string>("ZL/平板/底筋编号", ""));
            }
            set
            {
                ConfigKeeper.SetValue<string>("ZL/平板/底筋编号", value.Text);
            }
        }

        /// <summary>
        /// 钢筋号转换列表
        /// </summary>
        [Category("盖筋"), DisplayName("盖筋编号转换"), Editor(typeof(FuHaoListEditor), typeof(UITypeEditor))]
        public FuHaoList 盖筋编号
        {
            get
            {
                // Same pattern as 底筋编号, but under its own key.
                return new FuHaoList(ConfigKeeper.GetValue<string>("ZL/平板/盖筋编号", ""));
            }
            set
            {
                ConfigKeeper.SetValue<string>("ZL/平板/盖筋编号", value.Text);
            }
        }
    }
    /// <summary>
    /// 设置钢筋号转换列表的编辑窗口
    /// </summary>
    public class FuHaoListEditor : UITypeEditor
    {
        /// <summary>
        /// Opens FuHaoLitForm with its left edge at the mouse x and the form vertically centred on
        /// the mouse y; the flag passed in is true for every property except 底筋编号. On OK the form's
        /// list is returned and the grid passes it to the property setter; otherwise the original
        /// value comes back unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            bool isJG = context.PropertyDescriptor.Name != "底筋编号";
            FuHaoLitForm f = new FuHaoLitForm(isJG, (FuHaoList)value);
            f.Left = Control.MousePosition.X;
            f.Top = Control.MousePosition.Y - f.Height / 2;
            if (f.ShowDialog() == DialogResult.OK) return f.FuHaoList;
            return value;
        }
        /// <summary>
        /// Modal style makes the property grid show an ellipsis button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
