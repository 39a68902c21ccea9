/*
 * Defines a wall bar entity: a segment between two points with a bar spec (JB_2ZJ_JJ, with spacing
 * JJ), a row count, a start offset, upper and lower texts and a note. Draw lays circles along the
 * segment at spacing JJ. GetJinData repeats the same layout and turns each position into a
 * LIJIN_DATA whose JianTu is filled from the parsed upper or lower text. Grips and Transform move
 * the two endpoints, and WriteFiele and ReadFiele store the fields after a leading layout number.
 * Draw and GetJinData have to keep the same spacing rules, or the drawn points and the listed bar
 * data will not line up.
 */
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace BaseUnit
{
    public class WallGrapPoint : Entity
    {
        private Point2d startPoint, //边缘
            endPoint;     //另一边缘
        private BaseLib.JB_2ZJ_JJ myJBZJ;
        private uint myQB;
        private uint myPai = 1;
        /// <summary>
        /// These defaults only matter with the parameterless constructor, because the other
        /// constructor sets every field.
        /// </summary>
        private string myTJen = "3000";
        private string myBJen = "";
        private string myBeizu = "";

        public WallGrapPoint() { }

        public WallGrapPoint(Point2d sp, Point2d ep, BaseLib.JB_2ZJ_JJ jb, uint pai,uint qb, string tj,string bj, string bz)
        {
            startPoint = sp;
            endPoint = ep;
            myJBZJ = jb;
            myPai = pai;
            myQB = qb;
            myTJen = tj;
            myBeizu = bz;
            myBJen = bj;
        }

        #region 属性
        [Category("墙立筋"), DisplayName("立筋"), Snow.Entity(Matching = true)]
        public string JBZJ
        {
            get { return this.myJBZJ.ToString(); }
            // If Extract finds no value in the text, the current bar spec is kept.
            set
            {
                var data = BaseLib.JB_2ZJ_JJ.Extract(ref value);
                if(data.HasValue)
                    myJBZJ = data.Value;
            }
        }
        [Category("墙立筋"), DisplayName("排数")]
        [Snow.Entity(Matching = true)]
        public uint PAI
        {
            get { return myPai; }
            set { myPai = value; }
        }

        [Category("墙立筋"), DisplayName("起步距")]
        [Snow.Entity(Matching = true)]
        public uint QB
        {
            get { return myQB; }
            set { myQB = value; }
        }

        [Category("墙立筋"), DisplayName("上接")]
        [Snow.Entity(Matching=true)]
        public string TJen
        {
            get { return myTJen; }
            // Keeps a normalised form of the text. The first LIJIN uses isdl true, which takes its
            // matched part out of value, so the second parse only sees the rest. For example,
            // "1500 1200" is stored as "1500 1200". If the first parse is empty, the whole field
            // becomes empty.
            set
            {
                var data = new LIJIN(ref value, true).ToString();
                myTJen = data;
                if (data == "")
                    return;
                data = new LIJIN(ref value, false).ToString();
                if (data != "")
                    myTJen += " " + data;
            }
        }
        [Category("墙立筋"), DisplayName("下插")]
        [Snow.Entity(Matching=true)]
        public string BJen
        {
            get { return myBJen; }
            set 
            {
                // Same normalising as TJen: the first description, then any second one after a
                // space.
                var data = new LIJIN(ref value, true).ToString();
                myBJen = data;
                if (data == "")
                    return;
                data = new LIJIN(ref value, false).ToString();
                if (data != "")
                    myBJen += " "+data;
            }
        }
        [Category("墙立筋"), DisplayName("备注")]
        [Snow.Entity(Matching=true)]
        public string Beizu
        {
            get { return myBeizu; }
            // Trim means a note of only spaces is stored as empty, and GetJinData then leaves it
            // out of BZ.
            set {myBeizu = value.Trim(); }
        }

        [Browsable(false)]
        public Point2d StartPoint
        {
            get { return startPoint; }
            set { startPoint = value; }
        }
        [Browsable(false)]
        public Point2d EndPoint
        {
            get { return endPoint; }
            set { endPoint = value; }
        }
        #endregion

        public override void Draw(Geometry g)
        {
            // If the segment is no longer than the spacing JJ, a single radius-15 circle marks its
            // midpoint.
            Vector2d sj = endPoint - startPoint;
            double len = sj.Length();
            if(len <= myJBZJ.JJ)
            {
                g.DrawCircle((startPoint+sj/2).To3d(), 15);
                return;
            }
            // Points run from QB to length minus QB. Example: length 1000, QB 100, JJ 200 gives
            // circles at 100, 300, 500 and 700, then one at 900, because (900-700)/200 = 1.0 >
            // 0.3.
            len -= myQB;
            sj = sj.Normal();
            double initlen = myQB, old = initlen;
            Point2d dian;
            while(initlen < len)
            {
                dian = startPoint + sj * initlen;
                g.DrawCircle(dian.To3d(), 15);
                old = initlen;
                initlen += myJBZJ.JJ;
            }
            // The far-end point is only added when the gap after the last point is over 0.3 of the
            // spacing. With JJ 250 on the same segment, the points are 100, 350, 600 and 850, and
            // the gap of 50/250 = 0.2 adds nothing.
            if ((len-old)/myJBZJ.JJ > 0.3)
            {
                dian = startPoint + sj * len;
                g.DrawCircle(dian.To3d(), 15);
            }
        }
        #region 编辑
        /// <summary>
        /// Grip ids go in Grip.Data: 1 moves the start, 2 moves the end, and 0 is the midpoint grip
        /// that moves both ends together.
        /// </summary>
        const int pointC = 1, pointE = 2, Yidong = 0;
        public override void GetGripPoints(List<Grip> grips)
        {
            grips.Add(new Grip(this, startPoint.To3d(), pointC));
            grips.Add(new Grip(this, endPoint.To3d(), pointE));
            grips.Add(new Grip(this, (startPoint + (endPoint - startPoint) * 0.5).To3d(), Yidong));
        }

        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            int point = (int)g.Data;
            if (point == Yidong)
            {
                StartPoint += offset;
                EndPoint += offset;
            }
            else if (point == pointC)
                StartPoint += offset;
            else if (point == pointE)
                EndPoint += offset;
        }
        public override void Transform(Matrax3d m)
        {
            StartPoint = StartPoint.Transform(m);
            EndPoint = EndPoint.Transform(m);
        }
        #endregion
        #region 数据
        public override void WriteFiele(SnowFile f)
        {
            // The layout number is written first, before the base data, so ReadFiele can read it
            // first and pick the matching field layout.
            f.WriteInt16(1);
            base.WriteFiele(f);
            f.WritePoint2d(startPoint);
            f.WritePoint2d(endPoint);
            myJBZJ.Write(f);
            // Row count and start offset are stored as Int32 and cast back to uint when read.
            f.WriteInt32((int)myPai);
            f.WriteInt32((int)myQB);
            f.WriteText(myTJen, System.Text.Encoding.UTF8);
            f.WriteText(myBJen, System.Text.Encoding.UTF8);
            f.WriteText(myBeizu, System.Text.Encoding.UTF8);
        }
        public override void ReadFiele(SnowFile f)
        {
            int day = f.ReadInt16();
            base.ReadFiele(f);
            startPoint = f.ReadPoint2d();
            endPoint = f.ReadPoint2d();
            myJBZJ = BaseLib.JB_2ZJ_JJ.Read(f);
            myPai = (uint)f.ReadInt32();
            myQB = (uint)f.ReadInt32();
            // Layout 0 holds two strings read with ReadString. The first is read only to reach the
            // note, and TJen is then cleared; BJen keeps its current value.
            if (day == 0)
            {
                myTJen = f.ReadString();
                myBeizu = f.ReadString();
                myTJen = "";
            }
            else
            {
                myTJen = f.ReadText(System.Text.Encoding.UTF8);
                myBJen = f.ReadText(System.Text.Encoding.UTF8);
                myBeizu = f.ReadText(System.Text.Encoding.UTF8);
            }
        }
        #endregion
        /// <summary>
        /// 获取立筋或插筋，拉筋信息
        /// </summary>
        /// <param name="js">js数据集</param>
        /// <param name="isT">true立筋，false插筋</param>
        public void GetJinData(List<LIJIN_DATA> js,bool isT)
        {
            // isT picks the upper text, otherwise the lower text is used; blank text adds nothing
            // to js.
            string s = isT?myTJen:myBJen;
            if (!string.IsNullOrWhiteSpace(s))
            {
                // isdl true takes the first match out of the local copy s, so lijin2 parses what
                // is left. If nothing is left, lijin2 falls back to lijin.
                LIJIN lijin = new LIJIN(ref s, true);
                if (lijin.Len == 0)
                    return;
                LIJIN lijin2 = new LIJIN(ref s, false);
                if (lijin2.Len == 0)
                    lijin2 = lijin;
                //获取计算数据
                List<Point2d> DianJD = new List<Point2d>();
                // isJEnd marks every third point, counted along the segment and carried on to the
                // far-end point. Five points give false, false, true, false, false.
                List<bool> isJEnd = new List<bool>();
                Vector2d sj = endPoint - startPoint;
                double len = sj.Length();
                if (len <= myJBZJ.JJ)
                {
                    DianJD.Add(startPoint + sj / 2);
                    isJEnd.Add(false);
                }
                else
                {
                    len -= myQB;
                    sj = sj.Normal();
                    double initlen = myQB, old = initlen;
                    Point2d dian;
                    int jN = 0;
                    while (initlen < len)
                    {
                        dian = startPoint + sj * initlen;
                        DianJD.Add(dian);
                        jN++;
                        isJEnd.Add(jN == 3);
                        if (jN == 3)
                            jN = 0;
                        old = initlen;
                        initlen += myJBZJ.JJ;
                    }
                    if ((len - old) / myJBZJ.JJ > 0.3)
                    {
                        dian = startPoint + sj * len;
                        DianJD.Add(dian);
                        jN++;
                        isJEnd.Add(jN == 3);
                    }
                }
                // Bar specs and LIJIN sets both alternate from point to point, and their indices
                // carry over between rows. With 3 points and 2 rows, the first row uses JBZJ1,
                // JBZJ2, JBZJ1 and the second JBZJ2, JBZJ1, JBZJ2.
                Grand.JB_ZJ[] gjb = new Grand.JB_ZJ[2] { myJBZJ.JBZJ1, myJBZJ.JBZJ2 };
                int gjbi = 0;
                LIJIN[] ljs = new LIJIN[2] { lijin, lijin2 };
                int lji = 0;
                // Upper data walks the points forward once per row. Lower data walks each row from
                // the last point back to the first.
                if (isT)
                    for (uint i = 0; i < myPai; ++i)
                    {
                        for (int j = 0; j < DianJD.Count; ++j)
                        {
                            BaseLib.JianTu tu = new BaseLib.JianTu();
                            tu.JB = gjb[gjbi++];
                            tu.BZ = (isT?"立筋@":"插筋@") + myJBZJ.JJ.ToString() + (myBeizu == "" ? "" : (" " + myBeizu));
                            ljs[lji++].Data(tu, isJEnd[j]);
                            // Points where Data set SL to 0 are left out of js.
                            if (tu.SL > 0)
                            {
                                js.Add(new LIJIN_DATA(DianJD[j], tu));
                            }
                            if (gjbi == 2)
                                gjbi = 0;
                            if (lji == 2)
                                lji = 0;
                        }
                    }
                else
                    for (uint i = myPai; i > 0; --i)
                    {
                        for (int j = DianJD.Count - 1; j >= 0; --j)
                        {
                            BaseLib.JianTu tu = new BaseLib.JianTu();
                            tu.JB = gjb[gjbi++];
                            tu.BZ = (isT?"立筋@":"插筋@") + myJBZJ.JJ.ToString() + (myBeizu == "" ? "" : (" " + myBeizu));
                            ljs[lji++].Data(tu, isJEnd[j]);
                            if (tu.SL > 0)
                            {
                                js.Add(new LIJIN_DATA(DianJD[j], tu));
                            }
                            if (gjbi == 2)
                                gjbi = 0;
                            if (lji == 2)
                                lji = 0;
                        }
                    }
            }
        }

        /// <summary>
        /// Holds one parsed bar description: a main set (Len, BWG, TWG, BTao, TTao, isS) and an
        /// optional second set ending in 2 that is taken from a bracketed part.
        /// </summary>
        internal struct LIJIN
        {
            public uint Len, BWG, TWG,//数据一
                 Len2, BWG2, TWG2,           //数据二
                 BTao, TTao,
                 BTao2, TTao2;
            public bool isS, isS2;
            public LIJIN(ref string m, bool isdl)
            {
                Len = BWG = TWG = Len2 = BWG2 = TWG2 = BTao = TTao =BTao2= TTao2 = 0;
                isS = isS2 = false;
                // The three forms are: rs2 "A+B+C" with an optional S; badd "A+B" with an optional
                // t, s or f suffix; and badd2, a number B with an optional t or s prefix and an
                // optional t, s or f suffix. Group B is always Len.
                string r, r3,
                    rs2 = "(?<A>\\d+)[+](?<B>\\d+)[+](?<C>\\d+)(?<D>[sS])?",
                    badd = "(?<A>\\d+)[+](?<B>\\d+)(?<F>[stfSTF])?",
                    badd2 = "(?<E>[stST])?(?<B>\\d+)(?<F>[stfSTF])?";
                System.Text.RegularExpressions.Match M;
                string rs = rs2 + "|" + badd + "|"+badd2;
                // A description may be followed by a second one in ASCII or full-width
                // parentheses. For example, "1500(1200)" matches as a whole.
                r = "(" + rs + ")([(（](" + rs + ")[)）])?";
                if (System.Text.RegularExpressions.Regex.IsMatch(m, r))
                {
                    M = System.Text.RegularExpressions.Regex.Match(m, r);
                    r = M.Value;
                    var M2 = System.Text.RegularExpressions.Regex.Match(r, rs);
                    BWG = (uint)Grand.Text.Val(M2.Groups["A"].Value);
                    Len = (uint)Grand.Text.Val(M2.Groups["B"].Value);
                    TWG = (uint)Grand.Text.Val(M2.Groups["C"].Value);
                    isS = M2.Groups["D"].Value != "";
                    // Letter codes are s → 2, f → 3, and any other letter → 1 (t), matching the
                    // reverse mapping in CTao.
                    if (M2.Groups["E"].Value != "")
                        BTao = (uint)(M2.Groups["E"].Value.ToLower() == "s"?2:
                            (M2.Groups["E"].Value.ToLower() == "f"?3:1));
                    if (M2.Groups["F"].Value != "")
                        TTao = (uint)(M2.Groups["F"].Value.ToLower() == "s" ?  2:
                            (M2.Groups["F"].Value.ToLower() == "f"?3:1));
                    // Putting a space in place of the first rs match inside the whole match leaves
                    // only the bracketed part. For "1500(1200)" this leaves " (1200)", which gives
                    // Len2 = 1200.
                    r3 = new System.Text.RegularExpressions.Regex(rs).Replace(r, " ", 1);
                    if (System.Text.RegularExpressions.Regex.IsMatch(r3, rs))
                    {
                        var M3 = System.Text.RegularExpressions.Regex.Match(r3, rs);
                        BWG2 = (uint)Grand.Text.Val(M3.Groups["A"].Value);
                        Len2 = (uint)Grand.Text.Val(M3.Groups["B"].Value);
                        TWG2 = (uint)Grand.Text.Val(M3.Groups["C"].Value);
                        isS2 = M3.Groups["D"].Value != "";
                        if (M3.Groups["E"].Value != "")
                            BTao2 = (uint)(M3.Groups["E"].Value.ToLower() == "s" ? 2 :
                                (M3.Groups["E"].Value.ToLower() == "f" ? 3 : 1));
                        if (M3.Groups["F"].Value != "")
                            TTao2 = (uint)(M3.Groups["F"].Value.ToLower() == "s" ? 2 :
                                (M3.Groups["F"].Value.ToLower() == "f" ? 3 : 1));
                    } 
                    // Only the first exact occurrence of the matched text in m is replaced, with a
                    // space.
                    if (isdl)
                        m = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(r)).Replace(m, " ", 1);
                }
            }
            /// <summary>
            /// Returns the letter for code 1, 2 or 3, and an empty string for 0 or any other value.
            /// </summary>
            string CTao(uint v)
            {
                if (v == 1)
                    return "t";
                if (v == 2)
                    return "s";
                if (v == 3)
                    return "f";
                return "";
            }
            /// <summary>
            /// Builds the text back from the values; a zero length gives an empty string. Example:
            /// le 2000, bg 300, tg 0, tt 2 gives "300+2000s".
            /// </summary>
            string getString(uint le, uint bg, uint tg, uint bt, uint tt, bool s)
            {
                if (le == 0)
                    return "";
                string r = le.ToString();
                if (bg > 0)
                    r = bg + "+" + r;
                if (tg > 0)
                    r += "+" + tg;
                // Letter codes are written only when bg or tg is missing. If one of them is set
                // and both codes are present, the top code is dropped. When bg and tg are both
                // set, only the S flag can be added.
                if (bg == 0 || tg == 0)
                {
                    if (bt != 0 && tt != 0)
                        if (bg != 0 || tg != 0)
                            tt = 0;
                    if (bt != 0)
                        r = CTao(bt)+r;
                    if (tt != 0)
                        r += CTao(tt);
                }
                else if (s)
                    r += "S";
                return r;
            }
            public override string ToString()
            {
                // The second set is added in parentheses only when the first set gives text.
                string r = getString(Len, BWG, TWG, BTao, TTao, isS);
                if (r == "")
                    return "";
                string r2 = getString(Len2, BWG2, TWG2, BTao2, TTao2, isS2);
                if (r2 != "")
                    r += "(" + r2 + ")";
                return r;
            }
            #region 拉筋计算
            /// <summary>
            /// Indexed by letter code minus 1, so codes 1 to 3 map to the three entries.
            /// </summary>
            static string[] JETOU = new string[] { "套", "丝", "反套" };
            /// <summary>
            /// Fills tu.LEN, LWG and RWG from one set. Both bg and tg give LWG {"2", bg} and RWG
            /// {"1" if s, else "2", tg}. Neither gives letter-code entries. Only bg gives LWG {"1",
            /// bg}. Only tg, or a zero length, sets SL to 0. SL is not touched in the other cases.
            /// </summary>
            void thisData(BaseLib.JianTu tu, uint le, uint bg, uint tg, uint bt, uint tt, bool s)
            {
                if (le == 0)
                {
                    tu.SL = 0;
                    return;
                }
                if (bg > 0 && tg > 0)
                {
                    tu.LEN = new string[] { le.ToString() };
                    tu.LWG = new string[] { "2", bg.ToString() };
                    tu.RWG = new string[] { s?"1":"2", tg.ToString() };
                }
                else if (bg == 0 && tg == 0)
                {
                    tu.LEN = new string[] { le.ToString() };
                    if (bt != 0)
                        tu.LWG = new string[] { JETOU[bt - 1] };
                    if (tt != 0)
                    {
                        tu.RWG = new string[] { JETOU[tt - 1] };
                    }
                }
                else if (bg > 0)
                {
                    tu.LEN = new string[] { le.ToString() };
                    tu.LWG = new string[] { "1",bg.ToString() };
                    if (tt != 0)
                        tu.RWG = new string[] { JETOU[tt - 1] };
                }
                else
                    tu.SL = 0;

            }
            public void Data(BaseLib.JianTu tu, bool isOne)
            {
                // isOne, the third-point flag from GetJinData, and a missing second set both
                // select the main set.
                if (isOne || Len2 == 0)
                    thisData(tu, Len, BWG, TWG, BTao, TTao, isS);
                else
                    thisData(tu, Len2, BWG2, TWG2, BTao2, TTao2, isS2);
            }
            #endregion
        }
        /// <summary>
        /// Pairs a bar position with the JianTu that GetJinData filled for it.
        /// </summary>
        public class LIJIN_DATA
        {
            //立筋的点
            public Grand.Point2d PT;
            //拉筋的数据
            public BaseLib.JianTu JTU;
            public LIJIN_DATA(Grand.Point2d pt, BaseLib.JianTu d)
            {
                PT = pt;
                JTU = d;
            }
        }
    }
}
