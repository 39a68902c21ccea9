/*
 * Finds a snap point near the mouse on a worker thread and hands it back to the form. Find stores
 * the screen point, aborts any search still running and starts Paint on a new thread. Paint turns
 * a square of FindBox pixels around that point into a world box, asks the form for the figures
 * inside it and replays each one through a PlotCatch monitor until one yields a point. The result,
 * or null, goes through mForm.Invoke to Seend, which stores it in the form's CatchPoint and
 * redraws. The CatchPoint subclasses draw one marker per kind of snap, and the jigs draw
 * rubber-band previews.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading;
using System.Drawing;
using Grand;

namespace Forming
{
    class CatchMaster
    {
        private Forming mForm;

        internal CatchMaster(Forming s)
        {
            mForm = s;
            mThread = new Thread(Paint);
            mThread.IsBackground = true;
        }

        internal void End()
        {
            // Stops a search that is still running; a thread that has finished or never started is
            // left alone.
            if (mThread.IsAlive) mThread.Abort();
        }

        internal void Find(Point pt)
        {
            mPint = pt;

            // Only the newest request matters, so a search for an older mouse position is aborted
            // before the new thread starts.
            if (mThread.IsAlive) mThread.Abort();
            mThread = new Thread(new ThreadStart(Paint));
            mThread.Start();
        }

        delegate void Message(CatchPoint pt);

        void Paint()
        {
            Message p = new Message(Seend);
            // Example: mouse (100,50) with FindBox 4 gives screen corners (96,46) and (104,54),
            // which are converted to the world points bounding the search.
            Pointf pf1 = mForm.Target.GetPoint(new Point(mPint.X - mForm.FindBox, mPint.Y - mForm.FindBox));
            Pointf pf2 = mForm.Target.GetPoint(new Point(mPint.X + mForm.FindBox, mPint.Y + mForm.FindBox));
            List<Figure> fs = mForm.Select(false, false,new Boundf(pf1,pf2), true);
            // The null is wrapped in an object array so Seend receives one null argument and the
            // form's catch point is cleared.
            if (fs.Count == 0) { mForm.Invoke(p, new object[] { null }); return; }
            PlotCatch d = new PlotCatch(mForm, new Boundf(pf1, pf2), mPint);
            // Figures are replayed in the order Select returned them; the first one whose drawing
            // hits an endpoint or center wins, and the rest are skipped.
            for (Int32 i = 0; i < fs.Count; i++)
            {
                fs[i].I_Draw(d);
                if (d.CPoint != null) break;
            }
            // When no endpoint or center was hit, EndFind falls back to a nearest or perpendicular
            // point on the segments collected while drawing.
            d.EndFind();
            mForm.Invoke(p, new object[] { d.CPoint });
        }

        private Thread mThread;

        private Point mPint;

        void Seend(CatchPoint pt)
        {
            mForm.CatchPoint = pt;
            mForm.Draw();
        }
    }


    class CatchPoint
    {
        public string Name;
        public Pointf Point;

        internal CatchPoint(Pointf pt, string name) { Point = pt; Name = name; }

        public CatchPoint(Pointf pt) { Point = pt; Name = "端点"; }

        /// <summary>
        /// Marker coordinates are pixel offsets around (0,0): a square from -5 to 6 on each axis,
        /// drawn in orange with a 2-pixel pen.
        /// </summary>
        public virtual void WorldDraw(Grap g)
        {
            Int32 d = 5;
            Point[] pts = new Point[]{new Point(-d,-d), 
            new Point(d + 1,-d), new Point(d + 1, d + 1),new Point(-d,d + 1)};
            g.DrawPolygon(Color.FromArgb(255, 127, 0), 2, pts);
        }
    }

    /// <summary>
    /// 交点
    /// </summary>
    class IntersPoint : CatchPoint
    {
        public IntersPoint(Pointf pt) : base(pt, "交点") { }

        public override void WorldDraw(Grap g)
        {
            Int32 d = 5;
            Point[] pts = new Point[]{new Point(-d,-d), 
            new Point(d + 1,-d), new Point(d , d),new Point(-d,d + 1)};
            // Draws an X by joining opposite corners, pts[0] to pts[2] and pts[1] to pts[3].
            g.DrawLine(Color.FromArgb(255, 127, 0), 2, pts[0], pts[2]);
            g.DrawLine(Color.FromArgb(255, 127, 0), 2, pts[1], pts[3]);
        }
    }

    class LatelyPoint : CatchPoint
    {
        public LatelyPoint(Pointf pt) : base(pt, "最近点") { }

        public override void WorldDraw(Grap g)
        {

            Int32 d = 5;
            // The corners are listed so that two edges cross, which gives an hourglass outline
            // rather than a square.
            Point[] pts = new Point[]{new Point(-d,-d), 
            new Point(d + 1,d + 1), new Point(-d - 1,d + 1), new Point(d,-d)};
            g.DrawPolygon(Color.FromArgb(255, 127, 0), 2, pts);
        }
    }

    class VerticalPoint : CatchPoint
    {
        public VerticalPoint(Pointf pt) : base(pt, "垂足") { }

        public override void WorldDraw(Grap g)
        {

            // Right-angle mark: an L-shaped outline 8 pixels out from the origin, plus a thinner
            // inner corner line that meets at the origin.
            Int32 d = 8;
            Point[] pts = new Point[]{new Point(-d,-d), 
            new Point(-d,d), new Point(d, d)};
            g.DrawLines(Color.FromArgb(255, 127, 0), 2, pts);
            pts = new Point[]{new Point(-d,0), new Point(0,0), new Point(0,d)};
            g.DrawLines(Color.FromArgb(255, 127, 0), 1, pts);
        }
    }

    public abstract class DrawJig
    {
        public abstract void WorldDraw(Pointf pt, Monitor g);
    }

    public class RubberLineJig : DrawJig
    {
        internal Pointf mPoint;

        public RubberLineJig(Pointf pt) { mPoint = pt; }

        public override void WorldDraw(Pointf pt, Monitor g)
        {
            g.SetColor(Color.White);
            g.DrawLine(mPoint, pt);
        }
    }

    public class BoundsJig : DrawJig
    {
        public Pointf Point;

        public BoundsJig(Pointf pt) { Point = pt; }

        public override void WorldDraw(Pointf pt, Monitor monitor)
        {
            // Requires a GMonitor, because it draws straight onto that monitor's Graphics.
            GMonitor g = monitor as GMonitor;
            Graphics m = g.mGraphics;
            Boundf mBound = new Boundf(Point, pt);
            // Fill color shows drag direction: dragging leftward (start X greater than current X)
            // gives translucent green, otherwise translucent blue, both at alpha 100.
            Color mColor = Point.X > pt.X ? Color.FromArgb(100, 0, 255, 0) : Color.FromArgb(100, 0, 0, 255);
            SolidBrush mBrush = new SolidBrush(mColor);
            m.FillRectangle(mBrush, new RectangleF(mBound.X1, mBound.Y1, mBound.Width, mBound.Height));
            m.DrawRectangle(Pens.White, mBound.X1, mBound.Y1, mBound.Width, mBound.Height);
            mBrush.Dispose();
        }
    }
}
