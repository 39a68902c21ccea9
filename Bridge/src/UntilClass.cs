/*
 * Extension helpers for the Bridge code: tagged binary reading and writing on FStream, small array
 * edits done by reallocating, tolerance tests on points and bounds, rounding, parsing of numbers
 * and input text, and a position test along a point list. The serializers are paired: every writer
 * puts an Int32 count or a UInt16 tag before its payload, and the matching reader relies on it to
 * know how much to consume, so a writer and its reader must change together. Text goes through
 * VerClass.TxtEncoding in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;
using System.Runtime.CompilerServices;

namespace Bridge
{
    static class UntilClass
    {
        /// <summary>
        /// The primitive tags equal the System.TypeCode values of their types (Boolean 3 through
        /// String 18), so WriteObjectC can use Type.GetTypeCode as the tag directly; the custom
        /// tags from 20 up lie above every TypeCode value.
        /// </summary>
        const ushort WRITE_BOOLEAN = 3;
        const ushort WRITE_BYTE = 6;
        const ushort WRITE_INT16 = 7;
        const ushort WRITE_UINT16 = 8;
        const ushort WRITE_INT32 = 9;
        const ushort WRITE_UINT32 = 10;
        const ushort WRITE_INT64 = 11;
        const ushort WRITE_DOUBLE = 14;
        const ushort WRITE_STRING = 18;
        const ushort WRITE_OBJECTARRAY = 20;
        const ushort WRITE_TEXTARRAY = 21;
        const ushort WRITE_INT32ARRAY = 22;
        const ushort WRITE_POINT2D = 23;
        const ushort WRITE_POINT2DARRAY = 24;
        const ushort WRITE_MULTDATA = 25;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteObjectArray(this FStream f, IList<IFileObject> Data)
        {
            // A null list is written as count 0, so it reads back as an empty list, not null.
            int num = Data == null ? 0 : Data.Count;
            f.WriteInt32(num);
            for (int i = 0; i < num; i++)
            {
                Data[i].Write(f);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IList<T> ReadObjectArray<T>(this FStream f) where T : IFileObject, new()
        {
            List<T> data = new List<T>();
            int num = f.ReadInt32();
            // A zero or negative count yields an empty list.
            while (num > 0)
            {
                data.Add(f.ReadObject<T>());
                num--;
            }
            return data;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteObjectC(this FStream fs, object Data)
        {
            TypeCode v = Type.GetTypeCode(Data.GetType());
            ushort id = (ushort)v;
            // TypeCode.Object (1) covers every non-primitive type, so those are matched against
            // the supported custom types in this order; a value matching none keeps tag 1.
            if (id == 1)
            {
                //自定义类型
                if (Data is IList<IFileObject>)
                    id = WRITE_OBJECTARRAY;
                else if (Data is IList<string>)
                    id = WRITE_TEXTARRAY;
                else if (Data is IList<int>)
                    id = WRITE_INT32ARRAY;
                else if (Data is Point2d)
                    id = WRITE_POINT2D;
                else if (Data is IList<Point2d>)
                    id = WRITE_POINT2DARRAY;
                else if (Data is MultData)
                    id = WRITE_MULTDATA;
            }
            fs.WriteUInt16(id);
            // For a tag with no case below only the tag is written, and ReadObjectC returns null
            // for such a tag.
            switch (id)
            {
                case WRITE_BOOLEAN: fs.WriteBool((bool)Data); break;
                case WRITE_BYTE: fs.WriteByte((byte)Data); break;
                case WRITE_INT16: fs.WriteInt16((short)Data); break;
                case WRITE_UINT16: fs.WriteUInt16((ushort)Data); break;
                case WRITE_INT32: fs.WriteInt32((int)Data); break;
                case WRITE_UINT32: fs.WriteUInt32((uint)Data); break;
                case WRITE_INT64: fs.WriteInt64((long)Data); break;
                case WRITE_DOUBLE: fs.WriteDouble((double)Data); break;
                case WRITE_STRING: fs.WriteText((string)Data, VerClass.TxtEncoding); break;
                case WRITE_TEXTARRAY: fs.WriteTextArray((IList<String>)Data); break;
                case WRITE_INT32ARRAY: fs.WriteInt32Array((IList<int>)Data); break;
                case WRITE_POINT2D: fs.WritePoint2d((Point2d)Data); break;
                case WRITE_POINT2DARRAY: fs.WritePoint2dArray((IList<Point2d>)Data); break;
                case WRITE_MULTDATA: fs.WriteObject((MultData)Data); break;
                default: break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadObjectC(this FStream fs)
        {
            // Reads the tag written by WriteObjectC and returns the boxed payload; an unknown tag
            // reads nothing more and gives null.
            ushort id = fs.ReadUInt16();
            switch (id)
            {
                case WRITE_BOOLEAN: return fs.ReadBool();
                case WRITE_BYTE: return fs.ReadByte();
                case WRITE_INT16: return fs.ReadInt16();
                case WRITE_UINT16: return fs.ReadUInt16();
                case WRITE_INT32: return fs.ReadInt32();
                case WRITE_UINT32: return fs.ReadUInt32();
                case WRITE_INT64: return fs.ReadInt64();
                case WRITE_DOUBLE: return fs.ReadDouble();
                case WRITE_STRING: return fs.ReadText(VerClass.TxtEncoding);
                case WRITE_TEXTARRAY: return fs.ReadTextArray();
                case WRITE_INT32ARRAY: return fs.ReadInt32Array();
                case WRITE_POINT2D: return fs.ReadPoint2d();
                case WRITE_POINT2DARRAY: return fs.ReadPoint2dArray();
                case WRITE_MULTDATA: return fs.ReadObject<MultData>();
                default: break;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteTextArray(this FStream f, IList<String> Data)
        {
            // Same count-prefixed layout as WriteObjectArray, with each item written as text.
            int num = Data == null ? 0 : Data.Count;
            f.WriteInt32(num);
            for (int i = 0; i < num; i++)
            {
                f.WriteText(Data[i], VerClass.TxtEncoding);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IList<String> ReadTextArray(this FStream f)
        {
            List<String> data = new List<String>();
            int num = f.ReadInt32();
            while (num > 0)
            {
                data.Add(f.ReadText(VerClass.TxtEncoding));
                num--;
            }
            return data;
        }
        /// <summary>
        /// 取得数值区间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int SanTai(this double value, int wc = 1)
        {
            // The dead band is inclusive: with wc = 1, 0.8 and -1 give 0, 1.5 gives 1 and -3 gives
            // -1.
            if (Math.Abs(value) <= wc)
                return 0;
            return value > 0 ? 1 : -1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ArrayRemove<T>(ref T[] data,int p)
        {
            // An empty array becomes a fresh empty array, and an index outside 0..Length-1 leaves
            // data unchanged.
            if (data.Length == 0)
            {
                data = new T[0]; return;
            }            
            if (p < 0 || p >= data.Length) return;
            // Items before p keep their index and items after it shift down one: [a,b,c] with p =
            // 1 becomes [a,c].
            T[] newdata = new T[data.Length - 1];
            for (int i = 0; i < p; i++)
                newdata[i] = data[i];
            for (int i = p + 1; i < data.Length; i++)
                newdata[i - 1] = data[i];
            data = newdata;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ArrayAdd<T>(ref T[] data, T value)
        {
            // A null array becomes a one-element array; otherwise Array.Resize allocates a longer
            // copy, so other references to the old array do not see the new item.
            if (data == null) {
                data = new T[] { value };
                return;
            }
            Array.Resize(ref data, data.Length + 1);
            data[data.Length - 1] = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ArrayInsert<T>(ref T[] data, int p, T value)
        {
            if (data == null)
            {
                data = new T[] { value }; return;
            }
            // Any p at or past the end appends, and any p below 1, negatives included, prepends,
            // so every call grows the array by exactly one.
            if (p >= data.Length)
            {
                ArrayAdd<T>(ref data, value); return;
            }
            int i = 0;
            T[] d2 = new T[data.Length + 1];
            if (p < 1)
            {
                d2[0] = value;
                for (; i < data.Length; i++)
                    d2[i + 1] = data[i];
                data = d2;
            }
            else
            {
                // For [a,b,c] with p = 1: d2[0] = a, d2[1] = value, then b and c move to 2 and 3,
                // giving [a,value,b,c].
                for (i = 0; i < p; i++)
                    d2[i] = data[i];
                d2[p] = value;
                while (p<data.Length)
                {
                    d2[p + 1] = data[p]; p++;
                }
                data = d2;
            }
        }

        /// <summary>
        /// 提取非整数以外的字符
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<int> Ints(this string text)
        {
            // Matches optionally signed runs of digits, so "a-12b3" gives [-12, 3] and "x+7" gives
            // [7]; no match returns null, not an empty list, and int.Parse throws on a run outside
            // the Int32 range.
            System.Text.RegularExpressions.MatchCollection Matchs = System.Text.RegularExpressions.Regex.Matches(text, @"[+\-]?\d+");
            if (Matchs.Count == 0) return null;
            List<int> list = new List<int>();
            foreach (System.Text.RegularExpressions.Match item in Matchs)
            {
                list.Add(int.Parse(item.Value));
            }
            return list;
        }
        /// <summary>
        /// 包含判断
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TContains(this Bound2d b1, Point2d Pt, double wc = 5)
        {
            // The box is widened by wc on every side before testing and edges count as inside;
            // this needs X1 <= X2 and Y1 <= Y2.
            if (Pt.X < b1.X1 - wc) return false;
            if (Pt.Y < b1.Y1 - wc) return false;
            if (Pt.X > b1.X2 + wc) return false;
            if (Pt.Y > b1.Y2 + wc) return false;
            return true;
        }
        /// <summary>
        /// 是否相交判断
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TContains(this Bound2d b1,Bound2d b2, double wc = 5)
        {
            //X判断
            double d1 = Math.Max(b1.X1, b2.X1);
            // On each axis the overlap runs from the larger low edge to the smaller high edge, and
            // a gap up to wc still counts; for X ranges 0..10 and 14..20, d1 = 14 and d2 = 10, and
            // 14 > 15 is false, so the X test passes.
            double d2=Math.Min(b1.X2,b2.X2);
            if (d1 > d2 + wc) return false;
            //Y判断
            d1 = Math.Max(b1.Y1, b2.Y1); d2 = Math.Min(b1.Y2, b2.Y2);
            if (d1 > d2 + wc) return false;
            return true;
        }
        /// <summary>
        /// 边界放大
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Bound2d FangDa(this Bound2d b1, double data = 5)
        {
            // Each side moves outward by data, so width and height each grow by 2 * data.
            b1.X1 -= data; b1.X2 += data; b1.Y1 -= data; b1.Y2 += data;
            return b1;
        }
        /// <summary>
        /// 取得文字宽度，考虑到有的编辑器对宽度杯Scal影响，采用公式推倒得出结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetWidth(this string TXT,int fjLen=0,int fontH=100)
        {
            // The 0.7 factor is the same width factor the grips pass to DrawString; fjLen is added
            // as a flat extra.
            return Geometry.GetStringWidth(TXT, fontH, 0.7) + fjLen;
        }
        /// <summary>
        /// 取整：夹点拖出的长度取到最近的整数
        /// </summary>
        internal static int YS(double num)
        {
            // Math.Round rounds midpoints to even, so 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round(num);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int RoundTo1(this double num)
        {
            return Grand.Overt.Round(num, 1);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int RoundTo5(this double num)
        {
            return Grand.Overt.Round(num, 5);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool PtSame(this Point2d p1, Point2d p2,double wc=0)
        {
            // Each axis is compared separately within wc inclusive, so this is a square tolerance
            // rather than a distance; the default wc = 0 needs exact equality.
            if (Math.Abs(p1.X-p2.X)>wc) return false;
            if (Math.Abs(p1.Y-p2.Y)>wc) return false;
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool PtSame(this Point3d p1, Point3d p2, double wc = 0)
        {
            // Same per-axis inclusive test as the Point2d overload, with Z checked as well.
            if(p1.Z < p2.Z - wc || p1.Z > p2.Z + wc) return false;
            if(p1.X < p2.X - wc || p1.X > p2.X + wc) return false;
            if(p1.Y < p2.Y - wc || p1.Y > p2.Y + wc) return false;
            return true;
        }
        /// <summary>
        /// 线段与直线相交，返回交点
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Pointf? Intersect(this Pointf point, Vectorf vr, Pointf sp, Pointf ep)
        {
            // s and e are the values vr gives at each end of the segment relative to point, and f
            // is where the linear change between them reaches zero: for s = 2 and e = -6, f =
            // 0.25, a quarter of the way from sp. Equal values return null, and nothing keeps f
            // within 0..1, so ends on the same side give a point on the segment's extension.
            float s = vr * (sp - point);
            float e = vr * (ep - point);
            if (s == e)
                return null;
            float f = s / (s - e);
            return sp + (ep - sp) * f;
        }
        /// <summary>
        /// 是否在起点的判断
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int PointIsInStart(this IList<MPT> points,Point2d pt)
        {
            // d2 totals the lengths of all segments taken; d1 totals them up to the segment that
            // holds pt, plus pt's offset along that one. A segment whose first point has nonzero C
            // is skipped for both sums.
            double d1 = 0,d2=0;
            bool done = false;
            for (int i = 1; i < points.Count; i++)
            {
                PolyPoint p1 = points[i - 1].PT,p2=points[i].PT;
                if (p1.C != 0) continue;
                Vector2d v1 = p2 - p1;
                Vector2d v2 = v1.Normal();
                double length = v1 * v2;
                d2 += length;
                if (done) continue;
                Vector2d v3 = pt - p1.To2d();
                double v4 = v3 * v2;
                // pt belongs to a segment only if it lies from 5 before its start to 5 past its
                // end along v2 and within 10 across it; the first such segment wins, later ones
                // only add to d2.
                if (v4 < -5 || v4 > length+5){
                    d1 += length;
                }
                else
                {
                    Vector2d v5 = v2.Rotate90();
                    if (Math.Abs(v5 * v3) > 10)
                    {
                        d1 += length;
                    }
                    else
                    {
                        done = true;
                        d1 += v4;
                    }
                }
            }
            // The result is -1 in the first 34% of the total, 1 past 66%, and 0 in between or when
            // no segment holds pt: with d2 = 100, d1 = 20 gives -1, 50 gives 0 and 80 gives 1.
            if (!done) return 0;
            if (d1 < d2 * 0.34) return -1;
            return d1 > d2 * 0.66 ? 1 : 0;
        }
        /// <summary>
        /// 解析输入值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string[] EvalInput(this string txt,double zj)
        {
            // Slots start null and are filled only by the branches below: v[1] from the letter
            // terms, v[0] and v[2] from the leading and n/k matches.
            string[] v = new string[3];
            string No = @"([+-]\d+\.\d+|\d+\.\d+|[+-]\d+|\d+|\+|\-|\*|/|\^|\(|\))";                
            // reg matches at the very start an optional %%c followed by one number or operator
            // token; reg2 matches each p, q, r, a, n or k followed by a signed integer; reg3
            // matches n or k followed by one token.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^(%%c)?" + No);
            System.Text.RegularExpressions.Regex reg2 = new System.Text.RegularExpressions.Regex(@"(p|q|r|a|n|k)([+-]?\d+)");
            System.Text.RegularExpressions.Regex reg3 = new System.Text.RegularExpressions.Regex(@"([nk])" + No);
            var m1 = reg.Match(txt);
            if (m1.Success) txt = reg.Replace(txt, "", 1);
            var m3 = reg3.Match(txt);
            if (m3.Success) txt = reg.Replace(txt, "b", 1);
            var matchs = reg2.Matches(txt);
            if (matchs != null && matchs.Count > 0)
            {
                // All letter terms are removed from txt, joined in their original order and
                // evaluated together by Exp.Eval with zj.
                txt = reg2.Replace(txt, "");
                v[1] = "";
                for (int i = 0; i < matchs.Count; i++)
                {
                    v[1] += matchs[i].Value;
                }
                v[1] = Exp.Eval(v[1], false, "2", zj).ToString();
            }
            // IndexOf gives -1 when absent, so x1 > x2 holds when a + exists and either no -
            // exists or it comes earlier; v[0] needs both signs present with + first.
            int x1 = txt.IndexOf("+"),x2=txt.IndexOf("-"),x3=txt.IndexOf("0");
            if (x1 > x2) v[2] = m1.Value.ToLower();
            else if (x3 > x2) v[2] = m3.Value.ToLower().Replace("n", "");
            if (x1 < x2 && x1 > -1)
                v[0] = m1.Value.ToLower().Replace("%%", "");
            return v;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ToJiaoDu(this double tudu)
        {
            // Converts radians to whole degrees, folds values over 180 back by 360 - du, then
            // snaps to a multiple of 5, rounding up when the remainder exceeds 2: 57 gives 55, 58
            // gives 60, and 200 folds to 160.
            int du = ((180 * tudu) / Math.PI).RoundTo1();
            if (du > 180) du = 360 - du;
            if (du % 5 > 2)
                du = (du / 5) * 5 + 5;
            else
                du = du / 5 * 5;
            return du;
        }
    }
}
