/*
 * Keeps one result row per wall component, merges rows that describe the same component, and turns
 * the merged list into output table rows. Pick decides whether two rows are the same, using fields
 * chosen by the component kind in Name. HeBing folds matching rows by adding their counts.
 * HeBingBook folds only matching rows that also have equal counts, raising the layer count XS
 * instead. OutRow calls HeBingBook, sorts with RowXu and builds string rows, appending summary
 * strings to the caller's text list. Both merge methods change the given list and the objects in
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Cherry;
namespace WallColumn
{
    /// <summary>
    /// 构件计算结果每行数据
    /// </summary>
    public class OutBookData
    {
        /// <summary>
        /// 构件编号
        /// </summary>
        public string Name = "";
        /// <summary>
        /// 构件名称
        /// </summary>
        public string ZJ = "";
        /// <summary>
        /// 构件数量
        /// </summary>
        public int SL = 1;
        /// <summary>
        /// 层数
        /// </summary>
        public int XS = 1;
        /// <summary>
        /// 构件长度
        /// </summary>
        public int L;
        /// <summary>
        /// 构件宽度
        /// </summary>
        public int BWG;
        /// <summary>
        /// 构件高度
        /// </summary>
        public int TWG;
        /// <summary>
        /// 接头
        /// </summary>
        public string J1 = "";
        /// <summary>
        /// 接头
        /// </summary>
        public string J2 = "";
        /// <summary>
        /// 标注
        /// </summary>
        public string BZ = "";
        /// <summary>
        /// 挡墙宽度
        /// </summary>
        public int W;
        /// <summary>
        /// 挡墙高度
        /// </summary>
        public int H;
        /// <summary>
        /// 两链种类
        /// </summary>
        public string[] LS;
        /// <summary>
        /// 两链段数
        /// </summary>
        public int[] PS;
        /// <summary>
        /// 两链种类
        /// </summary>
        public string LSs = "";
        /// <summary>
        /// 两链段数
        /// </summary>
        public string PSs = "";
        /// <summary>
        /// 挡土墙截面底部收缩
        /// </summary>
        public string[] WG;
        public bool isNG;
        public string GL
        {
            get
            {
                // Width and height joined by "X", e.g. W=240, H=500 gives "240X500".
                return W.ToString() + "X" + H.ToString();
            }
        }
        /// <summary>
        /// 判断 构件数据 是否一样的
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool Pick(OutBookData Data)
        {
            // Name, ZJ and BZ must match for every kind; a kind not named below matches on these
            // three alone.
            if (Data.Name != Name) return false;
            if (Data.ZJ != ZJ) return false;
            if (Data.BZ != BZ) return false;
            if (Name == "墙柱")
            {
                if (Data.L != L) return false;
                if (Data.J1 != J1) return false;
                if (Data.J2 != J2) return false;
                // `==` and `!=` share precedence and bind left to right, so this compares whether
                // each TWG is zero. Zero and non-zero values never match, and the absolute values
                // must then be equal.
                if (Data.TWG == 0 != (TWG == 0)) return false;
                if (Data.BWG == 0 != (BWG == 0)) return false;
                if (Math.Abs(Data.TWG) != Math.Abs(TWG)) return false;
                if (Math.Abs(Data.BWG) != Math.Abs(BWG)) return false;

                // When all four values are non-zero, only whether BWG and TWG have opposite signs
                // must agree. So (-200, 300) does not match (200, 300), but (-200, -300) matches
                // (200, 300).
                if (Data.BWG != 0 && Data.TWG != 0 && BWG != 0 && TWG != 0)
                {
                    bool a = Data.BWG < 0 && Data.TWG > 0 || Data.BWG > 0 && Data.TWG < 0;
                    bool b = BWG < 0 && TWG > 0 || BWG > 0 && TWG < 0;
                    if (a != b) return false;
                }
            }
            else if (Name == "两链面墙")
            {
                // The joined strings LSs and PSs are compared, not the LS and PS arrays.
                if (Data.LSs != LSs) return false;
                if (Data.PSs != PSs) return false;
            }
            else if (Name == "砼挡土墙")
            {
                if (Data.L != L) return false;
            }
            else if (Name == "砖挡土墙")
            {
                if (Data.GL != GL) return false;
            }
            else if (Name == "星级墙身")
            {
                if (Data.L != L || Data.H != H) return false;
            }
            else if (Name == "星级墙柱")
            {
                if (Data.L != L || Data.H != H || Data.W != W) return false;
            }
            return true;
        }
        /// <summary>
        /// 合并 构件数据
        /// </summary>
        /// <param name="DataS"></param>
        public static void HeBing(List<OutBookData> DataS)
        {
             // Each surviving row i takes in every later matching row j by adding j's SL and
             // blanking j's Name. Three matching rows with SL 2, 3 and 1 leave one row with SL 6.
             // Blanked rows are skipped as i, so each row is counted once.
             for (int i = 0; i < DataS.Count - 1; i++)
             {
                 if (DataS[i].Name == "") continue;
                 for (int j = i + 1; j < DataS.Count; j++)
                 {
                     if(!DataS[j].Pick(DataS[i]))continue;
                     DataS[i].SL += DataS[j].SL;
                     DataS[j].Name = "";
                 }
             }
            // Rows whose Name was already empty on entry are dropped here too.
            DataS.RemoveAll(f => f.Name == "");
        }
        /// <summary>
        /// 合并 构件数据 计算共性构件
        /// </summary>
        /// <param name="DataS"></param>
        public static void HeBingBook(List<OutBookData> DataS)
        {
            for (int i = 0; i < DataS.Count - 1; i++)
            {
                if (DataS[i].Name == "") continue;
                for (int j = i + 1; j < DataS.Count; j++)
                {
                    // Matching rows with a different SL stay separate. Two matching rows with SL 4
                    // become one row with SL 4 and XS 2, which OutRow prints as "4/2".
                    if (!DataS[j].Pick(DataS[i])|| DataS[j].SL !=  DataS[i].SL) continue;
                    DataS[i].XS++;
                    DataS[j].Name = "";
                }
            }
            DataS.RemoveAll(f => f.Name == "");
        }
        /// <summary>
        /// 按照墙柱的钢 砼 码墙 小墙垛 压顶排序
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <returns></returns>
        public static int RowXu(OutBookData A, OutBookData B)
        {
            // Comparator for OutRow's sort. 墙柱 rows come before every other kind and are ordered
            // by L. 码墙 rows sort after 墙柱 and before the 小墙垛 and 压顶 kinds, ordered by W then H.
            // The remaining branches return fixed -1, 0 or 1 by kind.
            if (A.Name == "墙柱")
            {
                if (B.Name == "墙柱")
                {
                    if (A.L < B.L) return -1;
                    else return 1;
                }
                else return -1;
            }
            else if (A.Name == "码墙")
            {
                if (B.Name == "墙柱") return 1;
                else if (B.Name == "小墙垛" || B.Name == "小墙垛2" || B.Name == "压顶" || B.Name == "压顶2") return -1;
                else if (B.Name == "码墙")
                {
                    if (A.W < B.W) return -1;
                    if (A.W > B.W) return 1;
                    // The height comparison applies only when the widths are equal, giving a
                    // width-then-height order.
                    if (A.H < B.H) return -1;
                    return 1;
                }
            }
            else if (A.Name == "小墙垛")
            {
                if (B.Name == "码墙" || B.Name == "小墙垛2" || B.Name == "压顶" || B.Name == "压顶2") return 1;
                else if (B.Name == "墙柱") return -1;
                else if (B.Name == "小墙垛") return 0;
            }
            else if (A.Name == "压顶")
            {
                if (B.Name == "墙柱") return -1;
                else if (B.Name == "码墙" || B.Name == "小墙垛") return 0;
                else return 1;
            }
            else if (A.Name == "小墙垛2")
            {
                if (B.Name == "墙柱") return -1;
                else if (B.Name == "码墙" || B.Name == "小墙垛" || B.Name == "压顶" || B.Name == "压顶2") return 0;
                else return 1;
            }
            else if (A.Name == "压顶2")
            {
                if (B.Name == "压顶")
                    if (A.L < B.L) return -1;
                    else return 1;
                else return 1;
            }
            // Pairs not covered above, including any unlisted Name, compare as 0.
            return 0;
        }
        /// <summary>
        /// 输出数据
        /// </summary>
        /// <param name="DataS"></param>
        /// <param name="TxtS"></param>
        /// <param name="N">行前缀</param>
        /// <param name="XS">倍数输出</param>
        /// <returns></returns>
        public static ArrayList OutRow(List<OutBookData> DataS, List<String> TxtS, String N, String VOL, int XS = 1)
        {
            // An empty list gives null, not an empty ArrayList.
            if (DataS.Count == 0) return null;
            ArrayList TBS = new ArrayList();
            // Merges and reorders the caller's list in place, so DataS holds the merged rows
            // afterwards.
            HeBingBook(DataS);
            ZAN.OrderBy(DataS, (OutBookData A, OutBookData B) => RowXu(A, B));
            string QZBZ = "";
            for (int i = 0; i < DataS.Count; i++)
            {
                String IDNAME = DataS[i].Name;
                // Columns: 0 prefix N, 1 label, 2 dimensions, 3 ZJ, 4 count, 5 remark, 6 left
                // empty, plus 7 volume when VOL is given.
                String[] Row = new String[] { "", "", "", "", "", "", "" };
                //强制设置VOL
                if (VOL != "")
                {
                    Row = new String[] { "", "", "", "", "", "", "", "" };
                    Row[7] = "体积:" + VOL;
                    // VOL and N are cleared after use, so only the first row carries the volume
                    // and the prefix.
                    VOL = "";

                }
                if (N != "")
                {
                    Row[0] = N;
                    N = "";
                }
                Row[3] = DataS[i].ZJ;
                // The multiplier is stored into the row. With XS=3, a row with SL 4 and XS 2
                // becomes XS 6 and prints "4/6".
                if (XS > 1) DataS[i].XS *= XS;
                Row[4] = DataS[i].SL.ToString() + (DataS[i].XS > 1 ? "/" + DataS[i].XS.ToString() : "");
                Row[5] = DataS[i].BZ;
                switch (IDNAME)
                {
                    default:
                        break;
                    case "墙柱":
                        if (DataS[i].TWG == 0 && DataS[i].BWG == 0)
                        {
                            Row[1] = "墙柱";
                            Row[2] = DataS[i].L.ToString();

                        }
                        else if (DataS[i].TWG != 0 && DataS[i].BWG != 0)
                        {
                            // BWG and TWG with opposite signs give 挡土墙(榀); equal signs give
                            // 挡土墙(排).
                            if (DataS[i].TWG > 0 && DataS[i].BWG < 0 || DataS[i].TWG < 0 && DataS[i].BWG > 0)
                                Row[1] = "挡土墙(榀)";
                            else
                                Row[1] = "挡土墙(排)";
                            // E.g. BWG=-200, L=3000, TWG=300 gives "200-3000-300", before the
                            // joints are appended below.
                            Row[2] = Math.Abs(DataS[i].BWG) + "-" + DataS[i].L + "-" + Math.Abs(DataS[i].TWG);
                        }
                        else if (DataS[i].BWG != 0)
                        {
                            Row[1] = "个边墙";
                            Row[2] = Math.Abs(DataS[i].BWG) + "墙中-" + DataS[i].L;
                        }
                        else if (DataS[i].TWG != 0)
                        {
                            Row[1] = "钢筋码墙";
                            if (WallData.Engineering.Setting.Xuxian) Row[1] = "虚线钢筋码墙";
                            // Rewrites J1 on the data row itself, so the change persists after
                            // OutRow.
                            if (WallData.Engineering.Setting.isFan && DataS[i].J1 != "")
                            {
                                DataS[i].J1 = DataS[i].J1.Replace("外径", "内径");
                            }
                            Row[2] = DataS[i].L + "X" + Math.Abs(DataS[i].TWG);
                        }
                        // All four 墙柱 branches end with "-J1-J2", even when J1 or J2 is empty.
                        Row[2] = Row[2] + "-" + DataS[i].J1 + "-" + DataS[i].J2;
                        break;
                    case "码墙":
                        Row[1] = "砼码墙";
                        Row[2] = DataS[i].GL;
                        // The summary line is ZAN.CR of ZJ, the kind and the dimensions, then an
                        // optional remark fraction, then "-SL".
                        string NewZJ = ZAN.CR(DataS[i].ZJ) + "-砼码墙-" + Row[2].Replace("C20", "砼");
                        string B = GetBZJJ(Row[5]);
                        // Reads TxtS[0], so these kinds need TxtS to hold at least one entry. The
                        // fraction is added only when it is non-empty and differs from the
                        // fraction in TxtS[0]; e.g. remark "2/3" against "1/3" appends "-2/3".
                        string C = GetBZJJ(TxtS[0]);
                        if (B != "" & B != C) NewZJ += "-" + B;
                        TxtS.Add(NewZJ + "-" + DataS[i].SL);
                        break;
                    case "小墙垛":
                        Row[1] = "钢筋墙垛";
                        float FGD = 0;
                        // The number after ZJ's first character is converted with ZAN.CDbl. When
                        // lgZJ is above 4 and this number exceeds lgZJ, the label becomes 钢筋墙垛梁段.
                        if (DataS[i].ZJ.Length > 1) FGD = (float)ZAN.CDbl(DataS[i].ZJ.Substring(1));
                        int CH = WallData.Engineering.Setting.lgZJ;
                        if (CH > 4 && FGD > CH)
                            Row[1] = "钢筋墙垛梁段";

                        Row[2] = DataS[i].L.ToString();
                        string NewZJ2 = ZAN.CR(DataS[i].ZJ) + "-墙垛-" + Row[2];
                        string B2 = GetBZJJ(Row[5]);
                        string C2 = GetBZJJ(TxtS[0]);
                        if (B2 != "" & B2 != C2) NewZJ2 += "-" + B2;
                        TxtS.Add(NewZJ2 + "-" + DataS[i].SL);
                        break;
                    case "压顶":
                        Row[1] = "砼压顶";
                        Row[2] = DataS[i].L.ToString() + "X" + DataS[i].H.ToString();

                        string NewZJ3 = ZAN.CR(DataS[i].ZJ) + "-砼压顶-" + DataS[i].L.ToString();
                        string B3 = GetBZJJ(Row[5]);
                        string C3 = GetBZJJ(TxtS[0]);
                        if (B3 != "" & B3 != C3) NewZJ3 += "-" + B3;
                        TxtS.Add(NewZJ3 + "-" + DataS[i].SL);
                        break;
                    case "小墙垛2":
                        Row[1] = "码墙墙垛";
                        // E.g. L=1200, BWG=240, W=370 gives "1200-240X370".
                        Row[2] = DataS[i].L + "-" + DataS[i].BWG + "X" + DataS[i].W;

                        string NewZJ4 = ZAN.CR(DataS[i].ZJ) + "-墙垛-" + DataS[i].L;
                        string B4 = GetBZJJ(Row[5]);
                        string C4 = GetBZJJ(TxtS[0]);
                        if (B4 != "" & B4 != C4) NewZJ4 += "-" + B4;
                        TxtS.Add(NewZJ4 + "-" + DataS[i].SL);
                        break;
                    // 压顶2 rows get only the shared columns and add no summary line.
                    case "压顶2":
                        break;
                }
                //与前行共用备注
                if (QZBZ != "" && Row[5] != "" && Row[5] == QZBZ) Row[5] = "";
                else QZBZ = Row[5];
                if (IDNAME == "墙柱")
                {
                    ArrayList C = new ArrayList();
                    // Plain 墙柱 rows (no TWG or BWG) are labelled 钢筋墙柱 here; the others keep the
                    // label chosen above. All are wrapped with their PS, LS and WG arrays.
                    if (DataS[i].TWG == 0 && DataS[i].BWG == 0) Row[1] = "钢筋墙柱";
                    C.Add(Row);
                    // The wrapper order is Row, PS, LS, WG; readers of the result distinguish
                    // these from plain rows by type.
                    C.Add(DataS[i].PS);
                    C.Add(DataS[i].LS);
                    C.Add(DataS[i].WG);
                    TBS.Add(C);
                }
                else
                {
                    TBS.Add(Row);
                }
            }
            return TBS;
        }
        /// <summary>
        /// 获取备注文字描述部分
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static string GetBZJJ(string s)
        {
            // A null remark yields "".
            if (s == null) return "";
            string pattern = @"\d+/\d+";
            // Returns the first "digits/digits" run, e.g. "按12/5施工" gives "12/5", or "" when there
            // is none.
            if (Regex.IsMatch(s, pattern))
            {
                Match match1 = Regex.Match(s, pattern);
                return match1.Value;
            }
            return "";
        }
        
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data"></param>
        public static void WriteArrayList(ArrayList data)
        {
        }
    }
}
