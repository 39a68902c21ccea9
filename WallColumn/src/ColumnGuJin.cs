/*
 * Models a polyline column outline whose vertices form the path it draws. DrawShow, Select and
 * SELone shift each segment sideways by WALLOFFSET toward the side the polyline turns. DrawShow
 * and Select join neighbouring offset segments at each vertex, and DrawShow draws a small arc
 * there and optional hooks at the first and last vertex, bent by SWG and EWG through ZuanDu.
 * ToString writes an XML element that the XmlNode constructor reads back. GetData and GetText
 * share one classification: two points give a straight length, five points passing the
 * near-rectangle checks give a short and long side, and anything else gives trimmed offset segment
 * lengths (plus corner coordinates in GetData). Most geometric members return early or a default
 * when fewer than two points exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bamboo;
using Cherry;
using System.Runtime.CompilerServices;

namespace WallColumn
{
    /// <summary>
    /// 柱子特有属性
    /// </summary>
    public class ColumnGuJin:Cherry.Polyline
    {
        /// <summary>
        /// Sideways offset for every segment in DrawShow, Select and SELone; the sign is flipped
        /// per segment so the offset lands on the side where the next-but-one vertex lies.
        /// </summary>
        private const int WALLOFFSET = 16;
        /// <summary>
        /// Radius of the corner arcs in DrawArc and of the hook arcs drawn around the first and
        /// last vertex.
        /// </summary>
        private const double ARCR = 20;
        /// <summary>
        /// Added to both measured sides of a five-point rectangle before twice bf1 is subtracted;
        /// e.g. side 400 with bf1 = 25 gives 400 + 76 - 50 = 426, which QZ rounds to 430.
        /// </summary>
        private const int WALLOFFSET2 = 76;
        /// <summary>
        /// Distance given to YanSpt on a segment that starts at a corner whose ClipAngle is below
        /// 1.535, used there instead of trimming to the intersection point.
        /// </summary>
        private const int WALLOFFSET3 = 38;
        /// <summary>
        /// Distance given to YanSpt on a two-point column's line before its length is measured in
        /// GetData and GetText.
        /// </summary>
        private const int WALLOFFSET4 = 76;

        /// <summary>
        /// Both hook settings are codes, not angles: ZuanDu turns 0, 2 and 3 into 135, 90 and 180
        /// degrees, and any other code into 0, which suppresses the hook.
        /// </summary>
        private uint _SWG;//起始弯钩
        private uint _EWG;//终止弯钩


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColumnGuJin(params Point2D[] p)
        {
            // Code 0 maps to 135 degrees, so a freshly built column draws hooks at both ends until
            // the codes are changed.
            _SWG = 0;
            _EWG = 0;
            Color = Cherry.Color3ub.White;
            
            if (p != null && p.Length > 0)
            {
                // Points are appended in argument order; that order decides which end gets the
                // start hook and which side each offset falls on. A null or empty array leaves the
                // column with no points.
                foreach (var item in p)  AddPoint(item);
            }
        }

        public uint SWG
{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _SWG; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is stored before Created() is called, so Created() runs with the new
                // code already in place; EWG follows the same order.
                _SWG = value;
                Created();
            }
        }
        public uint EWG
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _EWG; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _EWG = value; 
                Created();
            }
        }
        /// <summary>判断是否有效的复杂柱</summary>
        public bool HeFa
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Fewer than two points cannot form a segment; beyond that only NaN coordinates
                // make the column invalid, with no check on repeated points or zero-length
                // segments.
                if (Count < 2) return false;
                for (int i = 0; i < Count; i++)
                {
                    if (double.IsNaN(this[i].X) || double.IsNaN(this[i].Y)) return false;
                }
                return true;
            }
        }
        //绘制墙体
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawShow(bool boo = true)
        {
            if (Count < 2) return;
            Bamboo.Line2D L;
            Point2D P0 = new Point2D();
            // With two points there is no third vertex to choose a side from, so the line is
            // always offset by +WALLOFFSET and both hooks are drawn from that one offset line.
            if (Count == 2)
            {
                L = Line(0);
                // When both A and B of the line are zero nothing is drawn at all, not even the
                // hooks.
                if (L.A == 0 & L.B == 0) return;//防误触
                L =L.Offset(WALLOFFSET);
                EWanGou(L);
                SWanGou(L);
                ZAN.DrawLineS(Cherry.Color3ub.Red, new Point2D[] { L.StartPoint, L.EndPoint }, 8, false);//绘制墙体
            }
            else
            {
                // Pass i handles the corner at vertex i + 1, so Count points need Count - 2
                // passes; segment i and segment i + 1 are both offset to the side on which vertex
                // i + 2 lies.
                for (int i = 0; i < Count - 2; i++)
                {
                    L = Line(i);
                    var _wall = WALLOFFSET;
                    // The sign of Position says which side of segment i vertex i + 2 is on; a
                    // negative value mirrors the offset so the drawn line stays on the turning
                    // side.
                    if (L.Position(this[i + 2]) < 0) _wall *= -1;
                    L = L.Offset(_wall);
                    Bamboo.Line2D LN = Line(i + 1).Offset(_wall);


                    if (i == 0)
                    {
                        P0 = L.StartPoint;
                        SWanGou(L);
                    }

                    // The piece runs from P0, which the previous pass set from its own offset of
                    // this segment, to the end offset chosen in this pass, so where two passes
                    // pick different signs its ends come from opposite offsets.
                    ZAN.DrawLineS(Cherry.Color3ub.Red, new Point2D[] { P0, L.EndPoint }, 8, false);//绘制墙体

                    // The arc is centred on the original vertex and spans from the end of one
                    // offset segment to the start of the next, filling the gap the offsets leave
                    // at the corner.
                    DrawArc(L.EndPoint, LN.StartPoint, this[i + 1]);//绘制弧形墙体

                    P0 = LN.StartPoint;

                    // The final pass is the only one that sees the last segment, so it draws that
                    // segment whole and adds the end hook.
                    if (i == Count - 3)
                    {
                        ZAN.DrawLineS(Cherry.Color3ub.Red, new Point2D[] { LN.StartPoint, LN.EndPoint }, 8, false);//绘制墙体

                        EWanGou(LN);
                    }
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawArc(Point2D P1, Point2D P2, Point2D O)
        {
            Bamboo.Line2D L1 = new Bamboo.Line2D(O, P1);
            Bamboo.Line2D L2 = new Bamboo.Line2D(O, P2);//连接两边角点

            double a1 = L1.Angle;
            double a2 = L2.Angle;
            // The arc is swept from the smaller angle toward the larger one unless the gap exceeds
            // half a turn.
            double ss = Math.Max(a1, a2), ee = Math.Min(a1, a2);


            double jiao = ss - ee;

            // Example: angles 0.1 and 6.0 give a gap of 5.9, over π, so the sweep becomes 2π - 5.9
            // ≈ 0.383 starting at 6.0, taking the short way round through 2π back to 0.1.
            if (jiao > Math.PI)
            {
                jiao = 2 * Math.PI - jiao;
                ee = ss;
            }
            // For an exactly opposite pair the sweep is set to -π when a1 is the larger angle.
            if (jiao == Math.PI && a1-a2>0)
            {
                jiao = -Math.PI;
            }

            // Starting 0.0349 rad (about 2°) early and sweeping 0.0698 rad extra lets the arc
            // overrun each neighbouring segment by roughly 2°.
            ZAN.DrawArc(Cherry.Color3ub.Red, O, ARCR, ee-0.0349, jiao+0.0698);
        }
        /// <summary>根据弯折角度设置，返回转动角度</summary>
        /// <param name="v">弯折类型设置</param>
        /// <returns>转动角度</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ZuanDu(uint v)
        {
            switch (v)
            {
                // Code 1 is not listed and falls to the default, so it yields 0 and no hook, like
                // any unknown code.
                case 0:
                    return 135;
                case 2:
                    return 90;
                case 3:
                    return 180;
                default:
                    return 0;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SWanGou(Bamboo.Line2D L)
        {
            if (ZuanDu(SWG) == 0) return;

            // LW runs from the first vertex to the start of the offset line, so its angle is the
            // direction of the offset at that end.
            Bamboo.Line2D LW = new Bamboo.Line2D(this[0], L.StartPoint);

            double ang = LW.Angle;
            // Degrees are turned into radians; e.g. 135 becomes about 2.356.
            double angW = Math.PI / 180.0 * ZuanDu(SWG);

            double wp=1;
            // When the offset line runs toward the negative side of LW, the arc start moves back
            // by the full hook angle and the tail rotates the other way, so arc and tail turn in
            // the same sense.
            if (LW.Position(L.EndPoint) < 0)
            {
                ang = ang - angW;//角度减去
                wp = -1;
            }

             
            ZAN.DrawArc(Cherry.Color3ub.Red, this[0], ARCR, ang, angW);

            // The tail is the piece from the offset start to the point YanSpt(30) returns, rotated
            // about the first vertex by the hook angle.
            Bamboo.Line2D Le = new Bamboo.Line2D(L.StartPoint, L.YanSpt(30));
            Le = Le.Rotation(this[0],angW* wp);
            ZAN.DrawLineS(Cherry.Color3ub.Red, new Point2D[] { Le.StartPoint, Le.EndPoint }, 8, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EWanGou(Bamboo.Line2D L)
        {
            // Same construction as SWanGou, built around the last vertex and the end of the offset
            // line.
            if (ZuanDu(EWG) == 0) return;

            Bamboo.Line2D LW = new Bamboo.Line2D(this.Last , L.EndPoint);

            double ang = LW.Angle;
            double angW = Math.PI / 180.0 * ZuanDu(EWG);
            
            double wp = 1;
            // The side test uses the start of the offset line because here the segment runs back
            // away from the hook end.
            if (LW.Position(L.StartPoint) < 0)
            {
                ang = ang - angW;//角度减去
                wp = -1;
            }

             
            ZAN.DrawArc(Cherry.Color3ub.Red, this.Last, ARCR, ang, angW);

            Bamboo.Line2D Le = new Bamboo.Line2D(L.EndPoint, L.YanEpt(30));
            Le = Le.Rotation(this.Last, wp * angW);
            ZAN.DrawLineS(Cherry.Color3ub.Red, new Point2D[] { Le.StartPoint, Le.EndPoint }, 8, false);
        }

        /// <summary>起始和终止的弯钩数据</summary>
        public string[] WanGouData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int sw = ZuanDu(SWG);
                int ew = ZuanDu(EWG);


                if (Count < 2) return null;
                if (Count == 2)
                {
                    // With two points the hook angles are returned unsigned.
                    return new string[2] { sw.ToString(), ew.ToString() };
                }


                var w1 = sw.ToString();//默认为顺时针
                var w2 = ew.ToString();//默认为顺时针
                // A third vertex on the positive side of the first segment negates the start
                // angle; e.g. code 0 then gives "-135" instead of "135".
                if (Line(0).Position(this[2]) > 0) w1 = (-sw).ToString();
                // The end side is tested on the line from the last vertex back to the
                // second-to-last one, and here a negative result negates, so the two ends use
                // opposite sign tests.
                if (new Bamboo.Line2D(this[Count - 1], this[Count - 2]).Position(this[Count - 3]) < 0) w2 = (-ew).ToString();


                return new string[2] { w1, w2 };
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetLongB()
        {
            if (Count < 2) return 0;


            // Result is the longest segment plus 76; e.g. segments 300, 500, 300, 500 give 576.
            double len = Math.Max(0 , Line(0).Length+76);
            // With three or four points the loop is skipped and only the first segment's length
            // counts.
            if (Count >= 5)
            {
                for (int i = 1; i < Count - 1; i++)
                {
                    len = Math.Max(Line(i).Length + 76, len);
                }
            }

            return len;
        }
        //点选某些东西
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Select(Bamboo.Box2D e)
        {
            if (Count < 2) return false;

            // Uses the same offset geometry as DrawShow but tests only the straight pieces, not
            // the corner arcs or the hooks.
            if (Count == 2)
            {
                Bamboo.Line2D L = Line(0);
                if (L.A == 0 & L.B == 0) return false;//防误触
                L = L.Offset(WALLOFFSET);

                return SeleLine(e, L);
            }

            {
                Bamboo.Line2D L;
                Point2D P0 = new Point2D();
                for (int i = 0; i < Count - 2; i++)
                {
                    L = Line(i);
                    var _wall = WALLOFFSET;
                    if (L.Position(this[i + 2]) < 0) _wall *= -1;
                    L = L.Offset(_wall);
                    Bamboo.Line2D LN = Line(i + 1).Offset(_wall);


                    if (i == 0)
                    {
                        P0 = L.StartPoint;
                    }

                    // The first piece that hits returns true and the remaining pieces are not
                    // tested.
                    if (SeleLine(e,new Bamboo.Line2D(P0,L.EndPoint))) return true;

                    P0 = LN.StartPoint;

                    if (i == Count - 3)
                    {
                        if (SeleLine(e, LN)) return true;
                    }
                }

                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SeleLine(Bamboo.Box2D e, Bamboo.Line2D L)
        {
            // Besides L itself, only the second of the lines Offset2L(8) returns is tested against
            // the box.
            var ls = L.Offset2L(8);
            if (e.Intersection(L)) return true;
            if (e.Intersection(ls[1])) return true;  
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Bamboo.Box2D DBox()
        {
            var p = Coordinates;
            // The base box is grown by 50 on every side; GetBarZJ relies on this enlarged box to
            // gather bars around the column.
            var y= base.DBox();
            y.X1 = y.X1 - 50;
            y.Y1 = y.Y1 - 50;
            y.X2 = y.X2 + 50;
            y.Y2 = y.Y2 + 50;
            return y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GridPick(Box2D e)
        {
            // Returns true for any box, without checking the geometry.
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Cherry.CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            if (Count < 2) return null;

            // Vertices are tried in order and the first one inside the box becomes the catch
            // point.
            for (int i = 0; i < Count; i++)
                if (e.Intersection(this[i])) return new Cherry.CatchEndPoint(this[i]);
            return null;
        }

        /// <summary>复制temp资源所对应的命令</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Written as the element ColumnGuJin(XmlNode) reads; PT is "x0,y0,x1,y1,...".
            string s = "<WallColumn.ColumnGuJin _SWG=\"{0}\" _EWG=\"{1}\" PT=\"{2}\" />";
            var p = Coordinates;
            var ps = p.Select(p1 => p1.ToString()).ToArray();//坐标
            string pts = string.Join(",", ps);

            // The hook settings are written as raw codes, not the angles ZuanDu gives.
            return string.Format(s, SWG, EWG, pts);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColumnGuJin(System.Xml.XmlNode Node)
        {
            _SWG = 0;//起始弯钩
            _EWG = 0;//终止弯钩

            // The hook codes are read back unchanged, as ToString wrote them.
            _SWG = Node.AttrVal<UInt32>("_SWG");
            _EWG = Node.AttrVal<UInt32>("_EWG");

            Coordinates = new System.Collections.Generic.List<Point2D>();

            double[] pts = TransPt2(Node.AttrVal<string>("PT"));

            // TransPt2 always returns an even count, so pts[i + 1] stays in range.
            for (int i = 0; i < pts.Length; i += 2)
            {
                var x = pts[i];
                var y = pts[i + 1];
                Coordinates.Add(new Point2D(x, y));
            }


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double[] TransPt2(string str)
        {

            string[] parts = str.Split(new char[] { ',' });
            // An odd trailing value is dropped; e.g. "10,20,30" splits into three parts and gives
            // [10, 20]. An empty string splits into one part and gives no values.
            double[] pts = new double[parts.Length / 2 * 2];

            for (int i = 0; i < Math.Min(parts.Length, pts.Length); i++)
            {
                // A part that fails to parse leaves 0 in its slot, since TryParse writes 0 on
                // failure.
                double.TryParse(parts[i], out pts[i]);
            }

            return pts;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int LeiKu(int v)
        {
            return 输出料单.QUZEN(v);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetBarZJ(List<Z_Bar> Arcs)
        {
            // The default 25 is returned as is when no bar is found and is not put through the
            // buckets below.
            int z = 25;
            if (Arcs == null || Arcs.Count == 0) return z;
            // Only bars whose point lies in the enlarged DBox count.
            var l = Arcs.Where(u => DBox().Intersection(u.Point)).ToList();
            if (l == null || l.Count == 0) return z;//范围内没有钢筋返回默认直径
            // The largest diameter among those bars is truncated to an int.
            z = (int)l.Max(u => u.JBZJ.ZJ);

            // Buckets: e.g. 40 gives 38, 32 gives 30, 25 gives 23, 12 gives 16.
            if (z >= 36) z = 38;
            else if (z >= 28) z = 30;
            else if (z >= 20) z = 23;
            else z = 16;
            return z;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetData(OutBookData Data, int bf1, int bf2, ColumnLine CB, System.Collections.Generic.List<Z_Bar> Arcs, float guZJ)
        {
            // Data is left untouched when there is no segment.
            if (Count < 2) return;

            //处理 直线柱
            if (Count == 2)
            {
                var tp=new Bamboo.Line2D(this[0], this[1]);
                // The length is taken from the point YanSpt(WALLOFFSET4) returns to the end point.
                tp = new Bamboo.Line2D(tp.YanSpt(WALLOFFSET4), tp.EndPoint);

                // Example: length 1003.6 rounds to 1004, and with bf2 = 25 becomes 954.
                int leng = (int)Math.Round(tp.Length) - bf2 * 2;
                // A length under 50 leaves Data untouched.
                if (leng < 50) return;
                // Integer division truncates to a multiple of 10, so 954 becomes 950.
                leng=leng / 10;
                leng=leng *10;
                Data.Name= "JBF0N.jbf";
                Data.L= leng;
                return;
            }

            // QZ rounds to the nearest 10, with remainders above 4 going up: 425 gives 430, 424
            // gives 420, and 424.5 gives 430.
            Func<double, int> QZ = (vl) => {
                double k = vl % 10;
                int ls = (int)(vl - k);
                if (k > 4) ls += 10;
                return ls;
            };

            if (true)////处理 凹型柱
            {
                //四个角点判断，长短边判断
                if (Count == 5 && (this[0]&this[4])<400)
                {
                    // Diagonals 0 to 2 and 1 to 3 of the five-point outline.
                    var L1 = new Bamboo.Line2D(this[0], this[2]);
                    var LE = new Bamboo.Line2D(this[1], this[3]);

                    // The outline counts as a rectangle only if Intersect returns 2 for the
                    // diagonals, their lengths differ by under 25, and their MidPoints' & is under
                    // 100; otherwise control falls to the general path.
                    if (L1.Intersect(LE) == 2 && Math.Abs(L1.Length - LE.Length) < 25 && 
                        (L1.MidPoint&LE.MidPoint)<100)
                    {
                        // L is taken from points 0 and 1, W from points 1 and 2, each rounded to
                        // an int.
                        int L = (int)Math.Round(this[0] |this[1]);
                        int W = (int)Math.Round(this[1] | this[2]);

                        int aL = L + WALLOFFSET2 - bf1 * 2;
                        int aW = W + WALLOFFSET2 - bf1 * 2;

                        //按10mm四舍五入取整
                        aL = QZ(aL);
                        aW = QZ(aW);

                        // Sides are only stored when both rounded values exceed 49.
                        if (aL > 49 && aW > 49)
                        {
                            if (CB != null && CB is ColumnBox)
                            {
                                //追边 外侧不建墙
                                var LB1 = new Bamboo.Line2D(this[0], this[1]);
                                var LB3 = new Bamboo.Line2D(this[3], this[2]);
                                // H1 is set when RLine is true for a 50-unit probe from vertex 0
                                // or vertex 3 along the edges 0→1 and 3→2; H2 probes the same
                                // edges from vertices 1 and 2.
                                bool H1 = (CB as ColumnBox).RLine(new Line2D(this[0], LB1.YanSpt(50))) || (CB as ColumnBox).RLine(new Line2D(this[3], LB3.YanSpt(50)));
                                bool H2 = (CB as ColumnBox).RLine(new Line2D(this[1], LB1.YanEpt(50))) || (CB as ColumnBox).RLine(new Line2D(this[2], LB3.YanEpt(50)));


                                var LS1 = new Bamboo.Line2D(this[0], this[3]);
                                var LS2 = new Bamboo.Line2D(this[1], this[2]);
                                // S1 and S2 make the same probes along the edges 0→3 and 1→2.
                                bool S1 = (CB as ColumnBox).RLine(new Line2D(this[0], LS1.YanSpt(50))) || (CB as ColumnBox).RLine(new Line2D(this[1], LS2.YanSpt(50)));
                                bool S2 = (CB as ColumnBox).RLine(new Line2D(this[3], LS1.YanEpt(50))) || (CB as ColumnBox).RLine(new Line2D(this[2], LS2.YanEpt(50)));


                                //跟筋取默认
                                int zj = GetBarZJ(Arcs);


                                int _guzj = (int)guZJ;
                                // guZJ is truncated, and any value below 6 is replaced by 8.
                                if (_guzj < 6) _guzj = 8;//保护层还没设置

                                // When neither end of the 0→1 and 3→2 edges hits, the QZ value is
                                // replaced by L plus twice _guzj plus zj, passed through LeiKu;
                                // e.g. 400 + 16 + 23 = 439 before LeiKu.
                                if (!H1 && !H2)
                                {
                                    Data.isNG = true;
                                    aL = L + _guzj * 2+zj ;
                                    aL = LeiKu(aL);
                                }
                                if (!S1 && !S2)
                                {
                                    Data.isNG = true;
                                    aW = W + _guzj * 2 + zj;
                                    aW = LeiKu(aW);
                                }
                            }

                            //短边在前
                            if (aL > aW)
                            {
                                var _ls = aL;
                                aL = aW;
                                aW = (int)_ls;
                            }
                            Data.Name = "JBF0H.jbf";
                            Data.W = aL;
                            Data.H = aW;
                            return;
                        }

                        // A rectangle too small to store still returns here, so it never reaches
                        // the general path.
                        return;
                    }
                }
            }


            //处理 异形柱


            int bfo = 20 - (bf1 - 18);//墙体外偏距加上板筋保护层-18 
            System.Collections.Generic.List<Bamboo.Line2D> Ls = new System.Collections.Generic.List<Bamboo.Line2D>();

            {
                Bamboo.Line2D L;
                Point2D P0 = new Point2D();
                // Same construction as DrawShow but offset by bfo, giving Count - 1 lines.
                for (int i = 0; i < Count - 2; i++)
                {
                    L = Line(i);
                    var _wall = bfo;
                    if (L.Position(this[i + 2]) < 0) _wall *= -1;
                    L = L.Offset(_wall);
                    Bamboo.Line2D LN = Line(i + 1).Offset(_wall);


                    if (i == 0)
                    {
                        P0 = L.StartPoint;
                    }

                    Ls.Add(new Bamboo.Line2D(P0, L.EndPoint));

                    P0 = LN.StartPoint;

                    if (i == Count - 3)
                    {
                        Ls.Add(LN);
                    }
                }
            }

            // Both outer ends are extended by bfo through YanSpt and YanEpt.
            Ls[0] = new Line2D(Ls[0].YanSpt(bfo), Ls[0].EndPoint);
            Ls[Ls.Count - 1] = new Line2D(Ls[Ls.Count - 1].StartPoint, Ls[Ls.Count - 1].YanEpt(bfo));

            var xds = new System.Collections.Generic.List<Bamboo.Point2D>();
            xds.Add(Ls[0].StartPoint);
            for (int i= 1; i < Ls.Count; i++)
            {
                // The corner point is recorded whether or not the two lines are later trimmed to
                // it.
                var pt = Ls[i - 1].IntersectPt(Ls[i]);

                xds.Add(pt);

                // ClipAngle is measured at the original vertex; 1.535 rad is about 87.9°, just
                // under a right angle.
                var 夹角 = RLibrary.ClipAngle(this[i-1], this[i], this[i+1]);
                if (夹角 < 1.535)//凹处，缩短一些
                {
                    // At such a corner neither line is cut to the intersection: the next line's
                    // start moves by WALLOFFSET3 and the previous line's end by bfo.
                    Ls[i] = new Line2D(Ls[i].YanSpt(WALLOFFSET3), Ls[i].EndPoint);
                    Ls[i-1] = new Line2D(Ls[i-1].StartPoint, Ls[i-1].YanEpt(bfo));
                    continue;
                }

                // At any other corner both lines are trimmed so they meet exactly at the
                // intersection.
                Ls[i] = new Line2D(pt, Ls[i].EndPoint);
                Ls[i-1] = new Line2D(Ls[i - 1].StartPoint, pt);
            }

            xds.Add(Ls[Ls.Count - 1].EndPoint);






            var vp = xds[0];
            // Every corner is shifted so the first one sits at the origin.
            xds = xds.Select(p => (p - vp).Point).ToList();

            // Each length is rounded to an integer and then to the nearest 10 by QZ.
            var su = Ls.Select(p => QZ(Math.Round(p.Length)).ToString()).ToArray();
            var ans = string.Join(";", su);


            int[] pts = new int[xds.Count * 2];
            int jsn = 0;
            for (int i = 0; i < xds.Count; i++)
            {
                pts[jsn] = (int)xds[i].X;
                // X is truncated to an int, and Y is negated as well, flipping the y axis in
                // Data.PS.
                pts[jsn + 1] = (int)-1 * (int)xds[i].Y;
                jsn += 2;
            }


            var xz = string.Join(",", pts);


            Data.LS = su;
            Data.PS = pts;
            Data.Name = "JBF0N.jbf";
            Data.LSs = ans;
            Data.PSs = xz;
            // WG receives the signed hook angle strings from WanGouData.
            Data.WG = WanGouData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColumnGuJin Mirro(Bamboo.Line2D L)
        {
            var of = Coordinates.Select(p => RLibrary.Mirror(p, L)).ToArray();
            //如果只有起始端点和最末端点，那么需要完成额外的两点交换顺序
            if (Count == 2)
            {
                // Swapping reverses the direction, so the fixed +WALLOFFSET offset of a two-point
                // column falls on the mirrored side; longer columns pick their side from Position
                // and need no swap.
                var p = of[0];
                of[0] = of[1];
                of[1] = p;
            }
            // The new column goes through the point constructor, so both hook codes start at 0.
            return new ColumnGuJin(of);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bamboo.Line2D[] SELone()
        {
            if (Count < 2) return null;


            Line2D L;
            if (Count == 2)
            {
                L = Line(0);
                if (L.A == 0 & L.B == 0) return null;//防误触
                L = L.Offset(WALLOFFSET);
                return new Line2D[] {L};
            }
            // For three or more points the result holds the untrimmed first offset segment and the
            // last offset segment.
            Bamboo.Line2D[] ys=new Line2D[2];
            Point2D P0 = new Point2D();
            for (int i = 0; i < Count - 2; i++)
            {
                L = Line(i);
                var _wall = WALLOFFSET;
                if (L.Position(this[i + 2]) < 0) _wall *= -1;
                L = L.Offset(_wall);
                Bamboo.Line2D LN = Line(i + 1).Offset(_wall);

                System.Collections.Generic.List<Line2D> Ls = new System.Collections.Generic.List<Line2D>();
                System.Collections.Generic.List<Line2D> Lsh = new System.Collections.Generic.List<Line2D>();

                if (i == 0)
                {
                    P0 = L.StartPoint;
                    ys[0] = L;
                }


                P0 = LN.StartPoint;

                if (i == Count - 3)
                {
                    ys[1] = LN;
                }

                Ls.Add(L);//墙体

                Lsh.Add(LN);
            }
            return ys;
        }
        /// <summary>测图文字</summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetText(int bf1, int bf2, ColumnLine CB, System.Collections.Generic.List<Z_Bar> Arcs, float guZJ)
        {
            // Follows the same three cases as GetData and returns "" wherever GetData would leave
            // Data untouched.
            if (Count < 2) return "";

            //处理 直线柱
            if (Count == 2)
            {
                var tp = new Bamboo.Line2D(this[0], this[1]);
                tp = new Bamboo.Line2D(tp.YanSpt(WALLOFFSET4), tp.EndPoint);

                int leng = (int)Math.Round(tp.Length) - bf2 * 2;
                if (leng < 50) return "";
                leng = leng / 10;
                leng = leng * 10;
                return "长：" + leng.ToString();
            }

            Func<double, int> QZ = (vl) => {
                double k = vl % 10;
                int ls = (int)(vl - k);
                if (k > 4) ls += 10;

                return ls;
            };

            if (true)////处理 凹型柱
            {
                //四个角点判断，长短边判断
                if (Count == 5 && (this[0] & this[4]) < 400)
                {
                    var L1 = new Bamboo.Line2D(this[0], this[2]);
                    var LE = new Bamboo.Line2D(this[1], this[3]);

                    if (L1.Intersect(LE) == 2 && Math.Abs(L1.Length - LE.Length) < 25 &&
                        (L1.MidPoint & LE.MidPoint) < 100)
                    {
                        int L = (int)Math.Round(this[0] | this[1]);
                        int W = (int)Math.Round(this[1] | this[2]);

                        int aL = L + WALLOFFSET2 - bf1 * 2;
                        int aW = W + WALLOFFSET2 - bf1 * 2;

                        //按10mm四舍五入取整
                        aL = QZ(aL);
                        aW = QZ(aW);

                        if (aL > 49 && aW > 49)
                        {
                            // Stays empty unless a probe test fails; if both fail, "窄筋" overwrites
                            // "宽筋".
                            string isNG = "";
                            if (CB != null && CB is ColumnBox)
                            {
                                //追边 外侧不建墙
                                var LB1 = new Bamboo.Line2D(this[0], this[1]);
                                var LB3 = new Bamboo.Line2D(this[3], this[2]);
                                bool H1 = (CB as ColumnBox).RLine(new Line2D(this[0], LB1.YanSpt(50))) || (CB as ColumnBox).RLine(new Line2D(this[3], LB3.YanSpt(50)));
                                bool H2 = (CB as ColumnBox).RLine(new Line2D(this[1], LB1.YanEpt(50))) || (CB as ColumnBox).RLine(new Line2D(this[2], LB3.YanEpt(50)));


                                var LS1 = new Bamboo.Line2D(this[0], this[3]);
                                var LS2 = new Bamboo.Line2D(this[1], this[2]);
                                bool S1 = (CB as ColumnBox).RLine(new Line2D(this[0], LS1.YanSpt(50))) || (CB as ColumnBox).RLine(new Line2D(this[1], LS2.YanSpt(50)));
                                bool S2 = (CB as ColumnBox).RLine(new Line2D(this[3], LS1.YanEpt(50))) || (CB as ColumnBox).RLine(new Line2D(this[2], LS2.YanEpt(50)));


                                //跟筋取默认
                                int zj = GetBarZJ(Arcs);


                                int _guzj = (int)guZJ;
                                if (_guzj < 6) _guzj = 8;//保护层还没设置

                                if (!H1 && !H2)
                                {
                                    isNG = "宽筋";
                                    aL = L + _guzj * 2 + zj;
                                    aL = LeiKu(aL);
                                }
                                if (!S1 && !S2)
                                {
                                    isNG = "窄筋";
                                    aW = W + _guzj * 2 + zj;
                                    aW = LeiKu(aW);
                                }
                            }

                            //短边在前
                            if (aL > aW)
                            {
                                var _ls = aL;
                                aL = aW;
                                aW = (int)_ls;
                            }
                            // Sides are formatted after the swap, so the short side comes first.
                            return $"长：{aL} ,{isNG},宽:{aW}";
                        }

                        return "";
                    }
                }
            }


            //处理 异形柱


            int bfo = 20 - (bf1 - 18);//墙体外偏距加上板筋保护层-18 
            System.Collections.Generic.List<Bamboo.Line2D> Ls = new System.Collections.Generic.List<Bamboo.Line2D>();

            {
                Bamboo.Line2D L;
                Point2D P0 = new Point2D();
                for (int i = 0; i < Count - 2; i++)
                {
                    L = Line(i);
                    var _wall = bfo;
                    if (L.Position(this[i + 2]) < 0) _wall *= -1;
                    L = L.Offset(_wall);
                    Bamboo.Line2D LN = Line(i + 1).Offset(_wall);


                    if (i == 0)
                    {
                        P0 = L.StartPoint;
                    }

                    Ls.Add(new Bamboo.Line2D(P0, L.EndPoint));

                    P0 = LN.StartPoint;

                    if (i == Count - 3)
                    {
                        Ls.Add(LN);
                    }
                }
            }

            Ls[0] = new Line2D(Ls[0].YanSpt(bfo), Ls[0].EndPoint);
            Ls[Ls.Count - 1] = new Line2D(Ls[Ls.Count - 1].StartPoint, Ls[Ls.Count - 1].YanEpt(bfo));

            var xds = new System.Collections.Generic.List<Bamboo.Point2D>();
            xds.Add(Ls[0].StartPoint);
            for (int i = 1; i < Ls.Count; i++)
            {
                var pt = Ls[i - 1].IntersectPt(Ls[i]);

                xds.Add(pt);

                var 夹角 = RLibrary.ClipAngle(this[i - 1], this[i], this[i + 1]);
                if (夹角 < 1.535)//凹处，缩短一些
                {
                    {
                        Ls[i] = new Line2D(Ls[i].YanSpt(WALLOFFSET3), Ls[i].EndPoint);
                        Ls[i - 1] = new Line2D(Ls[i - 1].StartPoint, Ls[i - 1].YanEpt(bfo));
                    }

                    continue;
                }

                Ls[i] = new Line2D(pt, Ls[i].EndPoint);
                Ls[i - 1] = new Line2D(Ls[i - 1].StartPoint, pt);
            }

            xds.Add(Ls[Ls.Count - 1].EndPoint);






            var vp = xds[0];
            xds = xds.Select(p => (p - vp).Point).ToList();

            var su = Ls.Select(p => QZ(Math.Round(p.Length)).ToString()).ToArray();
            var ans = string.Join(";", su);


            // Only the rounded segment lengths, joined by ";", go into the text.
            return "长：" + ans;
        }
    }
}
