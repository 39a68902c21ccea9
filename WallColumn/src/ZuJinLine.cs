/*
 * Models one vertical bar run as an X position plus a list of joint points from bottom to top,
 * with optional hooks at both ends, and draws, edits and exports it. Most methods walk the same
 * path. They start at the first point and handle each segment up to the next point. At a non-zero
 * inner joint they drop the next start by that joint's Length and shift X alternately by +100 and
 * −100, so lapped pieces sit side by side. DrawShow, GetPinch, GetTextBox, Select and LispText
 * each repeat this walk, so their geometry lines up and must change together. Edits from pinch
 * moves, text boxes and AddJeTou change YS and then call the shared Created callback.
 */
using Cherry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Bamboo;
using Enchor;

namespace WallColumn
{
    /// <summary>
    /// 筋材规格
    /// </summary>
    public class ZuJinLine
    {

        /// <summary>
        /// Horizontal position of the bar; every drawing, grip, text box and export offset is
        /// measured from it.
        /// </summary>
        private double _X;

        /// <summary>
        /// Joint points ordered by rising Y: the first is the bar's bottom and the last its top.
        /// Each inner point marks a joint, and the piece above it starts its Length below the
        /// point.
        /// </summary>
        public List<ZuJinLinePoint> YS;
        /// <summary>
        /// 底部弯钩
        /// </summary>
        private int bwg;
        /// <summary>
        /// 顶部弯钩
        /// </summary>
        private int twg;
        /// <summary>
        /// 是角筋
        /// </summary>
        public bool isC;
        /// <summary>
        /// 修改后要执行的方法
        /// </summary>
        public Action Created;

        /// <summary>
        /// Copies the given points into a new list, so later adds or removes on ys do not reach
        /// this line. Hooks default to 200 at the bottom and −200 at the top, and c becomes the
        /// change callback.
        /// </summary>
        public ZuJinLine(double x, List<ZuJinLinePoint> ys, Action c)
        {
            YS = new List<ZuJinLinePoint>();
            bwg = 200;
            twg = -200;
            Created = null;
            _X = x;
            YS.AddRange(ys);
            Created = c;
        }

        /// <summary>
        /// Reads X, isC, bwg and twg from attributes and decodes YS as a flat number list in
        /// triples of joint type, length and Y. For example "0 0 0 1 500 3000" yields two points,
        /// and a trailing incomplete triple is dropped. Created stays null here, so the owner must
        /// assign it before any edit runs.
        /// </summary>
        public ZuJinLine(XmlNode Node)
        {
            YS = new List<ZuJinLinePoint>();
            bwg = 200;
            twg = -200;
            Created = null;
            _X = Node.AttrVal<double>("X");
            isC = Node.AttrVal<bool>("isC");
            bwg = Node.AttrVal<int>("bwg");
            twg = Node.AttrVal<int>("twg");
            double[] ys = Node.AttrVal<string>("YS").StrToArr<double>();
            for (int i = 2; i < ys.Length; i += 3)
            {
                JointType jointType = (JointType)(int)ys[i - 2];
                int l = (int)ys[i - 1];
                double y = ys[i];
                YS.Add(new ZuJinLinePoint(y, jointType, l));
            }
        }


        public override string ToString()
        {
            // Writes the same attributes the XML constructor reads, with YS as the points' own
            // string forms joined by spaces.
            string str = "<ZJX X=\"{0}\" isC=\"{1}\" bwg=\"{2}\" twg=\"{3}\" YS=\"{4}\"/>";


            string[] yys = YS.Select(p => p.ToString()).ToArray();
            string ys = string.Join(" ", yys);
            return string.Format(str, X, isC, bwg, twg, ys);
        }

        /// <summary>
        /// 索引器
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public ZuJinLinePoint this[int i]
        {
            get
            {
                return YS[i];
            }
            set
            {
                // Every assignment through the indexer fires Created. YS.RemoveAt and YS.Insert do
                // not, so the methods that use them call Created themselves afterwards.
                YS[i] = value;
                Created();
            }
        }

        /// <summary>
        /// 点的个数
        /// </summary>
        public int Count { get { return YS.Count; } }
        /// <summary>
        /// 底部
        /// </summary>
        public double Bottom { get { return YS[0].Y; } }
        /// <summary>
        /// 顶部
        /// </summary>
        public double Top { get { return YS.Last().Y; } }

        /// <summary>
        /// 提供外部框
        /// </summary>
        /// <returns></returns>
        public Box2D DBox()
        {
            // Fixed margins around the bar: 365 left and 280 right of X, and 200 below the first
            // point and above the last. An empty YS makes the index access throw.
            return new Box2D(X- 365, this[0].Y - 200, X + 280, this[Count - 1].Y + 200);
        }

        /// <summary>
        /// 接头的X坐标
        /// </summary>
        public double X
        {
            get
            {
                return _X;
            }
            set
            {
                _X = value;
            }
        }

        /// <summary>
        /// 底部弯钩
        /// </summary>
        public int BWG
        {
            get
            {
                return bwg;
            }
            // The sign picks the side: positive draws the hook toward +X, negative toward −X, and
            // zero draws none. Setting through the property fires Created.
            set
            {
                bwg = value;
                Created();
            }
        }

        /// <summary>
        ///  顶部弯钩
        /// </summary>
        public int TWG
        {
            get
            {
                return twg;
            }
            set
            {
                twg = value;
                Created();
            }
        }


        /// <summary>
        /// 画图展示
        /// </summary>
        public void DrawShow()
        {
            // At least two points are needed to form one segment.
            if (Count < 2) return;

            double X = this.X;//X坐标
            double Y = this[0].Y;

            // Stagger step for lapped pieces; it flips sign after each use, so pieces alternate
            // between this.X and this.X + 100.
            double D_X = 100;

            // Corner bars are yellow and others wheat; LWPOLYLINE repeats this choice for the LISP
            // output.
            Color3ub color = isC ? Color3ub.Yellow : Color3ub.Wheat;

            if (BWG != 0)
            {
                //画钩子
                int p = BWG > 0 ? 200 : -200;
                // The hook runs 200 units to one side and overlaps 20 past the bar on the other;
                // BWG = 300 draws from X+200 to X−20. The label shows |BWG| centred at X+p/2, 190
                // below the bar.
                int bj = BWG > 0 ? -20 : 20;
                ZAN.DrawLineS(color, new double[] { X + p, Y, X + bj, Y }, 40, false);
                ZAN.DrawString(Color3ub.Green, Math.Abs(BWG).ToString(), new Point2D(X + p / 2, Y - 190, 0), 150, 0, 1, 0.7);
            }

            //画筋
            for (int i = 0; i < Count - 1; i++)
            {
                //画筋段 +
                ZAN.DrawLineS(color, new double[] { X, Y, X, this[i + 1].Y }, 40, false);

                //显示段长度 +
                int Length = (int)Math.Round(this[i + 1].Y - Y, 0);

                // The label value is the drawn span from this piece's start, so for a lapped piece
                // it includes the overlap below the joint.
                ZAN.DrawString(Color3ub.Green, Length.ToString(), new Point2D(X - 50, (this[i + 1].Y + Y) / 2, 0), 200, 90, 1, 0.7);

                #region 画连接件 +

                if (i > 0)//在从第二段开始标记连接件
                {
                    // The joint of point i sits at the current segment's start. 套筒 gets a thick
                    // red tick and 对焊 a red dot. Any other type gets its Length as text, halfway
                    // up the overlap at this.X + 100, because the offset is 0 when X is already
                    // shifted and 100 when it is not.
                    if (this[i].JType == JointType.套筒)
                    {
                        ZAN.DrawLineS(Color3ub.Red, new double[] { X, Y - 50, X, Y + 50 }, 80, false);
                    }
                    else if (this[i].JType == JointType.对焊)
                    {
                        ZAN.DrawCake(Color3ub.Red, new Point2D(X, Y, 0), 60);
                    }
                    else
                    {
                        ZAN.DrawString(Color3ub.Green, this[i].Length.ToString(), new Point2D(X + (X > this.X ? 0 : 100), Y + this[i].Length / 2, 0), 100, 90, 1, 0.7);
                    }
                }

                #endregion

                Y = this[i + 1].Y;

                //寻找下一个点位
                if (i < Count - 2 && !this[i + 1].isZero)
                {
                    // Take points 0, 3000 (Length 500) and 6000. The walk draws 0–3000 at X, then
                    // 2500–6000 at X+100, labelled 3000 and 3500. The last segment skips this
                    // step, so the top hook hangs off the last piece's column.
                    Y -= this[i + 1].Length;
                    X += D_X;
                    D_X *= -1;
                }

            }

            // Uses the X and Y left by the walk, so the top hook follows the stagger.
            if (TWG != 0)
            {
                //画钩子
                int p = TWG > 0 ? 200 : -200;
                int bj = TWG > 0 ? -20 : 20;
                ZAN.DrawLineS(color, new double[] { X + p, Y, X + bj, Y }, 40, false);
                ZAN.DrawString(Color3ub.Green, Math.Abs(TWG).ToString(), new Point2D(X + p / 2, Y + 40, 0), 150, 0, 1, 0.7);
            }
        }

        /// <summary>
        /// 提供表示坐标系，用于显示立筋尺寸
        /// </summary>
        /// <param name="cen"></param>
        public void DrawChi(List<double> cen)
        {
            // For each reference height in cen, dimensions its distance to both ends of every
            // segment whose points bracket it. The ranges use point Ys, not the lowered starts of
            // lapped pieces. A height exactly on a shared point matches two segments, and the
            // resulting zero-length dimensions fall under the 10-unit cut. The first height above
            // Top is dimensioned to Top and ends the whole loop, so later heights are skipped.
            for (int i = 0; i < cen.Count; i++)
            {
                if (cen[i] > Top)
                {
                    //寻找下一个判断标准
                    DrawChi(X - 300, cen[i], Top);
                    return;
                }

                for (int j = 0; j < Count - 1; j++)
                {
                    if (cen[i] >= this[j].Y && cen[i] <= this[j + 1].Y)
                    {
                        DrawChi(X - 300, cen[i], this[j].Y);
                        DrawChi(X - 300, cen[i], this[j + 1].Y);
                    }
                }
            }
        }

        /// <summary>
        /// 提供一个尺寸
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y1"></param>
        /// <param name="y2"></param>
        /// <param name="DL"></param>
        private void DrawChi(double x, double y1, double y2, bool DL = true)
        {
            // Rounded absolute gap. Extension lines run from x−20 to x+150 at both heights, the
            // dimension line sits at x, and the number is rotated 90 at x−20.
            int dis = (int)Math.Abs(Math.Round(y2 - y1));

            if (dis < 10) return;//不提供 小于1cm的情况

            if (DL)
            {
                ZAN.DrawLine(Color3ub.Orchid, x - 20, y1, x + 150, y1);
                ZAN.DrawLine(Color3ub.Orchid, x - 20, y2, x + 150, y2);
                ZAN.DrawLine(Color3ub.Orchid, x, y1, x, y2);
            }
            ZAN.DrawString(Color3ub.Orchid, dis.ToString(), new Point2D(x - 20, (y1 + y2) / 2, 0), 150, 90, 1, 0.7);
        }

        /// <summary>
        /// cad表达
        /// </summary>
        /// <param name="cen"></param>
        public void GetCADchi(List<double> cen)
        {

            // Picks heights exactly as DrawChi does, but builds DBLine and DBText entities at X +
            // 150 instead of screen drawings.
            for (int i = 0; i < cen.Count; i++)
            {
                if (cen[i] > Top)
                {
                    //寻找下一个判断标准
                    DrawCADChi(X + 150, cen[i], Top);
                    return;
                }

                for (int j = 0; j < Count - 1; j++)
                {
                    if (cen[i] >= this[j].Y && cen[i] <= this[j + 1].Y)
                    {
                        DrawCADChi(X + 150, cen[i], this[j].Y);
                        DrawCADChi(X + 150, cen[i], this[j + 1].Y);
                    }
                }
            }
        }

        /// <summary>
        /// 画出一个尺寸
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y1"></param>
        /// <param name="y2"></param>
        private void DrawCADChi(double x, double y1, double y2)
        {
            // Extension lines run from x to x+150 and the dimension line at x+120. The text sits
            // 400 to the right, rotated a quarter turn given in radians.
            int dis = (int)Math.Abs(Math.Round(y2 - y1));

            if (dis < 10) return;//不提供 小于1cm的情况
            //横线
            DBLine L1 = new DBLine(x, y1, x + 150, y1);
            L1.DrawShow();

            //横线
            DBLine L2 = new DBLine(x, y2, x + 150, y2);
            L2.DrawShow();

            //竖线
            DBLine L3 = new DBLine(x + 120, y1, x + 120, y2);
            L3.DrawShow();

            DBText dbT = new DBText(dis.ToString(), new Point2D(x + 400, (y1 + y2) / 2 - 150, 0), 120, Math.PI / 2);
            dbT.DrawShow();
        }

        /// <summary>
        /// 捕捉对象
        /// </summary>
        /// <param name="Pinchs"></param>
        public void GetPinch(List<Pinch> Pinchs)
        {
            // Grips follow the same walk as DrawShow, so they land on the drawn geometry.
            if (Count < 2) return;

            double X = this.X;//X坐标
            double Y = this[0].Y;

            double D_X = 100;

            for (int i = 0; i < Count - 1; i++)
            {
                // Grip IDs are indexes into YS. A grips sit at a point's own Y, the bottom and
                // each segment top. B grips sit at the lowered start of a lapped piece, so a
                // non-zero inner joint gets one of each.
                if (i == 0)
                {
                    //加入最下部
                    Pinchs.Add(new Pinch(null, new Point2D(X, Y, 0), i, MovePinchA));
                }
                else if (!this[i].isZero)
                {
                    //加入 非 0值 作为 中间件
                    Pinchs.Add(new Pinch(null, new Point2D(X, Y, 0), i, MovePinchB));
                }
                //加入终点
                Pinchs.Add(new Pinch(null, new Point2D(X, this[i + 1].Y, 0), i + 1, MovePinchA));

                Y = this[i + 1].Y;

                //寻找下一个点位
                if (i < Count - 2 && !this[i + 1].isZero)
                {
                    Y -= this[i + 1].Length;
                    X += D_X;
                    D_X *= -1;
                }

            }

        }

        /// <summary>
        /// 移动捕捉点 A
        /// </summary>
        /// <param name="p"></param>
        /// <param name="e"></param>
        private void MovePinchA(Pinch p, Entity e)
        {
            // L is the overlap below the moved point, zero for the top point. Too low means within
            // 50 of the point below; too high means within 50 of the next point's Bottom, or its Y
            // when that is the top. Either case removes the point while more than two remain and
            // clears the grip's Operation; otherwise only Y changes. With points 0, 3000 (Length
            // 500), 6000, dragging point 1 to 400 removes it because 400 − 500 < 50. Dragging it
            // to 5970 also removes it, since the limit is 5950.
            int L = this[p.ID].Length;

            if (p.ID == Count - 1) L = 0;

            if (p.ID > 0 && p.Y - L < this[p.ID - 1].Y + 50)
            {
                //超出下框了
                if (Count > 2)
                {
                    YS.RemoveAt(p.ID);//移除此接点
                    p.Operation = null;
                }
            }
            else if (p.ID < Count - 1 && p.Y > (p.ID + 1 < Count - 1 ? this[p.ID + 1].Bottom : this[p.ID + 1].Y) - 50)
            {
                //超出上框
                if (Count > 2)
                {
                    YS.RemoveAt(p.ID);//移除此接点
                    p.Operation = null;
                    // Removing the bottom point makes the old point 1 the bottom, and it is then
                    // offset by minus its own Length.
                    if (p.ID == 0)
                    {
                        //如果是第一个将下面框往下挪
                        this[0] += -this[0].Length;
                    }
                }
            }
            else this[p.ID] = this[p.ID].SetY(p.Y);
            // Runs even when a two-point bar refused the removal, so the owner is notified either
            // way.
            Created();
        }

        /// <summary>
        /// 移动捕捉点 B
        /// </summary>
        /// <param name="p"></param>
        /// <param name="e"></param>
        private void MovePinchB(Pinch p, Entity e)
        {


            // B grips exist only for inner points, so ID is at least 1, the list holds at least
            // three points, and no count guard is needed before removing. The lowered start must
            // stay 50 above the previous point. The joint top, p.Y + Length, must stay 50 below
            // the next limit. Otherwise the point is updated through SetY2 with the grip's Y.
            if (p.Y < this[p.ID - 1].Y + 50)
            {
                //超出下框了
                YS.RemoveAt(p.ID);//移除此接点
                p.Operation = null;
            }
            else if (p.Y + this[p.ID].Length > (p.ID + 1 < Count - 1 ? this[p.ID + 1].Bottom : this[p.ID + 1].Y) - 50)
            {
                //超出上框
                YS.RemoveAt(p.ID);//移除此接点
                p.Operation = null;
            }
            else this[p.ID] = this[p.ID].SetY2(p.Y);
            Created();
        }

        /// <summary>
        ///提供一个 文本框 修改底部接头高度
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public TextBox GetTextBox(Point2D pt, double Z, Func<int, string, int, Box2D, TextBox> ThisTextBox, Func<double, double, Point> GetFromPoint)
        {
            // Hit-tests pt against the label areas in order: bottom hook, each segment length,
            // then top hook. It opens an editor on the first hit, with Tag −1 for the bottom hook,
            // −2 for the top hook, otherwise the segment index. Returns null when nothing is hit
            // or the bar has fewer than two points.
            if (Count < 2) return null;
            double X = this.X;//X坐标
            double Y = this[0].Y;

            double D_X = 100;

            if (BWG != 0)
            {
                //测量钩子

                int p = BWG > 0 ? 100 : -100;
                // Half of 200, so the box centres on the hook label that DrawShow places at X+p/2;
                // w is half the label's text width.
                double w = SHX.GetWidth(BWG.ToString(), 150, 0.7) / 2;
                Box2D bf = new Box2D(X + p - w, Y - 190, X + p + w, Y - 40);
                if (bf.Intersection(pt))
                {
                    double a = 300;
                    TextBox tx = ThisTextBox((int)(a / 1.5), BWG.ToString(), (int)a, bf);
                    if (tx != null)
                    {
                        tx.Tag = -1;
                        tx.Leave += textBox_Leave;
                    }
                    return tx;
                }
            }

            for (int i = 0; i < Count - 1; i++)
            {
                if (i > 0)
                {
                    //在从第二段开始标记连接件
                    if (this[i].JType == JointType.套筒)
                    {
                        ZAN.DrawLineS(Color3ub.Red, new double[] { X, Y - 50, X, Y + 50 }, 80, false);
                    }
                    else if (this[i].JType == JointType.对焊)
                    {
                        ZAN.DrawCake(Color3ub.Red, new Point2D(X, Y, 0), 60);
                    }
                    else
                    {
                        ZAN.DrawString(Color3ub.Green, this[i].Length.ToString(), new Point2D(X + (X > this.X ? 0 : 100), Y + this[i].Length / 2, 0), 100, Math.PI / 2, 1, 0.7);
                    }
                }

                //显示段长度
                int Length = (int)Math.Round(this[i + 1].Y - Y, 0);
                double w = SHX.GetWidth(Length.ToString(), 200, 0.7) / 2;
                double TY = (this[i + 1].Y + Y) / 2;
                // The length label is rotated, so its text width spans Y around the segment
                // midpoint TY; the box runs from 250 to 50 left of X.
                Box2D bf = new Box2D(X - 250, TY - w, X - 50, TY + w);
                if (bf.Intersection(pt))
                {
                    double a = 400;
                    TextBox tx = ThisTextBox((int)(a / 1.5), Length.ToString(), (int)a, new Box2D(X - 150, TY - w / 2, X - 0, TY + w * 1.5));
                    if (tx != null)
                    {
                        tx.Tag = i;
                        tx.Leave += textBox_Leave;
                    }
                    return tx;
                }

                // Advances exactly as DrawShow does, so later boxes stay on their labels.
                Y = this[i + 1].Y;

                //寻找下一个点位
                if (i < Count - 2 && !this[i + 1].isZero)
                {
                    Y -= this[i + 1].Length;
                    X += D_X;
                    D_X *= -1;
                }

            }

            if (TWG != 0)
            {
                //测量钩子

                int p = TWG > 0 ? 100 : -100;
                double w = SHX.GetWidth(TWG.ToString(), 150, 0.7) / 2;
                Box2D bf = new Box2D(X + p - w, Y + 40, X + p + w, Y + 190);
                if (bf.Intersection(pt))
                {
                    double a = 300;
                    TextBox tx = ThisTextBox((int)(a / 1.5), TWG.ToString(), (int)a, bf);
                    if (tx != null)
                    {
                        tx.Tag = -2;
                        tx.Leave += textBox_Leave;
                    }
                    return tx;
                }
            }
            return null;
        }

        /// <summary>
        /// 对 某个筋 更改高度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_Leave(object sender, EventArgs e)
        {
            // The new top Y of the segment is its bottom point's Y plus the typed value minus the
            // bottom joint's Length. The top joint's Length is taken out only for the minimum
            // check, then added back. With points 0, 3000 (Length 500), 6000, typing 3500 for
            // segment 0 moves point 1 to 3500. Typing 4000 for segment 1 moves the top to 3000 +
            // 4000 − 500 = 6500, which draws as 2500–6500.
            TextBox t = (TextBox)sender;
            int ID = (int)t.Tag;
            // The cast truncates any fraction of the converted text.
            int L = (int)ZAN.CDbl(t.Text);//转化为整数

            // Hook values go to the fields rather than the properties, so Created fires once, at
            // the end.
            if (ID == -1)
            {
                //底部弯钩
                bwg = L;
            }
            else if (ID == -2)
            {
                twg = L;
            }
            else if (ID > -1 && ID < Count - 1)
            {
                //减去接头高度
                int L1 = 0;
                int L2 = 0;

                if (ID > 0) L1 = this[ID].Length;//筋上部的接头
                if (ID < Count - 2) L2 = this[ID + 1].Length;//筋下部的接头

                L -= L1 + L2;

                // Net lengths of 50 or less are ignored, though Created still runs.
                if (L > 50) this[ID + 1] = this[ID + 1].SetY(this[ID].Y + L + L2);

            }
            Created();//修改成功
        }

        /// <summary>
        /// 根据坐标信息设置箍筋信息
        /// </summary>
        /// <param name="J"></param>
        /// <param name="SB"></param>
        /// <param name="EB"></param>
        /// <returns></returns>
        public bool SetZbar(Z_Bar J, double SB, double EB)
        {
            // Applies only to bars of the same corner kind with at least one segment, and only
            // when EB lies strictly between Bottom and Top. It then fills J from the first point i
            // with SB < Y ≤ EB. Returns true even when no point falls in that range, leaving J
            // unchanged.
            if (J.isC != isC) return false;

            if (Count < 2) return false;

            if (YS[0].Y < EB && YS.Last().Y > EB)//找到 E结束高度 的位置
            {
                for (int i = 0; i < Count; i++)
                {
                    if (SB < this[i].Y && this[i].Y <= EB)
                    {
                        // With points 0, 3000 (Length 500), 6000, SB 2000 and EB 4000, i is 1.
                        // That gives SY 0, CY 3000, EY 6000 and the joint of point 1.
                        if (i == 1)
                        {
                            J.SY = (long)this[0].Y;//获取开始 筋为 顶部 第一个
                            J.CY = (long)this[1].Y;

                            if (Count > 2) J.EY = (long)this[2].Y;
                            else J.EY = (long)this[1].Y;

                            J.Joint = new Joint(this[1].JType, this[1].Length);
                        }
                        else
                        {
                            // Otherwise SY and CY both take the lowered start, Y − Length, and EY
                            // the next point. A match on the top point leaves J unchanged.
                            if (i < Count - 1)//还未到结束接头
                            {
                                int l = this[i].Length;
                                J.CY = (long)this[i].Y - l;
                                J.SY = (long)this[i].Y - l;
                                J.EY = (long)this[i + 1].Y;
                                J.Joint = new Joint(this[i].JType, this[i].Length);
                            }
                        }

                        break;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 尝试增加/修改一个接头
        /// </summary>
        /// <param name="y"></param>
        /// <param name="j"></param>
        /// <param name="l"></param>
        public void AddJeTou(double y, JointType j, int l)
        {
            // The joint must sit at least l + 50 above the bottom and 50 below the top. Anything
            // outside is ignored without calling Created.
            if (y < Bottom + l + 50 || y > Top - 50) return;//没有在筋的范围内

            ZuJinLinePoint zp = new ZuJinLinePoint(y, j, l);

            for (int i = 0; i < Count - 1; i++)
            {
                if (y >= this[i].Y && y <= this[i + 1].Y)
                {
                    // If the new joint would come within 50 of the lower point, measured with both
                    // points' CY and L2, it replaces that point's type and length but keeps its Y.
                    // The same test against the upper point replaces that one. Only otherwise is a
                    // new point inserted, which keeps YS in order.
                    if (zp.CY - this[i].CY - zp.L2 - this[i].L2 < 50)
                    {
                        this[i] = zp.SetY(this[i].Y);
                        Created();
                        return;
                    }

                    if (this[i + 1].CY - zp.CY - zp.L2 - this[i + 1].L2 < 50)
                    {
                        this[i + 1] = zp.SetY(this[i + 1].Y);
                        Created();
                        return;
                    }

                    YS.Insert(i + 1, zp);
                    Created();
                    return;
                }
            }
        }

        /// <summary>
        /// 选择对象
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool Select(Box2D e)
        {
            // Tests the box against the geometry DrawShow produces: hook lines and labels, then
            // each segment line and its length label. Returns true on the first hit.
            if (Count < 2) return false;
            double X = this.X;//X坐标
            double Y = this[0].Y;

            double D_X = 100;

            if (BWG != 0)
            {
                //测量钩子
                int p = BWG > 0 ? 200 : -200;
                int bj = BWG > 0 ? -20 : 20;
                if (e.Intersection(new Line2D(X + p, Y, X + bj, Y))) return true;

                double w = SHX.GetWidth(Math.Abs(BWG).ToString(), 150, 0.7) / 2;
                Box2D bf = new Box2D(X + p / 2 - w, Y - 190, X + p / 2 + w, Y - 40);
                if (e.Intersection(bf)) return true;
            }

            for (int i = 0; i < Count - 1; i++)
            {
                //段
                if (e.Intersection(new Line2D(X, Y, X, this[i + 1].Y))) return true;

                if (i > 0)
                {
                    //在从第二段开始标记连接件
                    if (this[i].JType == JointType.套筒)
                    {
                        ZAN.DrawLineS(Color3ub.Red, new double[] { X, Y - 50, X, Y + 50 }, 80, false);
                    }
                    else if (this[i].JType == JointType.对焊)
                    {
                        ZAN.DrawCake(Color3ub.Red, new Point2D(X, Y, 0), 60);
                    }
                    else
                    {
                        ZAN.DrawString(Color3ub.Green, this[i].Length.ToString(), new Point2D(X + (X > this.X ? 0 : 100), Y + this[i].Length / 2, 0), 100, Math.PI / 2, 1, 0.7);
                    }
                }

                //显示段长度
                int Length = (int)Math.Round(this[i + 1].Y - Y, 0);
                double w = SHX.GetWidth(Length.ToString(), 200, 0.7) / 2;
                Box2D bf = new Box2D(X - 150, (this[i + 1].Y + Y) / 2 - w, X - 150, (this[i + 1].Y + Y) / 2 + w);
                if (e.Intersection(bf)) return true;

                Y = this[i + 1].Y;

                //寻找下一个点位
                if (i < Count - 2 && !this[i + 1].isZero)
                {
                    Y -= this[i + 1].Length;
                    X += D_X;
                    D_X *= -1;
                }

            }

            if (TWG != 0)
            {
                //测量钩子
                int p = TWG > 0 ? 200 : -200;
                int bj = TWG > 0 ? -20 : 20;
                if (e.Intersection(new Line2D(X + p, Y, X + bj, Y))) return true;

                double w = SHX.GetWidth(Math.Abs(TWG).ToString(), 150, 0.7) / 2;
                Box2D bf = new Box2D(X + p / 2 - w, Y + 40, X + p / 2 + w, Y + 190);
                if (e.Intersection(bf)) return true;
            }
            return false;
        }

        /// <summary>
        /// 生成LISP语句
        /// </summary>
        /// <param name="fx"></param>
        /// <param name="fy"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        public string LispText(double fx, double fy, string layer)
        {
            // Builds AutoLISP ENTMAKE and command text for the bar, shifted by fx and fy, along
            // the same walk as DrawShow. With a single point the loop never runs and the result is
            // empty.
            if (YS == null || YS.Count == 0) return "";

            string str = "";

            double X = this.X;//X坐标
            double Y = this[0].Y;

            double D_X = 100;

            Color3ub color = isC ? Color3ub.Yellow : Color3ub.Wheat;

            if (BWG != 0)
            {
                //画钩子
                int p = BWG > 0 ? 200 : -200;
                int bj = BWG > 0 ? -20 : 20;
                ZAN.DrawLineS(color, new double[] { X + p, Y, X + bj, Y }, 40, false);
                ZAN.DrawString(Color3ub.Green, Math.Abs(BWG).ToString(), new Point2D(X + p / 2, Y - 190, 0), 150, 0, 1, 0.7);
            }

            //画筋
            for (int i = 0; i < Count - 1; i++)
            {
                //画筋段 +
                ZAN.DrawLineS(color, new double[] { X, Y, X, this[i + 1].Y }, 40, false);

                #region 输出LISP +
                // The first and last segments are exported with their hook as one polyline; a bar
                // of one segment gets both hooks on its one polyline.
                if (i == 0 && BWG != 0)
                {
                    // p and q are the bottom and top hook offsets. q is used only when this first
                    // segment is also the last and TWG is set; then all four points go out.
                    int p = BWG > 0 ? 200 : -200, q = TWG > 0 ? 200 : -200;
                    bool top = i == Count - 2 && TWG != 0;
                    Point2D[] pts = { new Point2D(X + p, Y, 0), new Point2D(X, Y, 0), new Point2D(X, this[i + 1].Y, 0), new Point2D(X + q, this[i + 1].Y, 0) };
                    str += LWPOLYLINE(fx, fy, 50, false, top ? pts : pts.Take(3).ToArray());
                    string tx = "(TWJIANZHU:KUOZHANZITI \"{0}\" {1} {2} \"J\" \"L\" \"\" 2.5 1.0 5.0 0 269)\r\n";//钩子
                    str += string.Format(tx, Math.Abs(BWG), X + p / 2 + fx, Y - 190 + fy);
                    if (top) str += string.Format(tx, Math.Abs(TWG), X + q / 2 + fx, this[i + 1].Y + 40 + fy);
                }
                else if (i == Count - 2 && TWG != 0)
                {
                    int p = TWG > 0 ? 200 : -200;
                    str += LWPOLYLINE(fx, fy, 50, false, new Point2D(X, Y, 0), new Point2D(X, this[i + 1].Y, 0), new Point2D(X + p, this[i + 1].Y, 0));
                    string tx = "(TWJIANZHU:KUOZHANZITI \"{0}\" {1} {2} \"J\" \"L\" \"\" 2.5 1.0 5.0 0 269)\r\n";//钩子
                    str += string.Format(tx, Math.Abs(TWG), X + p / 2 + fx, this[i + 1].Y + 40 + fy);
                }
                else
                {
                    str += LWPOLYLINE(fx, fy, 50, false, new Point2D(X, Y, 0), new Point2D(X, this[i + 1].Y, 0));
                }

                if (i > 0)
                {
                    // Only 套筒 and 对焊 joints are exported; other types add no LISP, while DrawShow
                    // labels their Length.
                    if (this[i].JType == JointType.套筒)
                    {
                        // A red polyline of width 129, spanning 80 either side of the joint.
                        str += LWPOLYLINE(fx, fy, 129, true, new Point2D(X, Y - 80, 0), new Point2D(X, Y + 80, 0));
                    }
                    else if (this[i].JType == JointType.对焊)
                    {
                        //画 斜线
                        string str1 = "(ENTMAKE (LIST (CONS 0 \"LWPOLYLINE\") \r\n" +
                                        "(CONS 100 \"AcDbEntity\") (CONS 100 \"AcDbPolyline\") (CONS 90 {1}) {2} (CONS 8 \"GJ\") " +
                                        "(CONS 62 {0}) (CONS 370 46) (CONS 48 0.0) (CONS 420 16711680) " +
                                        "(CONS 390 F) (CONS 43 0.0) (CONS 38 0.0) (CONS 210 (0.0 0.0 1.0))))\r\n";

                        string str2 = "";

                        // A red horizontal stroke from 41 left to 41 right of the joint, shifted
                        // like every other entity.
                        str2 += string.Format(" (CONS 10 ({0} {1})) (CONS 40 0.0) (CONS 41 0.0) (CONS 42 0.0) ", X + fx - 41, Y + fy);
                        str2 += string.Format(" (CONS 10 ({0} {1})) (CONS 40 0.0) (CONS 41 0.0) (CONS 42 0.0)", X + fx + 41, Y + fy);

                        // Group 90 is the polyline's vertex count, here its two points.
                        str += string.Format(str1, ZAN.LispColor(Color3ub.Red), 2, str2);
                    }
                }
                #endregion

                //显示段长度 +
                int Length = (int)Math.Round(this[i + 1].Y - Y, 0);
                // The length label goes through the TEXT command at X − 50, the same spot DrawShow
                // uses.
                string str3 = "(command \"text\" \"S\" \"TWJIANZHU\" \"J\" \"L\" (list {1} {2}) 150.0 0 \"{0}\")\r\n";
                str += string.Format(str3, Length, X - 50 + fx, (this[i + 1].Y + Y) / 2 + fy);

                Y = this[i + 1].Y;

                //寻找下一个点位
                if (i < Count - 2 && !this[i + 1].isZero)
                {
                    Y -= this[i + 1].Length;
                    X += D_X;
                    D_X *= -1;
                }

            }

            return str;
        }

        /// <summary>
        /// 生成LISP语句
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="isRed"></param>
        /// <param name="ps"></param>
        /// <returns></returns>
        private string LWPOLYLINE(double x, double y, double w, bool isRed, params Point2D[] ps)
        {
            // Emits one ENTMAKE list on layer GJ. Group 90 holds the vertex count, and each point
            // adds a group 10 vertex shifted by x, y with starting width w in group 40.
            string str = "(ENTMAKE (LIST (CONS 0 \"LWPOLYLINE\") (CONS 100 \"AcDbEntity\") (CONS 100 \"AcDbPolyline\")" +
                "(CONS 90 {1}) (CONS 8 \"GJ\") {2} (CONS 62 {0}) (CONS 370 46) (CONS 48 0.0) " +
                "(CONS 390 F) (CONS 43 0.0) (CONS 38 0.0) (CONS 210 (0.0 0.0 1.0))))\r\n";

            string str1 = "(CONS 10 ({0} {1})) (CONS 40 {2}) (CONS 41 0.0) (CONS 42 0.0) ";

            // Joint marks are red; bar pieces use the same yellow or wheat as DrawShow.
            string color = isRed ? ZAN.LispColor(Color3ub.Red) : isC ? ZAN.LispColor(Color3ub.Yellow) :
                ZAN.LispColor(Color3ub.Wheat);

            string str2 = "";
            foreach (Point2D p in ps)
            {
                str2 += string.Format(str1, p.X + x, p.Y + y, w);
            }

            return string.Format(str, color, ps.Length, str2);
        }



    }
}
