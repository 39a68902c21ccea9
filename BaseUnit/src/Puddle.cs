/*
 * Puddle is an editable plan entity for a pit. It keeps its bottom size, side widths and depth in
 * one PuddleData and draws them in local coordinates with numbered dimension texts. Edits to those
 * texts (ReceiveInput) and grip drags are written back into that same data. Draw passes an
 * EditText number before each editable text, and ReceiveInput switches on that same number as its
 * data, so the two numberings must stay in step. Menu commands create a pit from two picked
 * corners and turn selected pits into merged 3D solids through ToSolid and PuddleSolid.Merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BaseLib;
using Grand;
using Snow;
using Text = Grand.Text;

namespace BaseUnit
{
    public class Puddle : Entity
    {
        private PuddleData myData = new PuddleData();

        public Puddle()
        {
        }

        /// <summary>
        /// pt is the lower-left bottom corner and xw, yw the bottom sizes. Depth starts at 1000,
        /// the widths numbered 1 and 2 at 500, and those numbered 3 and 4 at 1000.
        /// </summary>
        public Puddle(Point2d pt, int xw, int yw)
        {
            myData.Angle = 0;
            myData.Point = pt;
            myData.Height = 1000;
            myData.xLong = xw;
            myData.yLong = yw;
            myData.xWith_1 = 500;
            myData.xWith_2 = 500;
            myData.xWith_3 = 1000;
            myData.xWith_4 = 1000;
            myData.yWith_1 = 500;
            myData.yWith_2 = 500;
            myData.yWith_3 = 1000;
            myData.yWith_4 = 1000;
        }

        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // A 16-bit zero sits between the base entity data and the pit data; ReadFiele reads
            // and discards it, so both methods must keep this order.
            f.WriteInt16(0);
            myData.WriteFiele(f);
        }

        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadInt16();
            myData = new PuddleData(f);
        }

        public override void Transform(Matrax3d m)
        {
            // Only the insertion point and angle change; the sizes are untouched, so a scaling
            // matrix does not resize the pit.
            myData.Point = myData.Point.Transform(m);
            myData.Angle = m.TAngle(myData.Angle);
        }

        public override void Draw(Geometry g)
        {
            // Everything below is drawn in the pit's local frame, with the origin at Point and the
            // x axis turned by Angle; PopMatrix at the end restores the caller's frame.
            g.PushMatrix();
            g.Translated(myData.Point.To3d());
            g.Rotated(Vector3d.ZAxis, myData.Angle);
            g.DrawPolyline(myData.GetBox(), true);
            // GetPoints(0) must yield at least eight points: the first four and the last four form
            // two closed outlines, and the four lines after them join matching corners.
            Point2d[] p3 = myData.GetPoints(0).Select(p => p.To2d()).ToArray();
            g.DrawPolyline(new[] {p3[0], p3[1], p3[2], p3[3]}, true);
            g.DrawPolyline(new[] {p3[4], p3[5], p3[6], p3[7]}, true);
            g.DrawLine(p3[0], p3[4]);
            g.DrawLine(p3[1], p3[5]);
            g.DrawLine(p3[2], p3[6]);
            g.DrawLine(p3[3], p3[7]);
            DimType d = new DimType();
            d.StartOff = 0;
            d.ArrowType = 1;
            d.LineLen = 0;
            // X dimensions lie on y = yLong/2 and run outward from both ends of the bottom:
            // indexes 0 and 1 left of x = 0, indexes 2 and 3 right of x = xLong. With the default
            // widths the first one spans x = -1500 to -500 and reads 1000.
            Point2d p12 = new Point2d(-myData.xWith_1 - myData.xWith_3, myData.yLong*0.5);
            Point2d p22 = new Point2d(-myData.xWith_1, p12.Y);
            // In the X chain, numbers 0 to 3 select xWith_3, xWith_1, xWith_2 and xWith_4 in
            // ReceiveInput.
            g.EditText(0);
            Geometry.DrawRotatedDim(g, d, p12, p22, p22, myData.xWith_3.ToString(), 0);
            p12 = p22;
            p22 = new Point2d(0, p12.Y);
            g.EditText(1);
            Geometry.DrawRotatedDim(g, d, p12, p22, p22, myData.xWith_1.ToString(), 0);
            p12 = new Point2d(myData.xLong, p12.Y);
            p22 = new Point2d(p12.X + myData.xWith_2, p12.Y);
            g.EditText(2);
            Geometry.DrawRotatedDim(g, d, p12, p22, p22, myData.xWith_2.ToString(), 0);
            p12 = p22;
            p22.X = p22.X + myData.xWith_4;
            g.EditText(3);
            Geometry.DrawRotatedDim(g, d, p12, p22, p22, myData.xWith_4.ToString(), 0);
            // Y
            const double a = Math.PI / 2;
            // The Y chain repeats this along x = xLong/2 with the dimensions turned by a right
            // angle; numbers 4 to 7 select yWith_3, yWith_1, yWith_2 and yWith_4.
            p12 = new Point2d(myData.xLong*0.5, -myData.yWith_1 - myData.yWith_3);
            p22 = new Point2d(p12.X, -myData.yWith_1);
            g.EditText(4);
            Geometry.DrawRotatedDim(g, d, p12, p22, p22, myData.yWith_3.ToString(), a);
            p12 = p22;
            p22.Y = p22.Y + myData.yWith_1;
            g.EditText(5);
            Geometry.DrawRotatedDim(g, d, p12, p22, p22, myData.yWith_1.ToString(), a);
            p12 = new Point2d(p12.X, myData.yLong);
            p22 = new Point2d(p12.X, p12.Y + myData.yWith_2);
            g.EditText(6);
            Geometry.DrawRotatedDim(g, d, p12, p22, p22, myData.yWith_2.ToString(), a);
            p12 = p22;
            p22.Y = p22.Y + myData.yWith_4;
            g.EditText(7);
            Geometry.DrawRotatedDim(g, d, p12, p22, p22, myData.yWith_4.ToString(), a);
            // Three labels share the bottom centre: the "h=" prefix aligned to its right, the
            // depth (number 8) and the "xLong x yLong" size text (number 9).
            g.DrawString("h=", new Point3d(myData.xLong*0.5, myData.yLong*0.5, 0), 200, 0, 0.6,
                (int) Text.AlignmentPoints.中间靠右);
            g.EditText(8);
            g.DrawString(myData.Height.ToString(), new Point3d(myData.xLong*0.5, myData.yLong*0.5, 0),
                150, 0, 0.6, 0);
            g.EditText(9);
            g.DrawString(myData.xLong + "x" + myData.yLong,
                new Point3d(myData.xLong*0.5, myData.yLong*0.5, 0), 150, 0, 0.6,
                9);
            g.PopMatrix();
        }

        public override bool ReceiveInput(string txt, object data)
        {
            // ReceiveInput returns false only for a depth under 50 or a size that does not give
            // two values of at least 100. Every other path returns true, including paths that
            // change nothing.
            int a = (int) data;
            txt = txt.Trim();
            bool b = false;
            // A leading "=" sets all four widths of the edited group instead of one side.
            if (txt.StartsWith("="))
            {
                b = true;
                txt = txt.Substring(1, txt.Length - 1);
            }
            if (a >= 0 && a <= 7)
            {
                int r = 0;
                // Outer widths also accept a slope angle "a=deg" or a slope length "l=len", which
                // are turned into a horizontal width using the current depth. Inner widths (1, 2,
                // 5, 6) ignore such input and change nothing.
                if (System.Text.RegularExpressions.Regex.IsMatch(txt, @"[aALl]\s*=\s*\d+"))
                {
                    if (a == 1 || a == 2 || a == 5 || a == 6)
                    {
                        return true;
                    }
                    var mat = System.Text.RegularExpressions.Regex.Match(txt, @"(?<B>[aALl])\s*=\s*(?<A>\d+)");
                    int aat = Math.Abs((int) Grand.Text.Val(mat.Groups["A"].Value));
                    string ttt = mat.Groups["B"].Value.ToLower();
                    if (ttt == "a")
                    {
                        // Angles outside 30 to 90 degrees change nothing. Otherwise the width is
                        // depth / tan(angle): depth 1000 at 60 degrees gives 1000 / 1.732,
                        // truncated to 577.
                        if (aat < 30 || aat > 90)
                        {
                            return true;
                        }
                        double td = aat;
                        td = td.d2r();
                        td = StaticMath.Tan(td);
                        double bd = myData.Height;
                        bd /= td;
                        r = (int) bd;
                    }
                    else if (ttt == "l")
                    {
                        // The length must lie between the depth and twice the depth. Outside that
                        // range r stays 0 and is still written below. Inside it, r is the other
                        // leg: depth 1000 with l=1250 gives sqrt(1562500 - 1000000) = 750.
                        if (aat < myData.Height || aat > myData.Height * 2)
                        {
                            r = 0;
                        }
                        else
                        {
                            r = (int) StaticMath.Sqrt(aat*aat - myData.Height*myData.Height);
                        }
                    }
                }
                else
                {
                    r = (int) Grand.Text.Val(txt);
                }
                if (b)
                {
                    // An inner index (1, 2, 5, 6) sets all four inner widths; any other index sets
                    // all four outer widths.
                    if (a == 1 || a == 2 || a == 5 || a == 6)
                    {
                        myData.xWith_1 = r;
                        myData.xWith_2 = r;
                        myData.yWith_1 = r;
                        myData.yWith_2 = r;
                    }
                    else
                    {
                        myData.xWith_3 = r;
                        myData.xWith_4 = r;
                        myData.yWith_3 = r;
                        myData.yWith_4 = r;
                    }
                }
                else
                {
                    switch (a)
                    {
                        case 0:
                            myData.xWith_3 = r;
                            break;
                        case 1:
                            myData.xWith_1 = r;
                            break;
                        case 2:
                            myData.xWith_2 = r;
                            break;
                        case 3:
                            myData.xWith_4 = r;
                            break;
                        case 4:
                            myData.yWith_3 = r;
                            break;
                        case 5:
                            myData.yWith_1 = r;
                            break;
                        case 6:
                            myData.yWith_2 = r;
                            break;
                        case 7:
                            myData.yWith_4 = r;
                            break;
                    }
                }
                return true;
            }
            if (a == 8)
            {
                int r = (int)Grand.Text.Val(txt);
                if (r < 50)
                {
                    return false;
                }
                myData.Height = r;
            }
            else if (a == 9)
            {
                // The first number becomes xLong and the second becomes yLong.
                uint[] r = UtilityB.GetUInt(ref txt);
                if (r == null || r.Length < 2 || r[0] < 100 || r[1] < 100)
                {
                    return false;
                }
                myData.xLong = (int) r[0];
                myData.yLong = (int)r[1];
            }
            return true;
        }

        // 获取/移动夹点
        public override void GetGripPoints(List<Grip> grips)
        {
            // The grips are the four GetBox corners, taken to world coordinates by the same
            // translate-then-rotate frame that Draw uses. Each grip carries its corner index as
            // data, which MoveGripPoints reads back.
            Matrax3d m = Matrax3d.CreateTranslated(myData.Point.To3d().ToVector());
            m *= Matrax3d.CreateRotate(Vector3d.ZAxis, myData.Angle);
            var bx = myData.GetBox();
            grips.Add(new Grip(this, (m*bx[0].To3d()), 0));
            grips.Add(new Grip(this, (m*bx[1].To3d()), 1));
            grips.Add(new Grip(this, (m*bx[2].To3d()), 2));
            grips.Add(new Grip(this, (m*bx[3].To3d()), 3));
        }

        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            // Index 0 moves the whole pit, 1 changes xLong, 3 changes yLong and 2 changes both.
            // The drag is projected onto the pit's own axes, so at angle 0 dragging grip 2 by
            // (200, 50) adds 200 to xLong and 50 to yLong.
            int idx = (int)g.Data;
            if (idx == 0)
            {
                myData.Point += offset;
            }
            if (idx == 1 || idx == 2)
            {
                Vector2d xu = new Vector2d(1, 0).Rotate(myData.Angle);
                double dx = xu*offset.To2d();
                int max = myData.xLong + (int) dx;
                // The new size is kept only if it stays above 100; otherwise that axis keeps its
                // old size.
                if (max > 100)
                {
                    myData.xLong = max;
                }
            }
            if (idx == 2 || idx == 3)
            {
                Vector2d xu = new Vector2d(0, 1).Rotate(myData.Angle);
                double dx = xu*offset.To2d();
                int max = myData.yLong + (int) dx;
                if (max > 100)
                {
                    myData.yLong = max;
                }
            }
        }

        public PuddleSolid ToSolid()
        {
            return new PuddleSolid(myData.ToSolid());
        }

        #region 菜单命令
        /// <summary>
        /// 插入集水坑: the pit bottom from two corners. Cancelling either pick adds nothing.
        /// </summary>
        public static void __DrawPuddle(Editor e)
        {
            PromptPointResult p1 = e.GetPoint("指定坑底角点");
            if (p1.Status != PromptStatus.OK) return;
            PromptPointResult p2 = e.GetPoint("指定对角点", p1.Value);
            if (p2.Status != PromptStatus.OK) return;
            // Sizes are truncated to whole units, and the lower-left of the two picks becomes the
            // insertion point, so the corners may be picked in any order. Sizes under 100 add
            // nothing.
            int xw = (int)Math.Abs(p2.Value.X - p1.Value.X);
            int yw = (int)Math.Abs(p2.Value.Y - p1.Value.Y);
            if (xw < 100 || yw < 100) return;
            Puddle pd = new Puddle(new Point2d(Math.Min(p1.Value.X, p2.Value.X), Math.Min(p1.Value.Y, p2.Value.Y)), xw, yw);
            e.StartRecord();
            e.AddEntity(pd, true);
            e.EndRecord();
        }

        /// <summary>
        /// 集水坑三维: the picked pits as solids; pits whose solids overlap are merged into one.
        /// </summary>
        public static void __DrawPuddleSolid(Editor e)
        {
            PromptEntitySResult r = e.SelectEntityS("选择集水坑", en => en is Puddle);
            if (r.Status != PromptStatus.OK) return;
            List<PuddleSolid> ss = new List<PuddleSolid>();
            foreach (Entity en in r.Value)
            {
                PuddleSolid s = ((Puddle)en).ToSolid();
                // Any stops at the first existing solid whose Merge succeeds, so each pit joins at
                // most one solid. A pit touching two earlier solids joins only the first of them,
                // and those two stay separate.
                if (!ss.Any(a => a.Merge(s))) ss.Add(s);
            }
            e.StartRecord();
            foreach (PuddleSolid s in ss) e.AddEntity(s, true);
            e.EndRecord();
            e.ClearSeleEntityS();
        }
        #endregion
    }
}
