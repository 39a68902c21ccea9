/*
 * Records drawing calls as entity objects instead of rendering them, keeping a current colour and
 * a transform matrix that each recorded entity is built with. Transform calls multiply new
 * matrices onto the right of the current one, and PushMatrix and PopMatrix save and restore it on
 * a stack. Lines, 3D arcs, text and multi-line text become entries in Entities; calls with empty
 * bodies record nothing. Multi-line text is split and laid out line by line through the same
 * transform and recording path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Grand;
using System.Drawing;

namespace App.Recording
{
    class EntityRecorder : Snow.Geometry
    {
        protected System.Drawing.Color currentColor;
        protected Matrax3d currentMatrix;
        protected Stack<Matrax3d> transformStack;

        public List<Snow.Entity> Entities;

        /// <summary>
        /// The base is given a null renderer, so geometry reaches Entities only through these
        /// overrides.
        /// </summary>
        public EntityRecorder(Dictionary<string, Snow.DimType> dims)
            : base((Snow.Graphics.ViewportRenderer)null, dims)
        {
            currentColor = Color.White;
            transformStack = new Stack<Matrax3d>();
            currentMatrix = Matrax3d.Normal;

            Entities = new List<Snow.Entity>();
        }

        public override void SetColor(Color a)
        {
            SetColor(a.R, a.G, a.B);
        }

        /// <summary>
        /// The fourth byte is ignored; every colour call ends in the three-byte overload.
        /// </summary>
        public override void SetColor(byte a, byte b, byte c, byte d)
        {
            SetColor(a, b, c);
        }

        public override void SetColor(byte a, byte b, byte c)
        {
            LastColor_R = a;
            LastColor_G = b;
            LastColor_B = c;
            // LastColor_A is set to zero while the recorded colour is fully opaque.
            LastColor_A = 0;
            var color = Color.FromArgb(255, (int)a, (int)b, (int)c);
            currentColor = color;
        }

        public override void EnableBlend()
        {
        }

        public override void DisableBlend()
        {
        }

        public override void PushMatrix()
        {
            transformStack.Push(currentMatrix);
        }

        /// <summary>
        /// Popping an empty stack keeps the current matrix.
        /// </summary>
        public override void PopMatrix()
        {
            if (transformStack.Count != 0)
            {
                var matrax3d = transformStack.Pop();
                currentMatrix = matrax3d;
            }
        }

        public override void Translated(Point3d a)
        {
            Vector3d a2 = new Vector3d(a.X, a.Y, a.Z);
            Matrax3d matrax3d = Matrax3d.CreateTranslated(a2);
            // Multiplying on the right makes this translation act in the frame set up by earlier
            // calls, as points are transformed by currentMatrix * point.
            var matrax3d2 = currentMatrix * matrax3d;
            currentMatrix = matrax3d2;
        }

        public override void Rotated(Vector3d a, double b)
        {
            // A zero angle leaves the matrix unchanged.
            if (b != 0.0)
            {
                Matrax3d matrax3d = Matrax3d.CreateRotate(a, b);
                var matrax3d2 = currentMatrix * matrax3d;
                currentMatrix = matrax3d2;
            }
        }

        public override void Scaled(double a, double b, double c)
        {
            Matrax3d matrax3d = Matrax3d.CreateScaled(a, b, c);
            var matrax3d2 = currentMatrix * matrax3d;
            currentMatrix = matrax3d2;
        }

        public override void StartName(object a)
        {
        }

        public override void EndName()
        {
        }

        public override void EditText(object a)
        {
        }

        public override void DrawLine(Point2d a, Point2d b, double c, double d)
        {
        }

        public override void DrawLine(Point2d a, Point2d b)
        {
            // Both ends are transformed when recorded, so later matrix changes do not affect
            // stored entities.
            var line = new Snow.AcLine2D(currentMatrix * a, currentMatrix * b);
            line.Color = currentColor;
            Entities.Add(line);
        }

        public override void DrawLine(Point3d a, Point3d b)
        {
            Point3d b2 = currentMatrix * b;
            var line = new Snow.DbLine(currentMatrix * a, b2);
            line.Color = currentColor;
            Entities.Add(line);
        }

        public override void DrawLine(double a, double b, double c, double d)
        {
            var line = new Snow.AcLine2D(currentMatrix * new Point2d(a, b), currentMatrix * new Point2d(c, d));
            line.Color = currentColor;
            Entities.Add(line);
        }

        public override void DrawString(string a, Point3d b, double c, double d, double e, int f)
        {
            // Null, empty or whitespace-only text records nothing.
            if (!string.IsNullOrWhiteSpace(a))
            {
                var dbText = new Snow.DbText(currentMatrix * b, a, c, f, d, e);
                dbText.Color = currentColor;
                Entities.Add(dbText);
            }
        }

        public override void DrawMString(string a, Point3d b, double c, double d, double e, int f)
        {
            if (!string.IsNullOrWhiteSpace(a))
            {
                string[] array = a.Split(new char[]
                {
                    '\n'
                });
                // A single line is drawn directly without the extra transform.
                if (array.Length == 1)
                {
                    DrawString(array[0], b, c, d, e, f);
                    return;
                }
                // The block is placed by translating to b and rotating about Z by d, then each
                // line is drawn at a local offset; PopMatrix restores the caller's matrix.
                PushMatrix();
                Translated(b);
                Vector3d a2 = new Vector3d(0.0, 0.0, 1.0);
                Rotated(a2, d);
                Point3d a3 = default(Point3d);
                // Line gap is a fifth of the text height c.
                double num = c * 0.2;
                // The low two bits of f are passed on to each line; the higher bits choose
                // vertical placement of the whole block.
                int num2 = f & 3;
                int num3 = f >> 2;
                if (num3 > 0)
                {
                    // Block height is lines times height plus gaps: 3 lines of height 10 give 30 +
                    // 2 * 2 = 34; mode 1 shifts down 17, higher modes shift down 34.
                    double num4 = (double)array.Length * c + (double)(array.Length - 1) * num;
                    double num5 = 0.0;
                    if (num3 == 1)
                    {
                        num5 = num4 / 2.0;
                    }
                    else
                    {
                        num5 = num4;
                    }
                    a3.Y = a3.Y - num5;
                }
                for (int i = array.Length - 1; i >= 0; i--)
                {
                    DrawString(array[i], a3, c, d, e, num2);
                    a3.Y += c + num;
                }
                PopMatrix();
            }
        }

        /// <summary>
        /// Bulged polylines are passed to DrawPolylineW with this recorder as the target.
        /// </summary>
        public override void DrawPolyline(IList<Snow.PolyPoint> ps, double a, bool b)
        {
            DrawPolylineW(this, ps, a, b);
        }

        public override void DrawPolyline(IList<Point2d> ps, double a, bool b)
        {
            if (ps != null)
            {
                int count = ps.Count;
            }
        }

        public override void DrawPolyline(IList<Point2d> ps, bool a)
        {
            if (ps != null)
            {
                int count = ps.Count;
            }
        }

        public override void DrawPolyline(IList<Point3d> ps, bool a)
        {
        }

        public override void FillPolyline(IList<Point2d> ps)
        {
            if (ps != null)
            {
                int count = ps.Count;
            }
        }

        public override void FillPolyline(IList<Point2d> ps, int a, double b)
        {
        }

        public override void FillPolyline(IList<Snow.PolyPoint> ps, int a, double b)
        {
        }

        public override void FillPolyline(IList<Point2d> ps, double a, bool b)
        {
        }

        public override void FillPolyline(IList<Point3d> ps)
        {
        }

        public override void DrawCircle(Point3d a, double b)
        {
        }

        public override void FillCircle(Point3d a, double b)
        {
        }

        public override void DrawArc(Point3d a, double b, double c, double d, double e = 1.0)
        {
            // The centre is transformed, but radius and angles are stored as given.
            var dbArc = new Snow.DbArc(currentMatrix * a, b, c, d);
            dbArc.Color = currentColor;
            Entities.Add(dbArc);
        }

        public override void DrawArc(Point2d a, Point2d b, double c, double d)
        {
        }

        public override void DrawArc(Point2d a, Point2d b, double c)
        {
        }

        public override void DrawCylinder(Point3d a, Point3d b, double c, double d)
        {
        }

        public override void DrawPolygonList(Snow.PolygonList a, int b)
        {
        }

        public override void DrawPolygon(Snow.Polygon a, int b)
        {
        }
    }
}
