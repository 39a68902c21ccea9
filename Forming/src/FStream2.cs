/*
 * Binary reader and writer over a MemoryStream, plus the grip and drawing helpers. Each Wxxx
 * method has an Rxxx partner that must read the same fields in the same order. Numbers go through
 * BitConverter, so their byte order is that of the running machine. Grip holds one control point
 * of a figure and either previews a drag on a clone or applies it with an undo record; Grap wraps
 * a Graphics and swaps colors by selection state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using Grand;

namespace Forming
{

    public class FStream2 : MemoryStream
    {
        public void Save(String path) { }

        public FStream2()
        {
        }

        public FStream2(byte[] bs)
            : base(bs)
        {

        }

        public void WByte(Byte v)
        {
            this.WriteByte(v);
        }

        public Byte RByte()
        {
            return (Byte)this.ReadByte();
        }

        public void WInt16(Int16 v)
        {
            this.Write(BitConverter.GetBytes(v), 0, 2);
        }

        public Int16 RInt16()
        {
            Byte[] bs = new Byte[2];
            this.Read(bs, 0, 2);
            return BitConverter.ToInt16(bs, 0);
        }

        public void WInt32(Int32 v)
        {
            this.Write(BitConverter.GetBytes(v), 0, 4);
        }

        public Int32 RInt32()
        {
            Byte[] bs = new Byte[4];
            this.Read(bs, 0, 4);
            return BitConverter.ToInt32(bs, 0);
        }

        public void WUInt32(UInt32 v)
        {
            this.Write(BitConverter.GetBytes(v), 0, 4);
        }

        public UInt32 RUInt32()
        {
            Byte[] bs = new Byte[4];
            this.Read(bs, 0, 4);
            return BitConverter.ToUInt32(bs, 0);
        }



        public void WSingle(Single v)
        {
            this.Write(BitConverter.GetBytes(v), 0, 4);
        }

        public Single RSingle()
        {
            Byte[] bs = new Byte[4];
            this.Read(bs, 0, 4);
            return BitConverter.ToSingle(bs, 0);
        }

        public void WPoint(Grand.Pointf v)
        {
            WSingle(v.X);
            WSingle(v.Y);
        }

        public Grand.Pointf RPoint()
        {
            Single d1 = RSingle();
            Single d2 = RSingle();
            return new Grand.Pointf(d1, d2);
        }

        public void WString(String t)
        {
            // Null and empty strings both write a zero header, and RString turns that back into an
            // empty string, so a null does not survive a round trip.
            if (t == null || t.Length == 0)
            {
                WInt32(0);
                return;
            }
            Byte[] bs = Encoding.Default.GetBytes(t);
            // Header layout: the low 24 bits hold the byte count and bits 24–27 hold the low
            // nibble of the first byte. The remaining data is then stored shifted down by one
            // nibble.
            Int32 n = bs.Length & 0xFFFFFF;
            Int32 n1 = bs[0] & 0xF;
            n |= n1 << 24;
            WInt32(n);
            bs[0] >>= 4;
            // Each output byte gets the high nibble of its own byte as its low nibble and the low
            // nibble of the next byte as its high nibble. Example: bytes 0x41 0x42 give header
            // nibble 1 and output 0x24 0x04.
            for (Int32 i = 0; i < bs.Length - 1; i++)
            {
                bs[i] |= (byte)((bs[i + 1] & 0xF) << 4);
                bs[i + 1] >>= 4;
            }
            this.Write(bs, 0, bs.Length);
        }

        public String RString()
        {
            Int32 v = RInt32();
            if (v == 0) return "";
            // The nibble sits in bits 24–27, so the shift gives a value from 0 to 15.
            Int32 nn = v >> 24;
            v &= 0x00FFFFFF;
            Byte[] bs = new byte[v];
            this.Read(bs, 0, v);
            // The shift is undone from the end backwards, so each byte still reads its unchanged
            // lower neighbor; the byte cast drops the bits pushed above 8. For 0x24 0x04 with
            // nibble 1 this gives 0x42 and then 0x41.
            for (Int32 i = v - 1; i > 0; i--)
                bs[i] = (byte)((bs[i] << 4) | (bs[i - 1] >> 4));
            bs[0] = (byte)((bs[0] << 4) | nn);
            return Encoding.Default.GetString(bs, 0, v);
        }

        public void WColor(Color c)
        {
            WInt32(c.ToArgb());
        }

        public Color RColor()
        {
            return Color.FromArgb(RInt32());
        }

        public void WVertexF(Grand.VertexF pt)
        {
            WPoint(pt.Point);
            WSingle(pt.Bulge);
        }

        public Grand.VertexF RVertexF()
        {
            // Arguments are evaluated left to right, so the point is read before the bulge,
            // matching the order in WVertexF.
            return new Grand.VertexF(RPoint(), RSingle());
        }

        public void WVertexFs(IList<Grand.VertexF> pt)
        {
            // Null and empty lists both write a count of 0, which RVertexFs turns back into null
            // rather than an empty array.
            if (pt == null || pt.Count == 0) { WInt32(0); return; }
            WInt32(pt.Count);
            for (Int32 i = 0; i < pt.Count; i++) WVertexF(pt[i]);
        }

        public Grand.VertexF[] RVertexFs()
        {
            Int32 n = RInt32();
            if (n == 0) return null;
            Grand.VertexF[] pt = new Grand.VertexF[n];
            for (Int32 i = 0; i < n; i++) pt[i] = RVertexF();
            return pt;
        }
    }


    /// <summary>
    /// 控制点;
    /// </summary>
    public class Grip
    {
        public readonly Pointf Point;

        public readonly Object Data;

        internal Figure Entity, Entity2;

        internal bool mHide;

        internal MatrixF Matrix;

        public Grip(Pointf pf, Object dt, Boolean hide = false) { Point = pf; Data = dt; mHide = hide; }

        /// <summary>
        /// f chooses commit (true) or preview (false); pt is the new grip position and v its offset
        /// from the grip's stored point.
        /// </summary>
        internal void Move(Forming form, Boolean f, Pointf pt)
        {
            Vectorf v = pt - Point;
            if (f)
            {
                if (v.X != 0 || v.Y != 0)
                {
                    // The snapshot is recorded before I_MoveGrip changes the figure, and only for
                    // a nonzero offset, so a release with no movement leaves no undo entry.
                    form.Revokes.AddModify(Matrix, Entity);
                    Entity.I_MoveGrip(this, v);
                }

                if (mHide && (Entity.m_mode & FigureMode.Cancel) != 0) Entity.m_mode ^= FigureMode.Cancel;
            }
            else
            {
                if (v.X == 0 && v.Y == 0)
                {
                    Entity2 = null;
                    if (mHide && (Entity.m_mode & FigureMode.Cancel) != 0) Entity.m_mode ^= FigureMode.Cancel;
                }
                else
                {
                    // In preview, a hidden grip marks the original with Cancel, while a moved
                    // clone in Entity2 carries the change.
                    if (mHide) Entity.m_mode |= FigureMode.Cancel;
                    Entity2 = Entity.Clone();
                    Entity2.I_MoveGrip(this, v);
                }
            }
        }

        public virtual void WorldDraw(Grap g)
        {
            Int32 d = 5;
            Point[] pts = new Point[]{new Point(-d,-d), 
            new Point(d + 1,-d), new Point(d + 1, d + 1),new Point(-d,d + 1)};
            g.FillPolygon(Color.FromArgb(0, 127, 255), pts);
            g.DrawPolygon(Color.FromArgb(91, 91, 91), 1, pts);
        }
    }

    public class Grap
    {
        System.Drawing.Graphics G;

        internal Grap(Graphics g) { G = g; }

        /// <summary>
        /// 0:正常；1：选中；2：编辑状态
        /// </summary>
        internal Int32 State;

        private void SetColor(ref Color c)
        {
            // State 1 turns every color light red and any state above 1 pure red; 0 or below keeps
            // the caller's color.
            if (State > 0) c = State == 1 ? Color.FromArgb(255, 127, 127) : Color.Red;
        }

        public void DrawPolygon(Color c, Int32 w, Point[] points)
        {
            SetColor(ref c);
            using (Pen p = new Pen(c, w)) G.DrawPolygon(p, points);
        }

        public void FillPolygon(Color c, Point[] points)
        {
            SetColor(ref c);
            using (SolidBrush d = new SolidBrush(c)) G.FillPolygon(d, points);
        }
        /// <summary>
        /// 绘制直线
        /// </summary>
        /// <param name="c">颜色</param>
        /// <param name="w">线宽</param>
        /// <param name="sp">起点</param>
        /// <param name="ep">终点</param>
        public void DrawLine(Color c, Int32 w, Point sp, Point ep)
        {
            SetColor(ref c);
            using (Pen p = new Pen(c, w)) G.DrawLine(p, sp, ep);
        }

        public void DrawLines(Color c, Int32 w, Point[] points)
        {
            SetColor(ref c);
            using (Pen p = new Pen(c, w)) G.DrawLines(p, points);
        }

        public void FillCircle(Color c, Point pt, Int32 r)
        {
            SetColor(ref c);
            using(SolidBrush br= new SolidBrush(c))
            G.FillEllipse(br, new Rectangle(pt.X - r, pt.Y - r, r * 2, r * 2));
        }
    }
}
