/*
 * Parses, formats and serializes three small value structs (JB_ZJ_JJ, LagouJJ and SL_2JB_2ZJ),
 * each holding Grand.JB and Grand.ZJ values plus one or more numbers. Text enters through a string
 * constructor, an implicit string conversion, or a static Extract/Create that finds the fragment
 * anywhere in a larger string and can cut it out through a ref parameter. Most patterns are built
 * from the fragments in Notation, so a change there changes every one of them. Each isMethod
 * property gates the ToString and RepString output, so values that fail it print as an empty
 * string. Each Write puts fields into a SnowFile in a fixed order, and the matching Read must
 * consume them in that same order.
 */
[assembly: System.Reflection.AssemblyVersionAttribute("1.0.0.0")]
namespace BaseLib {
    using System;
    using System.Text;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using Snow;
    using Grand;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// 钢筋标注: a grade (Grand.JB's text) and a diameter, without capturing groups
    /// </summary>
    internal static class Notation {
        /// <summary>
        /// Drops the first character of Grand.JB.Exp and puts "(?:" in its place, so if that
        /// expression opens with a group, the group becomes non-capturing and the numbered groups
        /// in the patterns below keep their positions.
        /// </summary>
        internal static readonly string JB = "(?:" + Grand.JB.Exp.Substring(1);
        /// <summary>
        /// Matches an unsigned decimal with an optional fraction, such as "12" or "12.5", but not
        /// ".5" or "-3", and captures nothing.
        /// </summary>
        internal const string ZJ = @"(?:\d+(?:\.\d+)?)";
    }

    // <summary>
    // 攻击序列数值对[JB, ZJ, SL1]
    // </summary>>
    public struct JB_ZJ_JJ {
        
        /// <summary>
        /// Kept as Grand types; the int and float properties below convert on every access.
        /// </summary>
        private Grand.JB _JB;
        
        private Grand.ZJ _ZJ;
        
        // <summary>
        // 每一帧的指令代码
        // </summary>>
        public uint JJ;
        
        /// <summary>
        /// The cast to uint reinterprets a negative jj, so -1 is stored as 4294967295.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JB_ZJ_JJ(Grand.JB j1, Grand.ZJ z1, int jj) {
            this._JB = j1;
            this._ZJ = z1;
            this.JJ = ((uint)(jj));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JB_ZJ_JJ(string v) {
            // These defaults leave ZJ and JJ at zero, so isMethod is false unless the text
            // matches; null or empty input returns with them unchanged.
            this._JB = ((Grand.JB)(1));
            this._ZJ = ((Grand.ZJ)(0));
            this.JJ = 0;
            if (string.IsNullOrEmpty(v)) {
                return;
            }
            // The whole string must be JB text, optional whitespace, ZJ, '@', an optional "0x",
            // then digits, with no whitespace allowed around '@'. Groups: 1 is JB, 2 is ZJ, 3 is
            // the prefix and 4 is the digits.
            string pattern = @"^\s*(" + Notation.JB + @")\s*(" + Notation.ZJ + @")@(|0x)(\d+)\s*$";
            if (System.Text.RegularExpressions.Regex.IsMatch(v, pattern)) {
                Match m = System.Text.RegularExpressions.Regex.Match(v, pattern);
                this._JB = ((Grand.JB)(m.Groups["1"].Value));
                this._ZJ = ((Grand.ZJ)(float.Parse(m.Groups["2"].Value)));
                // Convert.ToInt16 throws OverflowException for digit runs above 32767, so a JJ
                // parsed from text stays within 0..32767 even though the field is uint.
                this.JJ = ((uint)(System.Convert.ToInt16(m.Groups["4"].Value)));
            }
        }
        
        // <summary>
        // 从字符串中获取[JB,ZJ,JJC12345], 并返回余留部分
        // </summary>>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JB_ZJ_JJ? Extract(ref string v, bool del = false) {
            if (string.IsNullOrEmpty(v)) {
                return ((JB_ZJ_JJ?)(null));
            }
            // The same fragment as the string constructor, wrapped in a lazy prefix (group 1) and
            // a lazy tail (group 6) so it can sit anywhere in v; every inner group number shifts
            // up by one.
            string pattern = @"^(.*?)(" + Notation.JB + @")\s*(" + Notation.ZJ + @")@(|0x)(\d+)\s*(.*?)$";
            if (System.Text.RegularExpressions.Regex.IsMatch(v, pattern)) {
                Match m = System.Text.RegularExpressions.Regex.Match(v, pattern);
                // default() zeroes every field, and all three are assigned below from the match.
                JB_ZJ_JJ ret = default(JB_ZJ_JJ);
                ret._JB = ((Grand.JB)(m.Groups["2"].Value));
                ret._ZJ = ((Grand.ZJ)(float.Parse(m.Groups["3"].Value)));
                ret.JJ = ((uint)(System.Convert.ToInt16(m.Groups["5"].Value)));
                // 从原始字符串中 去掉[JB,ZJ,JJC12345]
                if (del) {
                    // Keeps only the text before and after the fragment. Whitespace right after
                    // the digits is taken by \s* and dropped with it. When del is false, v is left
                    // untouched.
                    v = new Regex(pattern).Replace(v, ("$1$6"), 1);
                }
                return ret;
            }
            else {
                return ((JB_ZJ_JJ?)(null));
            }
        }
        
        /// <summary>
        /// Uses the same pattern as the string constructor, so it returns true exactly when that
        /// constructor would take its values from the text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isJB_ZJ_JJ(string v) {
            if (string.IsNullOrEmpty(v)) {
                return false;
            }
            string pattern = @"^\s*(" + Notation.JB + @")\s*(" + Notation.ZJ + @")@(|0x)(\d+)\s*$";
            return System.Text.RegularExpressions.Regex.IsMatch(v, pattern);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() {
            // A default value, or one from unparsed text, prints as an empty string.
            if (!this.isMethod) {
                return "";
            }
            // Output is JB text, ZJ text, '@' and JJ in decimal.
            string ret = (this._JB.ToString()
                        + (this._ZJ.ToString() + ("@"
                        + this.JJ.ToString())));
            return ret;
        }
        
        public string RepString {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (!this.isMethod) {
                    return "";
                }
                // Differs from ToString only in using JB's RepString in place of its ToString.
                string ret = (this._JB.RepString
                            + (this._ZJ.ToString() + ("@"
                            + this.JJ.ToString())));
                return ret;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator JB_ZJ_JJ(string v) {
            return new JB_ZJ_JJ(v);
        }
        
        // JB_ZJ
        public Grand.JB_ZJ JBZJ {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return new Grand.JB_ZJ(this._JB, this._ZJ);
            }
        }
        
        // JB 0~255
        public int JB {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Converts the stored Grand.JB with ToByte on every read.
                return this._JB.ToByte();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._JB = ((Grand.JB)(value));
            }
        }
        
        // ZJ Unsigned
        public float ZJ {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // The value passes through an int conversion, so the float result is always a
                // whole number.
                return ((int)(this._ZJ));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._ZJ = ((Grand.ZJ)(value));
            }
        }
        
        // 是否有效
        public bool isMethod {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Only ZJ and JJ are checked here; JB is not.
                if ((this._ZJ == 0
                            || (this.JJ == 0))) {
                    return false;
                }
                return true;
            }
        }
        
        // 写入游戏文件
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(SnowFile f) {
            // Fields are written as JB, ZJ, then JJ as a 32-bit int; Read must follow the same
            // order.
            this._JB.Write(f);
            this._ZJ.Write(f);
            f.WriteInt32(((int)(this.JJ)));
        }
        
        // 从游戏文件中读取
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JB_ZJ_JJ Read(SnowFile f) {
            Grand.JB _JB = f.ReadObject<Grand.JB>();
            Grand.ZJ _ZJ = f.ReadObject<Grand.ZJ>();
            // JJ is read as four raw bytes and decoded with BitConverter, so its byte order
            // follows the machine's endianness.
            byte[] bytes = new byte[4];
            f.Read(bytes, 4);
            int _JJ = System.BitConverter.ToInt32(bytes, 0);
            // Goes through the int constructor, which stores the int back as uint.
            return new JB_ZJ_JJ(_JB, _ZJ, _JJ);
        }
    }

    
    // <summary>
    // 滑步序列数值对[JB, ZJ, JJ]
    // </summary>>
    public struct LagouJJ {
        
        private Grand.JB _JB;
        
        private Grand.ZJ _ZJ;
        
        // <summary>
        // 每一帧的指令代码 (JB无效时, 动作ID)
        // </summary>>
        private ushort _JJ1;
        
        // <summary>
        // 每一帧的指令代码 (JB无效时, 动作ID)
        // </summary>>
        private ushort _JJ2;
        
        // <summary>
        // 人物性别XY
        // </summary>>
        private bool ismei;
        
        /// <summary>
        /// The ushort casts keep only the low 16 bits, so 70000 becomes 4464 and -1 becomes 65535.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LagouJJ(Grand.JB j1, Grand.ZJ z1, int jj1, int jj2, bool mei = false) {
            this._JB = j1;
            this._ZJ = z1;
            this._JJ1 = ((ushort)(jj1));
            this._JJ2 = ((ushort)(jj2));
            this.ismei = mei;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LagouJJ(string v) {
            // Defaults with ZJ and JJ1 at zero, so isMethod is false unless the text matches.
            this._JB = ((Grand.JB)(1));
            this._ZJ = ((Grand.ZJ)(0));
            this._JJ1 = 0;
            this._JJ2 = 0;
            this.ismei = false;
            if (string.IsNullOrEmpty(v)) {
                return;
            }
            // The JB part is '3' or '4' with an optional 'M', followed by the literal "JJC", a
            // required number, an optional second number, and a trailing 'X', 'Y' or nothing.
            // Groups: 1 is JB, 2 is ZJ, 4 is the first number, 6 the second and 7 the letter.
            // Because group 2 repeats with '+', it keeps only its last repetition.
            string pattern = @"^\s*([34]M?)\s*(0|0\.0|1\.0|SS|SSS|S)+JJC(|0x)(\d+)\s*(|0x)(\d*)\s*(X|Y|)\s*$";
            if (System.Text.RegularExpressions.Regex.IsMatch(v, pattern)) {
                Match m = System.Text.RegularExpressions.Regex.Match(v, pattern);
                this._JB = ((Grand.JB)(m.Groups["1"].Value));
                this._ZJ = ((Grand.ZJ)(float.Parse(m.Groups["2"].Value)));
                this._JJ1 = ((ushort)(System.Convert.ToInt16(m.Groups["4"].Value)));
                // An empty second number leaves JJ2 at 0.
                if ((m.Groups["6"].Value != "")) {
                    this._JJ2 = ((ushort)(System.Convert.ToInt16(m.Groups["6"].Value)));
                }
                // ismei becomes true only for "X"; "Y" gives false, and an empty letter keeps the
                // default false.
                if ((m.Groups["7"].Value != "")) {
                    this.ismei = (m.Groups["7"].Value == "X");
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LagouJJ? Extract(ref string v, bool del = false) {
            if (string.IsNullOrEmpty(v)) {
                return ((LagouJJ?)(null));
            }
            // Unlike the constructor, the JB part here is only '3' or '4' with no 'M', and the
            // letter group also accepts "XY". Groups: 2 is JB, 3 ZJ, 5 the first number, 7 the
            // second, 8 the letter and 9 the tail.
            string pattern = @"^(.*?)(3|4)\s*(0|0\.0|1\.0|SS|SSS|S)+JJC(|0x)(\d+)\s*(|0x)(\d*)\s*(XY|X|Y|)\s*(.*?)$";
            if (System.Text.RegularExpressions.Regex.IsMatch(v, pattern)) {
                Match m = System.Text.RegularExpressions.Regex.Match(v, pattern);
                LagouJJ ret = default(LagouJJ);
                ret._JB = ((Grand.JB)(m.Groups["2"].Value));
                ret._ZJ = ((Grand.ZJ)(float.Parse(m.Groups["3"].Value)));
                ret._JJ1 = ((ushort)(System.Convert.ToInt16(m.Groups["5"].Value)));
                if ((m.Groups["7"].Value != "")) {
                    ret._JJ2 = ((ushort)(System.Convert.ToInt16(m.Groups["7"].Value)));
                }
                if ((m.Groups["8"].Value != "")) {
                    // Both "XY" and "Y" give false here.
                    ret.ismei = (m.Groups["8"].Value == "X");
                }
                // 从原始字符串中 去掉[JB,ZJ,JJC1,JJC2,M/F]
                if (del) {
                    // Keeps the prefix (group 1) and the tail (group 9) and drops the whole
                    // fragment between them.
                    v = new Regex(pattern).Replace(v, ("$1$9"), 1);
                }
                return ret;
            }
            else {
                return ((LagouJJ?)(null));
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() {
            if (!this.isMethod) {
                return "";
            }
            string ret = (this._JB.ToString()
                        + (this._ZJ.ToString() + ("JJC"
                        + this._JJ1.ToString())));
            // A letter suffix is appended only when JJ2 is positive. For example, JJ2 = 5 with
            // ismei false ends the text with "X".
            if ((this._JJ2 > 0)) {
                ret = (ret + (this.ismei ? "XY" : "X"));
            }
            return ret;
        }
        
        public string RepString {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (!this.isMethod) {
                    return "";
                }
                string ret = (this._JB.RepString
                            + (this._ZJ.ToString() + ("JJC"
                            + this._JJ1.ToString())));
                // Uses JB's RepString and the suffix letters "bY" or "b" in place of "XY" or "X".
                if ((this._JJ2 > 0)) {
                    ret = (ret + (this.ismei ? "bY" : "b"));
                }
                return ret;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator LagouJJ(string v) {
            return new LagouJJ(v);
        }
        
        public Grand.JB_ZJ JBZJ {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return new Grand.JB_ZJ(this._JB, this._ZJ);
            }
        }
        
        public int JB {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this._JB.ToByte();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._JB = ((Grand.JB)(value));
            }
        }
        
        public float ZJ {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ((int)(this._ZJ));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._ZJ = ((Grand.ZJ)(value));
            }
        }
        
        // 动作第一段JJC
        public int JJ1 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this._JJ1;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                // Masking keeps the low 16 bits, so 70000 stores 4464 and -1 stores 65535.
                this._JJ1 = ((ushort)((value & 65535)));
            }
        }
        
        // 动作第二段JJC
        public int JJ2 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this._JJ2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._JJ2 = ((ushort)((value & 65535)));
            }
        }
        
        // 男女动作专用
        public bool isMei {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.ismei;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.ismei = value;
            }
        }
        
        // 是否有效
        public bool isMethod {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // The value is invalid when JB, ZJ or JJ1 is zero; JJ2 and ismei are not checked.
                if (((this._JB == 0) 
                            || ((this._ZJ == 0) 
                            || (this._JJ1 == 0)))) {
                    return false;
                }
                return true;
            }
        }
        
        // 写入游戏文件
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(SnowFile f) {
            // Fields are written as JB, ZJ, JJ1 and JJ2 as UInt16 each, then ismei as a bool; Read
            // mirrors this order.
            this._JB.Write(f);
            this._ZJ.Write(f);
            f.WriteUInt16(this._JJ1);
            f.WriteUInt16(this._JJ2);
            f.WriteBool(this.ismei);
        }
        
        // 从游戏文件中读取
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LagouJJ Read(SnowFile f) {
            // Object initializer assignments run in written order, so the reads happen in the same
            // sequence that Write used.
            return new LagouJJ {
                    _JB = f.ReadObject<Grand.JB>(),
                    _ZJ = f.ReadObject<Grand.ZJ>(),
                    _JJ1 = f.ReadUInt16(),
                    _JJ2 = f.ReadUInt16(),
                    ismei = f.ReadBool()};
        }
    }

    
    // <summary>
    // 范围动作Z[SL=0~0xffff, JB, ZJ, JB, ZJ]
    // </summary>>
    public struct SL_2JB_2ZJ {
        
        // <summary>
        // 范围动作的码数
        // (16-23位)SL2 + (0-15位)SL
        // </summary>>
        private uint mSL;
        
        private Grand.JB _JB1;
        
        private Grand.JB _JB2;
        
        private Grand.ZJ _ZJ1;
        
        private Grand.ZJ _ZJ2;
        
        /// <summary>
        /// sl values below 1, such as 0 or -5, become 1. sl is stored whole into mSL, so bits above
        /// 15 land in SL2: 196708 (0x30064) gives SL 100 and SL2 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SL_2JB_2ZJ(int sl, Grand.JB j1, Grand.ZJ z1, Grand.JB j2, Grand.ZJ z2) {
            this._JB1 = j1;
            this._JB2 = j2;
            this._ZJ1 = z1;
            this._ZJ2 = z2;
            if ((sl < 1)) {
                sl = 1;
            }
            this.mSL = ((uint)(sl));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SL_2JB_2ZJ(int sl, JB_2ZJ_JJ n) {
            this._JB1 = ((Grand.JB)(n.JB1));
            this._JB2 = ((Grand.JB)(n.JB2));
            this._ZJ1 = ((Grand.ZJ)(((float)(n.ZJ1))));
            this._ZJ2 = ((Grand.ZJ)(((float)(n.ZJ2))));
            if ((sl < 1)) {
                sl = 1;
            }
            this.mSL = ((uint)(sl));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SL_2JB_2ZJ(int sl, Grand.JB_2ZJ n) {
            this._JB1 = n.JB1;
            this._JB2 = n.JB2;
            this._ZJ1 = n.ZJ1;
            this._ZJ2 = n.ZJ2;
            if ((sl < 1)) {
                sl = 1;
            }
            this.mSL = ((uint)(sl));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SL_2JB_2ZJ(string v) {
            // Starts from defaults with mSL 0, so text that does not match stays invalid. Create
            // only changes this constructor's own copy of v.
            this._JB1 = this._JB2 = ((Grand.JB)(1));
            this._ZJ1 = this._ZJ2 = ((Grand.ZJ)(0));
            this.mSL = 0;
            SL_2JB_2ZJ? jbjj = Create(ref v, " ");
            if ((jbjj != null)) {
                this._JB1 = jbjj.Value._JB1;
                this._JB2 = jbjj.Value._JB2;
                this._ZJ1 = jbjj.Value._ZJ1;
                this._ZJ2 = jbjj.Value._ZJ2;
                this.mSL = jbjj.Value.mSL;
            }
        }
        
        // 撞击范围
        public int SL {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Returns the low 16 bits of mSL.
                return ((int)((this.mSL & 65535)));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                // A negative value is flipped and then capped while the upper 16 bits are kept.
                // For example, -70000 becomes 70000 and then 65535, and setting 7 on mSL 0x30064
                // gives 0x30007.
                if ((value < 0)) {
                    value = -value;
                }
                if ((value > 65535)) {
                    value = 65535;
                }
                this.mSL = (((this.mSL & 4294901760u) 
                            | ((uint)((value & 65535)))));
            }
        }
        
        // 撞击强度	
        public int SL2 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Reads bits 16 to 23, so 0x30064 gives 3; bits 24 to 31 are ignored.
                return ((int)(((this.mSL >> 16) 
                            & 255)));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if ((value < 0)) {
                    value = -value;
                }
                if ((value > 255)) {
                    value = 255;
                }
                // Bits 16 to 23 are cleared first so the old value does not OR into the new one;
                // without this, old 3 and new 4 would give 7.
                this.mSL &= ~(255U << 16);
                this.mSL = ((this.mSL 
                            | ((uint)(((value & 255) << 16)))));
            }
        }
        
        // <summary>
        // 从字符串中获取范围[JB,ZJ,SL]且撞击[JB,ZJ]
        // </summary>>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SL_2JB_2ZJ? Create(ref string v, string rv = " ") {
            // Locals start at zero.
            int _SL = 0;
            Grand.JB _JB1 = ((Grand.JB)(0));
            Grand.ZJ _ZJ1 = ((Grand.ZJ)(0));
            Grand.JB _JB2 = ((Grand.JB)(0));
            Grand.ZJ _ZJ2 = ((Grand.ZJ)(0));
            if (string.IsNullOrEmpty(v)) {
                return ((SL_2JB_2ZJ?)(null));
            }
            // The pattern is a lazy prefix, optional whitespace, digits, an optional
            // "Hit<digits>SL" (named SL2), JB and ZJ, an optional bracket holding an optional JB
            // and a required ZJ, then a lazy tail. .NET numbers unnamed groups before named ones,
            // so 1 is the prefix, 2 the whitespace, 3 the digits and 4 the tail.
            string pattern = @"^(.*?)(\s*)([0-9]+)(?:Hit(?<SL2>[0-9]+)SL)?(?<JB>" + Notation.JB + @")(?<ZJ>" + Notation.ZJ + @")(?:\[(?<JB>" + Notation.JB + @")?(?<ZJ>" + Notation.ZJ + @")\])?(.*?)$";
            if (System.Text.RegularExpressions.Regex.IsMatch(v, pattern)) {
                Match m = System.Text.RegularExpressions.Regex.Match(v, pattern);
                // JB and ZJ each name two groups, so the first and second pair are their first and
                // second captures.
                CaptureCollection jbs = m.Groups["JB"].Captures;
                CaptureCollection zjs = m.Groups["ZJ"].Captures;
                // JB2 starts equal to JB1, so a bracket without its own JB shares the first one.
                // Without a bracket, ZJ2 stays 0.
                _JB1 = _JB2 = ((Grand.JB)(jbs.Count > 0 ? jbs[0].Value : ""));
                _ZJ1 = ((Grand.ZJ)(float.Parse(zjs[0].Value)));
                // 2ZJ的情况
                if ((jbs.Count > 1)) {
                    _JB2 = ((Grand.JB)(jbs[1].Value));
                }
                if ((zjs.Count > 1)) {
                    _ZJ2 = ((Grand.ZJ)(float.Parse(zjs[1].Value)));
                }
                // Convert.ToInt16 throws for digit runs above 32767, and "0" is raised to 1.
                _SL = System.Convert.ToInt16(m.Groups["3"].Value);
                if ((_SL < 1)) {
                    _SL = 1;
                }
                // 从原始字符串中 去掉[SL,JB,ZJ]
                v = new Regex(pattern).Replace(v, "${1}" + rv + "${4}", 1);
                SL_2JB_2ZJ ret = new SL_2JB_2ZJ(_SL, _JB1, _ZJ1, _JB2, _ZJ2);
                if ((m.Groups["SL2"].Value != "")) {
                    // Set through the SL2 setter, so values above 255 are capped at 255.
                    ret.SL2 = int.Parse(m.Groups["SL2"].Value);
                }
                return ret;
            }
            else {
                return ((SL_2JB_2ZJ?)(null));
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() {
            if (!this.isMethod) {
                return "";
            }
            // The output is SL, an optional "Hit{SL2}SL", then JB1 and ZJ1.
            string ret = (string.Empty + this.SL);
            if ((this.SL2 > 0)) {
                ret = (ret + ("Hit" + (this.SL2 + "SL")));
            }
            ret = (ret + (this._JB1.ToString() + this._ZJ1.ToString()));
            // A bracket is written only when ZJ2 is nonzero, and JB2 inside it only when it
            // differs from JB1. This matches Create's rule of defaulting JB2 to JB1, so the text
            // parses back to the same pair.
            if ((this._ZJ2 != 0)) {
                ret += "[";
                if ((this._JB1 != this._JB2)) {
                    ret += this._JB2.ToString();
                }
                ret += this._ZJ2.ToString() + "]";
            }
            return ret;
        }
        
        public string RepString {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (!this.isMethod) {
                    return "";
                }
                string ret = (string.Empty + this.SL);
                if ((this.SL2 > 0)) {
                    ret = (ret + ("Hit" + (this.SL2 + "SL")));
                }
                // Same layout as ToString but with each JB's RepString.
                ret = (ret + (this._JB1.RepString + this._ZJ1.ToString()));
                if ((this._ZJ2 != 0)) {
                    ret += "[";
                    if ((this._JB1 != this._JB2)) {
                        ret += this._JB2.RepString;
                    }
                    ret += this._ZJ2.ToString() + "]";
                }
                return ret;
            }
        }
        
        // 静态转换
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator SL_2JB_2ZJ(string v) {
            // Text that does not match gives mSL 0, so the result is invalid rather than null.
            return new SL_2JB_2ZJ(v);
        }
        
        // 防御属性
        public int JB1 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this._JB1.ToByte();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._JB1 = ((Grand.JB)(value));
            }
        }
        
        public int JB2 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this._JB2.ToByte();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._JB2 = ((Grand.JB)(value));
            }
        }

        // 防御范围 Unsigned
        public float ZJ1 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // The value passes through an int conversion, so the float result is a whole
                // number.
                return ((int)(this._ZJ1));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._ZJ1 = ((Grand.ZJ)(value));
            }
        }
        
        public float ZJ2 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ((int)(this._ZJ2));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this._ZJ2 = ((Grand.ZJ)(value));
            }
        }

        // 是否有效
        public bool isMethod {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Only the low 16 bits count here, so mSL 0x30000 (SL 0, SL2 3) is invalid.
                if (((this._ZJ1 == 0)
                            || (this.SL == 0))) {
                    return false;
                }
                return true;
            }
        }
        
        public bool is2ZJ {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Tests through the ZJ2 property, after its int conversion.
                return (this.ZJ2 != 0);
            }
        }

        public Grand.JB_ZJ this[int i] {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Any i below 1 selects the first pair and anything else the second, so this[0]
                // and this[-1] give the first pair while this[1] and this[7] give the second.
                if ((i < 1)) {
                    return new Grand.JB_ZJ(this._JB1, this._ZJ1);
                }
                else {
                    return new Grand.JB_ZJ(this._JB2, this._ZJ2);
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(SnowFile f) {
            // mSL is written raw as four BitConverter bytes in machine order, then the pairs as
            // JB1, ZJ1, JB2, ZJ2, which differs from the field declaration order.
            f.Write(System.BitConverter.GetBytes(this.mSL));
            this._JB1.Write(f);
            this._ZJ1.Write(f);
            this._JB2.Write(f);
            this._ZJ2.Write(f);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SL_2JB_2ZJ Read(SnowFile f) {
            byte[] bytes = new byte[4];
            f.Read(bytes, 4);
            uint _SL = System.BitConverter.ToUInt32(bytes, 0);
            Grand.JB _JB1 = f.ReadObject<Grand.JB>();
            Grand.ZJ _ZJ1 = f.ReadObject<Grand.ZJ>();
            Grand.JB _JB2 = f.ReadObject<Grand.JB>();
            Grand.ZJ _ZJ2 = f.ReadObject<Grand.ZJ>();
            // The initializer overwrites the constructor's sl of 1 with the stored mSL, so 0 and
            // bits above 23 read back unchanged instead of being raised or capped.
            return new SL_2JB_2ZJ(1, _JB1, _ZJ1, _JB2, _ZJ2) {
                    mSL = _SL};
        }
    }
}
