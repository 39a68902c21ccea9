/*
 * Records vector drawing calls as a compact byte stream of opcodes and replays it either into
 * another EImage or onto a GDI+ Graphics. Each drawing method transforms its points by the current
 * matrix at record time, appends an opcode and its operands to Datas, and widens Bound. Stored
 * coordinates are therefore already final, and Width/Height reflect the transformed extents. Color
 * and line width are written only when they change, so every reader starts from white at width 1.
 * Opcodes 7 (stroke) and 9 (fill) open a block of sub-commands (0 end with close flag, 1 move, 2
 * line, 3 Bezier) that readers consume until sub-command 0. GetData wraps the stream in an 11-byte
 * header plus a trailing 0, and the static Draw renders that form straight from a byte array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO.Compression;
using System.Linq;

namespace Grand
{
    /// <summary>
    /// Holds drawing state (matrix, color, width) alongside the recorded stream; the state only
    /// affects how later calls are encoded, never what is already written.
    /// </summary>
    public class EImage
    {
        /// <summary>
        /// Current transform, applied to points as they are recorded; changing it later does not
        /// move points already in the stream.
        /// </summary>
        private MatrixF Matrix;
        /// <summary>
        /// Saved matrices for PushMatrix/PopMatrix; every Pop needs an earlier Push, since
        /// Stack.Pop throws InvalidOperationException on an empty stack.
        /// </summary>
        private Stack<MatrixF> MatrixStack;
        /// <summary>
        /// Last color written to the stream as ARGB, used to skip redundant opcode 1 records; it
        /// starts white to match what every reader assumes.
        /// </summary>
        private int Color;
        /// <summary>
        /// Last width written, playing the same role for opcode 2.
        /// </summary>
        private float lineWidth;
        /// <summary>
        /// The command stream; its Position is the write point, which the readers save and restore
        /// around replay so recording can continue afterwards.
        /// </summary>
        private FStream Datas;
        /// <summary>
        /// Running extents of all transformed points; Draw(EImage) uses its X1/Y1 corner to shift
        /// replayed content to the origin.
        /// </summary>
        private Boundf Bound;
        public EImage()
        {
            Matrix = MatrixF.Identity;
            MatrixStack = new Stack<MatrixF>();
            Color = System.Drawing.Color.White.ToArgb();
            lineWidth = 1;
            Datas = new FStream();
            Bound = Boundf.Infinity();
        }
        public EImage(byte[] bs)
        {
            Matrix = MatrixF.Identity;
            MatrixStack = new Stack<MatrixF>();
            Color = System.Drawing.Color.White.ToArgb();
            lineWidth = 1;
            Datas = new FStream();
            Bound = Boundf.Infinity();
            // Datas is replaced by a stream over the given bytes; Color, lineWidth and Bound keep
            // their defaults and are not rebuilt from the loaded commands.
            Datas = new FStream(bs);
        }
        public float Width
        {
            get
            {
                // An empty bound means no point was recorded, so 0 is reported rather than
                // whatever size the initial bound holds.
                if (this.Bound.IsEmpty)
                    return 0;
                else
                    return this.Bound.Width;
            }
        }
        public float Height
        {
            get
            {
                if (this.Bound.IsEmpty)
                    return 0;
                else
                    return this.Bound.Height;
            }
        }

        /// <summary>
        /// Saves the current matrix so a group of transforms can be undone by PopMatrix.
        /// </summary>
        public void PushMatrix()
        {
            MatrixStack.Push(Matrix);
        }
        public void PopMatrix()
        {
            Matrix = MatrixStack.Pop();
        }
        /// <summary>
        /// Each transform is multiplied on the left of the current matrix, so the order of
        /// Translate, Scale and Rotate calls changes the result.
        /// </summary>
        public void Translate(float dx, float dy)
        {
            Matrix = MatrixF.Translation(dx, dy) * Matrix;
        }
        public void Scale(float sx, float sy)
        {
            Matrix = MatrixF.Scale(sx, sy) * Matrix;
        }
        public void Rotate(float angle)
        {
            Matrix = MatrixF.Rotation(angle) * Matrix;
        }

        public void SetColor(int color)
        {
            // Writes opcode 1 plus the Int32 only on change; e.g. two SetColor(red) calls produce
            // one record, and SetColor(white) on a fresh image produces none.
            if (this.Color != color)
            {
                this.Datas.WriteByte(1);
                this.Datas.WriteInt32(color);
                this.Color = color;
            }
        }
        public void SetColor(System.Drawing.Color color)
        {
            SetColor(color.ToArgb());
        }
        public void LineWidth(float width)
        {
            // Opcode 2 followed by a float, written only when the width differs from the last one
            // recorded.
            if (lineWidth != width)
            {
                Datas.WriteByte(2);
                Datas.WriteFloat(width);
                lineWidth = width;
            }

        }
        /// <summary>
        /// Opcode 3 with the transformed point; readers keep it as the current point for a
        /// following LineTo.
        /// </summary>
        public void MoveTo(float x, float y)
        {
            Pointf ptf = Matrix * new Pointf(x, y);
            this.Datas.WriteByte(3);
            this.Datas.WritePointf(ptf);
            this.Bound.Add(ptf);
        }

        /// <summary>
        /// Opcode 4 draws from the previous current point to this one, and readers then make this
        /// point current.
        /// </summary>
        public void LineTo(float x, float y)
        {
            Pointf ptf = Matrix * new Pointf(x, y);
            this.Datas.WriteByte(4);
            this.Datas.WritePointf(ptf);
            this.Bound.Add(ptf);
        }

        /// <summary>
        /// Opcode 5 carries both endpoints and leaves the current point used by MoveTo/LineTo
        /// untouched.
        /// </summary>
        public void DrawLine(float x1, float y1, float x2, float y2)
        {
            Pointf p1 = Matrix * new Pointf(x1, y1);
            Pointf p2 = Matrix * new Pointf(x2, y2);
            this.Bound.Add(p1);
            this.Bound.Add(p2);
            this.Datas.WriteByte(5);
            this.Datas.WritePointf(p1);
            this.Datas.WritePointf(p2);
        }
        /// <summary>
        /// Segment i runs from pts[i] to pts[i+1] and uses bulges[i]; a nonzero bulge turns that
        /// segment into an arc.
        /// </summary>
        public void DrawLines(IList<Pointf> pts, IList<float> bulges,bool close)
        {
            // Fewer than two points records nothing.
            if (pts == null || pts.Count < 2)
                return;
            // b becomes true at the first nonzero bulge; null or all-zero bulges take the plain
            // polyline encoding.
            bool b = false;
            if (bulges != null)
            {
                for (int i = 0; i < bulges.Count; i++)
                {
                    if (bulges[i] != 0)
                    {
                        b = true;
                        break;
                    }
                }
            }
            if (!b)
            {
                this.Datas.WriteByte(6);
                // The count is stored as UInt16, so readers expect at most 65535 points.
                this.Datas.WriteUInt16((ushort)pts.Count);
                this.Datas.WriteBool(close);
            
                for (int i = 0; i < pts.Count; i++)
                {
                    Pointf ptf = Matrix * pts[i];
                    this.Bound.Add(ptf);
                    this.Datas.WritePointf(ptf);
                }

            }
            if (b)
            {
                // Bulged polylines are written as a stroke block: a move, then lines and Bezier
                // runs, then an end record.
                Datas.WriteByte(7);

                this._MoveTo(pts[0]);
                int count;
                // Closing adds one iteration for the segment from the last point back to pts[0],
                // so bulges then needs pts.Count entries instead of pts.Count - 1. E.g. 4 points
                // closed: i runs 1..4, and at i = 4 end maps to 0.
                if(!close)
                    count = pts.Count ;
                else
                    count = pts.Count +1;
                for (int i = 1; i < count ; i++)
                {
                    int end = i == pts.Count ? 0 : i;
                    // A straight closing segment writes no line; the close flag in the end record
                    // closes the figure instead.
                    if (bulges[i - 1] == 0)
                    {
                        if (end == i)
                            this._LineTo(pts[end]);
                    }
                    else
                    {
                        // The arc between the two endpoints becomes Bezier control points; a
                        // negative bulge makes _BezierTo read them backwards.
                        Arcf arc = new Arcf(pts[i-1], pts[end], bulges[i - 1]);
                        Pointf[] bz = arc.Bezier();
                        this._BezierTo(bz, bulges[i - 1] < 0);
                    }
                }
                // Terminates the block so readers stop consuming sub-commands.
                this._EndTo(close);
            }
        }
        /// <summary>
        /// Sub-command 1, valid only inside a 7 or 9 block, where 1 to 3 mean move, line and Bezier
        /// rather than color, width and MoveTo.
        /// </summary>
        private void _MoveTo(Pointf pt)
        {
            Datas.WriteByte(1);
            Pointf ptf = Matrix * pt;
            Datas.WritePointf(ptf);
            Bound.Add(ptf);
        }
        private void _LineTo(Pointf pt)
        {
            Datas.WriteByte(2);
            Pointf ptf = Matrix * pt;
            Datas.WritePointf(ptf);
            Bound.Add(ptf);
        }
        /// <summary>
        /// Sub-command 3: a byte count, then that many points. One end of pts is taken to be the
        /// current point and is not written, which is why callers pass a placeholder at index 0.
        /// </summary>
        private void _BezierTo(IList<Pointf> pts, bool fan)
        {
            Datas.WriteByte(3);
            this.Datas.WriteByte((byte)(pts.Count-1));
            // With fan the list is read backwards from its second-to-last element, so the last
            // element is treated as the current point; e.g. p0..p3 writes p2, p1, p0.
            if (fan)
            {
                for (int i = pts.Count - 2; i >= 0; i--)
                {
                    Pointf ptf = Matrix * pts[i];
                    this.Datas.WritePointf(ptf);
                    Bound.Add(ptf);
                }
            }
            else
            {
                for (int i = 1; i < pts.Count; i++)
                {
                    Pointf ptf = Matrix * pts[i];
                    this.Datas.WritePointf(ptf);
                    Bound.Add(ptf);
                }
            }

        }
        /// <summary>
        /// Sub-command 0 ends the block; the bool tells readers whether to close the figure.
        /// </summary>
        private void _EndTo(bool close)
        {
            this.Datas.WriteByte(0);
            this.Datas.WriteBool(close);
        }
        /// <summary>
        /// Takes the ellipse Bezier points produced by GraphicsPath.AddEllipse around the origin
        /// and shifts them by the center; the matrix is not applied here.
        /// </summary>
        private Pointf[] _getCircle(Pointf cpt, float r)
        {
            Pointf[] pts = null;
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddEllipse(-r, -r, r * 2, r * 2);
                pts = new Pointf[path.PathData.Points.Length];
                for (int i = 0; i < path.PathData.Points.Length; i++)
                {
                    PointF p = path.PathData.Points[i];
                    pts[i] = new Pointf(p.X + cpt.X, p.Y + cpt.Y);
                }
            }
            return pts;
        }

        public void DrawCircle(Pointf cpt, float r, int mod = 0)
        {
            // mod above 2 draws a regular polygon with mod vertices; 0, 1 or 2 draws a circle as
            // Bezier opcode 8.
            if (mod > 2)
            {
                Datas.WriteByte(6);
                Datas.WriteUInt16((ushort)mod);
                Datas.WriteBool(true);

                // a is the step angle between vertices. For odd mod the start is rotated by a -
                // pi/2, so mod 3 gives vertices at 30, 150 and 270 degrees. Even mod starts at 0,
                // so mod 4 gives 0, 90, 180 and 270.
                var a = Math.PI * 2 / mod;
                var c = 0.0d;
                if(mod %2 >0)
                {
                    c = c + (a - Math.PI /2);
                }
                for (int i = 0; i < mod; i++)
                {
                    // Vertices are computed in local coordinates and transformed afterwards, so a
                    // non-uniform Scale stretches the polygon.
                    var n =Matrix * new Pointf((float)(cpt.X + Math.Cos(c) * r) , (float)(cpt.Y + Math.Sin(c) * r ));
                    Bound.Add(n);
                    Datas.WritePointf(n);
                    c += a;
                }
            }
            else
            {
                Pointf[] pts = _getCircle(cpt, r);
                // Arc points written through _DrawArc are added to Bound.
                _DrawArc(pts);
            }
        }
        public void FillCircle(Pointf cpt, float r)
        {
            Pointf[] pts = _getCircle(cpt, r);
            // Fill block 9: moves to the first ellipse point, writes the rest as one Bezier run
            // (index 0 skipped by _BezierTo), then closes.
            this.Datas.WriteByte(9);
            this._MoveTo(pts[0]);
            this._BezierTo(pts,false);
            this._EndTo(true);
        }

        public void DrawArc(Pointf cpt, float r, float start, float end)
        {
            Arcf arc = new Arcf(cpt, r, start, end);
            Pointf[] pts = arc.Bezier();
            _DrawArc(pts);
        }
        /// <summary>
        /// Opcode 8 is followed by a one-byte count, so at most 255 points fit. The points are
        /// transformed and added to the bounds.
        /// </summary>
        private void _DrawArc(Pointf[] pts)
        {
            Datas.WriteByte(8);
            Datas.WriteByte((byte)(pts.Length));
            for (int i = 0; i < pts.Length; i++)
            {
                Pointf ptf = Matrix * pts[i];
                Datas.WritePointf(ptf);
                Bound.Add(ptf);
            }
        }
        /// <summary>
        /// Converts a GraphicsPath into 7 or 9 blocks, one per figure, from its PathPointType
        /// bytes: 0 start, 1 line, 3 Bezier, with 0x80 added on the point that closes a subpath.
        /// </summary>
        public void _dealPath(GraphicsPath path,byte cn)
        {
            // bl is true while a figure has segments that still need an end record.
            bool bl = false;
            PointF[] pts = path.PathData.Points;
            byte[] bts = path.PathData.Types;
            for (int i = 0; i < bts.Length; i++)
            {
                if(bts[i]==0)
                {
                    // A new start point ends any still-open previous figure unclosed before cn
                    // opens the next block.
                    if (bl)
                    {
                        this._EndTo(false);
                        bl = false;
                    }
                    this.Datas.WriteByte(cn);
                    this._MoveTo((Pointf)pts[i]);
                }
                else if(bts[i]==1)
                {
                    this._LineTo((Pointf)pts[i]);
                    bl = true;
                }
                else if(bts[i]==0x81)
                {
                    // 0x81 is a line that closes its subpath, so the block ends closed.
                    this._LineTo((Pointf)pts[i]);
                    this._EndTo(true);
                    bl = false;
                }else if(bts[i]==3)
                {
                    List<Pointf> ptfs = new List<Pointf>();
                    // The default first element stands in for the current point that _BezierTo
                    // skips.
                    ptfs.Add(new Pointf());
                    bool iclose = false;
                    // Collects consecutive Bezier points into one run, with i following j so the
                    // outer loop resumes after it. A non-Bezier type breaks with i one before it;
                    // after a 0x83 the outer loop's next index is that entry, which matches no
                    // branch and is skipped. E.g. types 0,3,3,3,1: the run takes indices 1 to 3,
                    // then the line at 4 is handled normally.
                    for (int j = i; j < bts.Length; j++)
                    {
                        if(bts[j]==3)
                        {
                            ptfs.Add((Pointf)pts[j]);
                            bl = true;
                        }
                        else if(bts[j]== 0x83)
                        {
                            ptfs.Add((Pointf)pts[j]);
                            bl = true;
                            iclose = true;
                            break;
                        }
                        else
                        {
                            break;
                        }
                        i = j;
                    }
                    this._BezierTo(ptfs, false);
                    if (iclose)
                    {
                        this._EndTo(true);
                        bl = false;
                    }
                }
            }
            // A figure still open at the end of the path gets its end record.
            if(bl)
            {
                this._EndTo(false);
            }
        }
        public void DrawPath(GraphicsPath path)
        {
            this._dealPath(path,7);
        }
        public void FillPath(GraphicsPath path)
        {
            this._dealPath(path, 9);
        }

        /// <summary>
        /// Shifts every point by -Bound.X1/-Bound.Y1 so the content's bounding corner lands at g's
        /// origin before g's own matrix applies; nothing is replayed when no point was recorded.
        /// </summary>
        public void Draw(EImage g)
        {
            if (Bound.IsEmpty)
                return;
            // The stream only holds changes from white and width 1, so g is put in that state
            // first; these calls write to g only if g currently differs.
            g.SetColor(System.Drawing.Color.White.ToArgb());
            g.LineWidth(1);
            // The read position is saved and restored so later recording appends where it left
            // off.
            long pos = Datas.Position;
            Datas.Position = 0;
            while (Datas.Position < Datas.Length)
            {
                int cmd = Datas.ReadByte();
                if (cmd == 0)
                {
                    break;
                }

                else if (cmd == 1)
                {
                    g.SetColor(Datas.ReadInt32());
                }
                else if (cmd == 2)
                {
                    g.LineWidth(Datas.ReadFloat());
                }
                else if (cmd == 3)
                {
                    // Points are re-recorded through g's methods, which apply g's matrix and widen
                    // g's bound.
                    float x = Datas.ReadFloat() - Bound.X1;
                    float y = Datas.ReadFloat() - Bound.Y1;
                    g.MoveTo(x, y);

                }
                else if (cmd == 4)
                {
                    float x = Datas.ReadFloat() - Bound.X1;
                    float y = Datas.ReadFloat() - Bound.Y1;
                    g.LineTo(x, y);
                }
                else if (cmd == 5)
                {
                    float x1 = Datas.ReadFloat() - Bound.X1;
                    float y1 = Datas.ReadFloat() - Bound.Y1;
                    float x2 = Datas.ReadFloat() - Bound.X1;
                    float y2 = Datas.ReadFloat() - Bound.Y1;
                    g.DrawLine(x1, y1, x2, y2);
                }
                else if (cmd == 6)
                {
                    int len = Datas.ReadUInt16();
                    bool b = Datas.ReadBool();
                    var pts = new Pointf[len];
                    for (int i = 0; i < len; i++)
                    {
                        float x = Datas.ReadFloat() - Bound.X1;
                        float y = Datas.ReadFloat() - Bound.Y1;
                        pts[i] = new Pointf(x, y);
                    }
                    g.DrawLines(pts, null,b);
                }
                else if (cmd == 7 || cmd == 9)
                {
                    // The block opcode is copied straight into g's stream, and sub-commands are
                    // re-encoded with g's helpers until sub-command 0.
                    g.Datas.WriteByte((byte)cmd);
                    while (true)
                    {
                        int cmd2 = Datas.ReadByte();
                        if (cmd2 == 0)
                        {
                            g._EndTo(Datas.ReadBool());
                            break;
                        }
                        else if (cmd2 == 1)
                        {
                            float x = Datas.ReadFloat() - Bound.X1;
                            float y = Datas.ReadFloat() - Bound.Y1;
                            g._MoveTo(new Pointf(x, y));
                        }
                        else if (cmd2 == 2)
                        {
                            float x = Datas.ReadFloat() - Bound.X1;
                            float y = Datas.ReadFloat() - Bound.Y1;
                            g._LineTo(new Pointf(x, y));
                        }
                        else if (cmd2 == 3)
                        {
                            int counts = Datas.ReadByte();
                            // Slot 0 stays default because _BezierTo does not write the first
                            // point.
                            Pointf[] pts = new Pointf[counts + 1];
                            for (int i = 1; i < pts.Length; i++)
                            {
                                float x = Datas.ReadFloat() - Bound.X1;
                                float y = Datas.ReadFloat() - Bound.Y1;
                                pts[i] = new Pointf(x, y);
                            }
                            g._BezierTo(pts, false);
                        }
                    }
                }
                else if (cmd == 8)
                {
                    // Opcode 8 counts fit in one byte; the offset is applied after each raw point
                    // is read.
                    int len = Datas.ReadByte();
                    var pts = new Pointf[len];
                    for (int i = 0; i < len; i++)
                    {
                        pts[i] = Datas.ReadPointf();
                        pts[i].X -= Bound.X1;
                        pts[i].Y -= Bound.Y1;
                    }
                    g._DrawArc(pts);
                }
                else
                {
                    throw new Exception($"绘图命令错误:{cmd}");
                }
            }
            Datas.Position = pos;
        }
        /// <summary>
        /// Renders the stream onto a GDI+ Graphics, mapping every stored point to x * xZ + moveX
        /// and y * yZ + moveY.
        /// </summary>
        public void Draw(Graphics g, float moveX, float moveY, float xZ, float yZ)
        {
            // Clones are needed because the stock Pens.White cannot be modified. pa strokes
            // shapes; pb is used only for MoveTo/LineTo segments.
            var pa = (Pen)Pens.White.Clone();
            var pb = (Pen)Pens.White.Clone();
            // Created on the first fill block and then kept in step with color changes.
            SolidBrush sb = null;
            long pos = Datas.Position;
            Datas.Position = 0;
            // E.g. a stored x of 10 with xZ 2 and moveX 5 draws at 25.
            var ReadPointf = new Func<PointF>(delegate ()
            {
                 float x = Datas.ReadFloat() * xZ + moveX;
                 float y = Datas.ReadFloat() * yZ + moveY;
                return new PointF(x, y);
            });
            // Current point for opcodes 3 and 4; starts at (0, 0).
            PointF psb = default(PointF);
            while (Datas.Position < Datas.Length)
            {
                int cmd = Datas.ReadByte();
                if (cmd == 0)
                {
                    break;
                }

                else if (cmd == 1)
                {
                    pb.Color = pa.Color = System.Drawing.Color.FromArgb(Datas.ReadInt32());
                    if (sb != null)
                        sb.Color = pa.Color;
                }
                else if (cmd == 2)
                {
                    // Only pa takes the new width; opcode 4 segments are drawn with pb.
                    pa.Width = Datas.ReadFloat();
                }
                else if (cmd == 3)
                {
                    psb = ReadPointf();

                }
                else if (cmd == 4)
                {
                    var a = ReadPointf();
                    g.DrawLine(pb, psb, a);
                    psb = a;
                }
                else if (cmd == 5)
                {
                    g.DrawLine(pa, ReadPointf(), ReadPointf());
                }
                else if (cmd == 6)
                {
                    int len = Datas.ReadUInt16();
                    bool b = Datas.ReadBool();
                    var pts = new PointF[len];
                    for (int i = 0; i < len; i++)
                    {
                        pts[i] = ReadPointf();
                    }
                    if (b)
                        g.DrawPolygon(pa, pts);
                    else
                        g.DrawLines(pa, pts);
                }
                else if (cmd == 7 || cmd == 9)
                {
                    // Each block gets a fresh GraphicsPath, with cur tracking the pen position
                    // between sub-commands.
                    PointF cur = default(PointF);
                    using (GraphicsPath gph = new GraphicsPath())
                    {
                        while (true)
                        {
                            int cmd2 = Datas.ReadByte();
                            if (cmd2 == 0)
                            {
                                if (Datas.ReadBool())
                                {
                                    gph.CloseFigure();
                                }
                                break;
                            }
                            else if (cmd2 == 1)
                            {
                                cur = ReadPointf();
                            }
                            else if (cmd2 == 2)
                            {
                                var next = ReadPointf();
                                gph.AddLine(cur, next);
                                cur = next;
                            }
                            else if (cmd2 == 3)
                            {
                                int counts = Datas.ReadByte();
                                var bz = new PointF[counts + 1];
                                // AddBeziers expects the start point followed by three points per
                                // curve, so cur is prepended to the stored points.
                                bz[0] = cur;
                                for (int i = 1; i < bz.Length; i++)
                                {
                                    bz[i] = ReadPointf();
                                }
                                gph.AddBeziers(bz);
                                cur = bz[bz.Length - 1];
                            }
                        }
                        // Block 7 strokes with pa, and block 9 fills with the shared brush.
                        if (cmd == 7)
                        {
                            g.DrawPath(pa, gph);
                        }
                        else if (cmd == 9)
                        {
                            if (sb == null)
                            {
                                sb = new SolidBrush(pa.Color);
                            }
                            g.FillPath(sb, gph);
                        }
                    }
                }
                else if (cmd == 8)
                {
                    int len = Datas.ReadByte();
                    var pts = new PointF[len];
                    for (int i = 0; i < len; i++)
                    {
                        pts[i] = ReadPointf();
                    }
                    // Opcode 8 points, the first one included, go straight to DrawBeziers.
                    g.DrawBeziers(pa, pts);
                }
                else
                {
                    throw new Exception($"绘图命令错误:{cmd}");
                }
            }
            // Restoring the position lets recording continue after a render.
            Datas.Position = pos;
            pa.Dispose();
            pb.Dispose();
            if (sb != null)
                sb.Dispose();
        }
        /// <summary>
        /// Output layout: three marker bytes, Width and Height truncated to UInt16, a UInt32 byte
        /// count, the command stream and a trailing 0.
        /// </summary>
        public byte[] GetData()
        {
            long n = Datas.Position;
            this.Datas.Position = 0;
            FStream ms = new FStream();
            ms.WriteByte(0x13);
            ms.WriteByte(0x50); //P;
            ms.WriteByte(0x01);
            ms.WriteUInt16((ushort)(this.Width));
            ms.WriteUInt16((ushort)this.Height);
            // The count includes the appended 0 byte as well as the stream.
            ms.WriteUInt32((uint)(this.Datas.Length +1));
            this.Datas.WriteTo(ms);
            // The trailing 0 is an end opcode, so readers stop here even if the stream has none.
            ms.WriteByte(0);
            this.Datas.Position = n;
            return ms.ToArray();
        }

        /// <summary>
        /// Renders GetData's output without an EImage, using local readers over the array instead
        /// of FStream.
        /// </summary>
        public static void Draw(Graphics g, byte[] Datas, float moveX, float moveY, float xZ, float yZ)
        {
            var pa = (Pen)Pens.White.Clone();
            var pb = (Pen)Pens.White.Clone();
            SolidBrush sb = null;
            // Skips the header: 3 marker bytes, two UInt16 sizes and a UInt32 length, 3 + 2 + 2 +
            // 4 = 11 bytes.
            int position = 11;
            // Shared scratch buffer for the readers; ReadUInt16 fills only its first two bytes.
            // Values are decoded with BitConverter, so in the platform's byte order.
            byte[] data = new byte[4];
            Func<byte> ReadByte = new Func<byte>(delegate ()
            {
                var em = position;
                position += 1;
                return Datas[em];
            });
            Func<bool> ReadBool = new Func<bool>(delegate ()
            {
                return ReadByte() != 0;
            });
            Func<float> ReadFloat = new Func<float>(delegate ()
            {
                for (int i = 0; i < 4; i++)
                {
                    data[i] = ReadByte();
                }
                return BitConverter.ToSingle(data, 0);
            });
            Func<int> ReadInt32 = new Func<int>(delegate ()
            {
                for (int i = 0; i < 4; i++)
                {
                    data[i] = ReadByte();
                }
                return BitConverter.ToInt32(data, 0);
            });
            Func<ushort> ReadUInt16 = new Func<ushort>(delegate ()
            {
                for (int i = 0; i < 2; i++) { data[i] = ReadByte(); }
                return BitConverter.ToUInt16(data, 0);
            });
            var ReadPointf = new Func<PointF>(delegate ()
            {
                float x = ReadFloat() * xZ + moveX;
                float y = ReadFloat() * yZ + moveY;
                return new PointF(x, y);
            });
            PointF psb = default(PointF);
            // Stops at the 0 end opcode or at the end of the array.
            while (position < Datas.Length)
            {
                int cmd = ReadByte();
                if (cmd == 0)
                {
                    break;
                }

                else if (cmd == 1)
                {
                    pb.Color = pa.Color = System.Drawing.Color.FromArgb(ReadInt32());
                    if (sb != null)
                        sb.Color = pa.Color;
                }
                else if (cmd == 2)
                {
                    pa.Width = ReadFloat();
                }
                else if (cmd == 3)
                {
                    psb = ReadPointf();

                }
                else if (cmd == 4)
                {
                    var a = ReadPointf();
                    g.DrawLine(pb, psb, a);
                    psb = a;
                }
                else if (cmd == 5)
                {
                    g.DrawLine(pa, ReadPointf(), ReadPointf());
                }
                else if (cmd == 6)
                {
                    int len = ReadUInt16();
                    bool b = ReadBool();
                    var pts = new PointF[len];
                    for (int i = 0; i < len; i++)
                    {
                        pts[i] = ReadPointf();

                    }
                    if (b)
                        g.DrawPolygon(pa, pts);
                    else
                        g.DrawLines(pa, pts);
                }
                else if (cmd == 7 || cmd == 9)
                {
                    // Each block becomes parallel point and PathPointType lists for one
                    // GraphicsPath: move maps to type 0, line to type 1, and each Bezier point to
                    // type 3.
                    var tt = new List<byte>();
                    var pts = new List<PointF>();
                    while (true)
                    {
                        int cmd2 = ReadByte();
                        if (cmd2 == 0)
                        {
                            // A closed end adds a closing line back to the block's first point
                            // with type 0x81. E.g. move (0,0), line (10,0), line (10,10), closed
                            // gives types 0,1,1,0x81 and points (0,0),(10,0),(10,10),(0,0).
                            if (ReadByte() == 0)
                                break;
                            else
                            {
                                tt.Add(0x81);
                                pts.Add(pts[0]);
                                break;
                            }
                        }
                        else if (cmd2 == 1)
                        {
                            tt.Add(0);
                            pts.Add(ReadPointf());
                        }
                        else if (cmd2 == 2)
                        {
                            tt.Add(1);
                            pts.Add(ReadPointf());
                        }
                        else if (cmd2 == 3)
                        {
                            // No start point is prepended here; the previous list entry already
                            // serves as the curve start.
                            int counts = ReadByte();
                            while (counts>0)
                            {
                                tt.Add(3);
                                pts.Add(ReadPointf());
                                counts -= 1;
                            }
                        }
                        else
                        {
                            throw new Exception($"绘图命令错误:{cmd}");
                        }
                    }
                    using (GraphicsPath gph = new GraphicsPath(pts.ToArray(), tt.ToArray()))
                    {
                        if (cmd == 7)
                        {
                            g.DrawPath(pa, gph);
                        }
                        else if (cmd == 9)
                        {
                            if (sb == null)
                            {
                                sb = new SolidBrush(pa.Color);
                            }
                            g.FillPath(sb, gph);
                        }
                    }
                }
                else if (cmd == 8)
                {
                    int len = ReadByte();
                    var pts = new PointF[len];
                    for (int i = 0; i < len; i++)
                    {
                        pts[i] = ReadPointf();
                    }
                    g.DrawBeziers(pa, pts);
                }
                else
                {
                    throw new Exception($"绘图命令错误:{cmd}");
                }
            }
            // Pens and the brush are created per call, so they are disposed here.
            pa.Dispose();
            pb.Dispose();
            if (sb != null)
                sb.Dispose();
        }
    }
}
