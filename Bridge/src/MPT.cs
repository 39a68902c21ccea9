/*
 * MPT is a polyline vertex that carries a length value and an optional list of JieTou joints, each
 * placed by a fractional X along a span. It writes to a SnowFile as the point, then the length,
 * then a one-byte count, then each joint, and Read takes them back in that same order. Inspect
 * sorts the joints and drops any whose extent comes too close to the span ends or to a neighbour.
 * Reverse mirrors the joints for a span walked the other way, and JieTou.Extract turns a text
 * label into a joint type and length.
 */
using Grand; using Snow;using System;
       using System.Collections.Generic;using System.Linq;
       using System.Runtime.CompilerServices;
       using System.Text; using System.Threading.Tasks;

namespace Bridge
{
    
    class MPT : IFileObject 
    { 
        public PolyPoint PT; public ULength LEN;    
        /// <summary>
        /// An absent or empty joint list is kept as null: Read, Remove and Inspect all turn an
        /// empty list into null.
        /// </summary>
        public List<JieTou> Jtous; 
        [MethodImpl(MethodImplOptions.NoInlining)] public MPT()   { Jtous = null; }
        [MethodImpl(MethodImplOptions.NoInlining)] public MPT(PolyPoint pt)   { Jtous = null; PT = pt;LEN = 0; }
        /// <summary>
        /// The converted point starts with zero length and no joints.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public static implicit operator MPT(PolyPoint v)    => new MPT(v); 
        [MethodImpl(MethodImplOptions.NoInlining)] public static explicit operator PolyPoint(MPT v)   => v.PT; 
        [MethodImpl(MethodImplOptions.NoInlining)] public static implicit operator Point2d(MPT v)  => v.PT.Point(); 
        /// <summary>
        /// The point goes through Point2d for the matrix transform, and only its X and Y are copied
        /// back into PT.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Transform(Matrax3d m)   {   Point2d p = PT.Point().Transform(m);  PT.X=p.X; PT.Y=p.Y;   } 
        [MethodImpl(MethodImplOptions.NoInlining)]  public void Write(IWriteObject f)   => write((SnowFile)f);
        [MethodImpl(MethodImplOptions.NoInlining)] void write(SnowFile f)  {
            f.WritePolyPoint(PT);  LEN.Write(f); 
            // A count byte of 0 stands for no joints, and Read turns it back into null.
            if (Jtous == null || Jtous.Count == 0) f.WriteByte(0);
            else
            {
                // The count has to fit in one byte, so only the first 255 joints are written.
                byte co = (byte)(Jtous.Count > 255 ? 255 : Jtous.Count);   f.WriteByte(co);
                for (int i = 0; i < co; i++)   Jtous[i].Write(f);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public MPT(SnowFile f)    { Jtous = null;    Read(f); } 
        /// <summary>
        /// Appends two floats per point, with Y negated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal void AddBook(List<float> data)  {   data.Add((float)PT.X);   data.Add((float)-PT.Y); }
        /// <summary>
        /// Scans from index p for the joint with the smallest X (IsLeft) or the largest X, and
        /// returns p when there are no joints. For example, with X = {0.3, 0.7, 0.5}, p = 0 and
        /// IsLeft false, the result is 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public int GetTou(int p, bool IsLeft)    {
            if (Jtous == null) return p;
            int mi = p;
            for (int i = 0; i < Jtous.Count; i++)    {
                if (Jtous[i].X < Jtous[mi].X && IsLeft) mi = i;
                else if (Jtous[i].X > Jtous[mi].X && !IsLeft) mi = i;
            }
            return mi;
        }
            

        [MethodImpl(MethodImplOptions.NoInlining)] public void Read(IReadObject fs)   {   
            SnowFile f = (SnowFile)fs;
            // The read order must match write: point, length, count byte, then the joints.
            PT = f.ReadPolyPoint();  LEN = f.ReadObject<ULength>();                    int co = f.ReadByte();
            if (co == 0) Jtous = null;
            else
            {
                Jtous = new List<JieTou>(co);
                for (int i = 0; i < co; i++) Jtous.Add(new JieTou(f));
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void Reverse()  {
            if (Jtous == null) return;
            // Mirrors each X as 1 - X and then reverses the list so X stays ascending, for example
            // {0.2, 0.6} becomes {0.4, 0.8}.
            for (int i=0; i < Jtous.Count; i++) Jtous[i] = Jtous[i].SetX(1 -Jtous[i].X);
            Jtous.Reverse();
        } 
        /// <summary>
        /// An index at or past the end, or a null list, is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Remove(int i)  { if (Jtous == null || i >= Jtous.Count) return;Jtous.RemoveAt(i); if (Jtous.Count == 0) Jtous = null; }
        [MethodImpl(MethodImplOptions.NoInlining)] public void Inspect(double len)   {
            if (Jtous == null) return;
            if (Jtous.Count == 0) { Jtous = null; return; }
            
            // Sorting makes the neighbour checks compare adjacent joints, and walking backwards
            // keeps the unvisited indices stable as joints are removed.
            Jtous.Sort((a, b) => a.X.CompareTo(b.X));
            for (int i = Jtous.Count - 1; i >= 0; i--) 
                Inspect(i, len);            
        }
        /// <summary>
        /// With i == -1, the list is reversed, its first joint is set to X = 0 so the X &lt;= 0
        /// check removes it, and the list is reversed again. This drops the originally last joint
        /// and mirrors the rest back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Inspect(int i, double len)   {
            if (i == -1)
            {
                Reverse();
                SetX(0, 0, len);
                Reverse();
                return;
            }
            if (Jtous[i].X <= 0 || Jtous[i].X >= 1) { Remove(i);  return; }
            // The joint covers xx ± L2 in length units. For example, with len = 10000, X = 0.5 and
            // LEN = 400 it covers 4800 to 5200, and it is kept only if that range stays at least
            // 100 from both ends and from each neighbour's range.
            double xx = len * Jtous[i].X;
            if (xx - Jtous[i].L2 < 100 || xx + Jtous[i].L2 > len - 100) { Remove(i);  return; }
            if (i > 0 && (xx - Jtous[i].L2 < (Jtous[i - 1].X * len) + Jtous[i - 1].L2 + 100)) { Remove(i); return; }
            if (i < Jtous.Count - 1 && (xx + Jtous[i].L2 > (Jtous[i + 1].X * len) - Jtous[i + 1].L2 - 100)) { Remove(i); return; }

        } 
        /// <summary>
        /// The joint may be removed straight away if its new X fails Inspect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void SetX(int i,double x, double len)  {  Jtous[i] = Jtous[i].SetX(x);  Inspect(i,len); }
        [MethodImpl(MethodImplOptions.NoInlining)] public void MovePoint(double x, double y)    {  PT.X += x; PT.Y+= y; }
    }
    struct JieTou
    {
        public float X; public JieTouEnum TY; public ushort LEN;
        [MethodImpl(MethodImplOptions.NoInlining)] public JieTou(double x, JieTouEnum ty, int len) { X = (float)x; TY = ty; LEN = (ushort)len; }
        /// <summary>
        /// Uses integer division, so a LEN of 401 gives 200.
        /// </summary>
        public int L2 {[MethodImpl(MethodImplOptions.NoInlining)] get => LEN / 2; }
        [MethodImpl(MethodImplOptions.NoInlining)]  public JieTou SetX(double x) => new JieTou(x, TY, LEN);
         
        /// <summary>
        /// Each joint takes seven bytes: a 4-byte float, a type byte and a 2-byte length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Write(SnowFile f)   {  f.WriteFloat(X); f.WriteByte((byte)TY);f.WriteUInt16(LEN); }
        [MethodImpl(MethodImplOptions.NoInlining)] public JieTou(SnowFile f)        {  X = f.ReadFloat(); TY = (JieTouEnum)(byte)f.ReadByte(); LEN = f.ReadUInt16(); }
         
        [MethodImpl(MethodImplOptions.NoInlining)] public override string ToString() => TY.ToString() + (LEN > 0 ? LEN + "" : "");
        [MethodImpl(MethodImplOptions.NoInlining)] internal static JieTou? Extract(string txt)
        {
            // The first run of digits becomes the length, and only that first run is removed from
            // the text. The rest is trimmed and uppercased before the match, so "dh 600" gives LEN
            // 600 with type 对焊.
            if (string.IsNullOrWhiteSpace(txt) || txt == "箍筋") return null;
            var jj = new System.Text.RegularExpressions.Regex(@"(\d+)");
            // With no digits the length stays ushort.MaxValue, unmatched text gives type 无, and X
            // is left at 0.
            ushort len = ushort.MaxValue;
            if (jj.IsMatch(txt))
            {
                var m = jj.Match(txt);
                len = ushort.Parse(m.Groups[1].Value); txt = jj.Replace(txt, "", 1);
            }
            JieTouEnum type = JieTouEnum.无;
            switch ((txt = txt.Trim().ToUpper()))
            {
                case "套筒":
                case "06":
                case "HD":
                case "SBBB": type = JieTouEnum.套筒;break;
                case "反丝套筒":
                case "反丝":
                case "05": type = JieTouEnum.反丝套筒; break;
                case "对焊":
                case "04":
                case "DH":
                case "DB": type = JieTouEnum.对焊; break;
                case "搭接": 
                case "03":
                case "DJ": type = JieTouEnum.搭接; break;
                case "单面焊":
                case "02":
                case "DMH": type = JieTouEnum.单面焊; break;
                case "双面焊":
                case "SMH": 
                case "01":type = JieTouEnum.双面焊; break;
            }
            return new JieTou() { TY = type, LEN = len };
        }
    }
}
