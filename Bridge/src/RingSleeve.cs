/*
 * Models a closed four-cornered stirrup. It stores four corners, optional per-side length
 * overrides, a text anchor, a name, a JBZJ value and a BZText line, and draws them as a polyline
 * with side labels and a text block underneath. Draw2 both paints and collects grips, depending on
 * whether it is given a Geometry or a List<Grip>, so labels and their grips are placed by the same
 * arithmetic. Grip ids connect the parts: 10–13 are corners, 20–23 are side labels, 1 and 31 are
 * the name, and 32 is the JBZJ text, and MoveGripPoints feeds text picked near a dropped grip into
 * ReceiveInput. WriteFiele and ReadFiele must keep the same field order, and SendOut exports
 * either a "5-321" shape or a closed polyline.
 */
using Grand;
using Snow;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Bridge
{
   public class RingSleeve : Entity
   {
      /// <summary>
      /// Corners in drawing order; side i runs from mPoint[i] to mPoint[(i+1) % 4]. Only GetPoints
      /// checks for exactly four entries; every other method indexes 0–3 directly.
      /// </summary>
      private Grand.Point2d[] mPoint;

      /// <summary>
      /// Per-side override in the same order as mPoint. A ZERO entry means labels and export use
      /// the rounded geometric length from Length(i) instead.
      /// </summary>
      private Grand.SLength[] mLen;

      /// <summary>
      /// Anchor for the name and JBZJ text. The null-string conversion serves as an "unset" value,
      /// which Draw2 detects and replaces with a spot under the bounding box.
      /// </summary>
      private Point2d TextPoint;

      /// <summary>
      /// Drawn through RepString and replaced by text edits. When its SL is 0, both SendOut
      /// overloads emit nothing.
      /// </summary>
      private SL_JB_ZJ JBZJ;

      private string Name;

      /// <summary>
      /// Drawn on its own line under the JBZJ text when non-empty; edits take it from the second
      /// line of the entered text.
      /// </summary>
      private string BZText;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      private GuiGeDanWei gt;

      /// <summary>
      /// Passed as an int unit code to every length parse and format call, so it decides how typed
      /// lengths are read and how mLen labels are shown.
      /// </summary>
      [System.ComponentModel.Category("钢筋")]
      [System.ComponentModel.DefaultValue(0)]
      [System.ComponentModel.DisplayName("单位")]
      public GuiGeDanWei Danwei
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         get
         {
            return this.gt;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         set
         {
            this.gt = value;
         }
      }

      /// <summary>
      /// Leaves mPoint null, so corners must come from ReadFiele before Draw, grips or Transform
      /// use this instance, because they index mPoint directly.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public RingSleeve()
      {
         this.mLen = new Grand.SLength[]
         {
         Grand.SLength.ZERO,
         Grand.SLength.ZERO,
         Grand.SLength.ZERO,
         Grand.SLength.ZERO
         };
         this.TextPoint = (Point2d)(string)null;
         this.JBZJ = (SL_JB_ZJ)"10@200+10";
         this.Name = "";
         this.BZText = "";
         this.Layer = "桥梁结构-钢筋";
      }

      /// <summary>
      /// Used by Diagonal; takes the corners already in drawing order and gives every side a ZERO
      /// override.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private RingSleeve(Point2d pt1, Point2d pt2, Point2d pt3, Point2d pt4)
      {
         this.mLen = new Grand.SLength[]
         {
         Grand.SLength.ZERO,
         Grand.SLength.ZERO,
         Grand.SLength.ZERO,
         Grand.SLength.ZERO
         };
         this.TextPoint = (Point2d)(string)null;
         this.JBZJ = (SL_JB_ZJ)"Φ10@200 1";
         this.Name = "";
         this.BZText = "";
         this.mPoint = new Point2d[]
         {
         pt1,
         pt2,
         pt3,
         pt4
         };
         this.Layer = "桥梁结构-钢筋";
      }

      /// <summary>
      /// Builds a stirrup from the Bound2d box of two picked points. Corners start at (X2,Y2) and
      /// continue through (X1,Y2), (X1,Y1) and (X2,Y1), so sides 0 and 2 share Y values at their
      /// ends and sides 1 and 3 share X values. The snapping in MoveGripPoints relies on this
      /// layout.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public static RingSleeve Diagonal(Point2d pt1, Point2d pt2)
      {
         Bound2d bound2d = new Bound2d(pt1, pt2);
         // A box 40 wide or 40 high gives null rather than an entity, so callers must handle a
         // null result.
         bool flag = bound2d.Width < 50.0 || bound2d.Height < 50.0;
         RingSleeve result;
         if (flag)
         {
            result = null;
         }
         else
         {
            Point2d[] pts = new Point2d[]
            {
            new Point2d(bound2d.X2, bound2d.Y2),
            new Point2d(bound2d.X1, bound2d.Y2),
            new Point2d(bound2d.X1, bound2d.Y1),
            new Point2d(bound2d.X2, bound2d.Y1)
            };
            RingSleeve ringSleeve = new RingSleeve(pts[0], pts[1], pts[2], pts[3]);
            result = ringSleeve;
         }
         return result;
      }

      /// <summary>
      /// Returns the polyline to draw and, through z, a scale used for line width, text height and
      /// hook size. Returns null, leaving z untouched, when mPoint is null or does not hold exactly
      /// four points.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private Point2d[] GetPoints(ref double z)
      {
         bool flag = this.mPoint == null || this.mPoint.Length != 4;
         Point2d[] result;
         if (flag)
         {
            result = null;
         }
         else
         {
            Vector2d vector2d = (this.mPoint[1] - this.mPoint[0]).Normal();
            Vector2d vector2d2 = (this.mPoint[3] - this.mPoint[0]).Normal();
            // z is the smaller of the two side measures at corner 0, divided by 50; sides of 1000
            // and 600 give z = 12.
            z = Math.Min(vector2d * (this.mPoint[1] - this.mPoint[0]), vector2d2 * (this.mPoint[3] - this.mPoint[0]));
            z /= 50.0;
            // When Position returns 0, the four corners are drawn as they are; any other value
            // switches to a 9-point path with hooks at corner 0.
            bool flag2 = vector2d.Position(vector2d2) == 0;
            Grand.Point2d[] mPoint;
            if (flag2)
            {
               mPoint = this.mPoint;
            }
            else
            {
               // The hook path starts at a hook end and goes to a point num along the edge toward
               // mPoint[3]. It then goes round all four corners back to corner 0, out num toward
               // mPoint[1], and ends with a second hook of length num2 along v. With z = 12, num
               // is 60 and num2 is 120; num is capped at 200 once z reaches 40.
               Vector2d v = (vector2d + vector2d2).Normal();
               Point2d[] array = new Point2d[9];
               double num = Math.Min(z * 5.0, 200.0);
               double num2 = num * 2.0;
               array[1] = this.mPoint[0] + vector2d2 * num;
               array[0] = array[1] + v * num2;
               array[2] = this.mPoint[0];
               array[3] = this.mPoint[1];
               array[4] = this.mPoint[2];
               array[5] = this.mPoint[3];
               array[6] = this.mPoint[0];
               array[7] = this.mPoint[0] + vector2d * num;
               array[8] = array[7] + v * num2;
               mPoint = array;
            }
            result = mPoint;
         }
         return result;
      }

      /// <summary>
      /// Rounded geometric length of side i, with side 3 wrapping back to mPoint[0]; corners (0,0)
      /// and (999.6,0) give 1000.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private int Length(int i)
      {
         Point2d point2d = (i == 3) ? this.mPoint[0] : this.mPoint[i + 1];
         return (int)Math.Round((point2d - this.mPoint[i]).Length());
      }

      /// <summary>
      /// Label text for side i: the override formatted in the Danwei unit if one is set, otherwise
      /// the geometric length passed through Text.ToUnitString. An empty mLen yields an empty
      /// string.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private string GetLength(int i)
      {
         bool flag = this.mLen.Length == 0;
         string result;
         if (flag)
         {
            result = "";
         }
         else
         {
            bool isZero = this.mLen[i].IsZero;
            if (isZero)
            {
               result = Text.ToUnitString(this.Length(i).ToString(), (int)this.Danwei);
            }
            else
            {
               result = this.mLen[i].ToString((int)this.Danwei);
            }
         }
         return result;
      }

      /// <summary>
      /// Makes the same override-or-geometry choice as GetLength, but returns the SLength value
      /// itself for export and does not check for an empty mLen.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private Grand.SLength GetLength2(int i)
      {
         bool isZero = this.mLen[i].IsZero;
         Grand.SLength result;
         if (isZero)
         {
            result = (Grand.SLength)this.Length(i);
         }
         else
         {
            result = this.mLen[i];
         }
         return result;
      }

      /// <summary>
      /// Delegates so that painting and grip collection share one layout path.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public override void Draw(Geometry g)
      {
         this.Draw2(g);
      }

      /// <summary>
      /// When g is a Geometry, this paints; when it is a List&lt;Grip&gt;, it adds FindTextGrip
      /// markers where the texts would appear; for any other object it only fills in TextPoint. The
      /// EditText ids used here (10–13, 1, 2) are the same data values ReceiveInput accepts.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void Draw2(object g)
      {
         // GetPoints overwrites num with z; if mPoint is not four points, num stays 1 and points
         // is null.
         double num = 1.0;
         Point2d[] points = this.GetPoints(ref num);
         bool flag = g is Geometry;
         if (flag)
         {
            ((Geometry)g).DrawPolyline(points, Math.Max(1.0, num * 2.0), false);
         }
         // Label height is 12z and label offset is 2z, so z = 12 gives 144 and 24.
         double num2 = num * 12.0;
         double depth = num * 2.0;
         // The side 0 label appears only when its rounded squared length differs from side 2's, so
         // a rectangle shows just one of each pair of equal opposite sides.
         bool flag2 = Math.Round((this.mPoint[1] - this.mPoint[0]).LengthSqrd()) != Math.Round((this.mPoint[2] - this.mPoint[3]).LengthSqrd());
         bool flag3 = flag2;
         if (flag3)
         {
            bool flag4 = g is Geometry;
            if (flag4)
            {
               ((Geometry)g).EditText(10);
               // Labels are drawn from mPoint[i+1] to mPoint[i], in reverse of the side direction.
               Geometry.DrawLineString((Geometry)g, this.GetLength(0), this.mPoint[1], this.mPoint[0], num2, depth, 0.7);
            }
            else
            {
               bool flag5 = g is List<Grip>;
               if (flag5)
               {
                  // The grip sits at the side's midpoint, shifted sideways by the offset plus half
                  // the label height; its id is 20 plus the side number.
                  this.AddGrip(this.mPoint[1], this.mPoint[0], depth + num2 / 2.0, 20, g);
               }
            }
         }
         bool flag6 = g is Geometry;
         if (flag6)
         {
            ((Geometry)g).EditText(11);
            Geometry.DrawLineString((Geometry)g, this.GetLength(1), this.mPoint[2], this.mPoint[1], num2, depth, 0.7);
            ((Geometry)g).EditText(12);
            Geometry.DrawLineString((Geometry)g, this.GetLength(2), this.mPoint[3], this.mPoint[2], num2, depth, 0.7);
         }
         else
         {
            bool flag7 = g is List<Grip>;
            if (flag7)
            {
               this.AddGrip(this.mPoint[2], this.mPoint[1], depth + num2 / 2.0, 21, g);
               this.AddGrip(this.mPoint[3], this.mPoint[2], depth + num2 / 2.0, 22, g);
            }
         }
         // Side 3 is labelled only when it differs from side 1, by the same rounded squared-length
         // test.
         bool flag8 = Math.Round((this.mPoint[1] - this.mPoint[2]).LengthSqrd()) != Math.Round((this.mPoint[0] - this.mPoint[3]).LengthSqrd());
         bool flag9 = flag8;
         if (flag9)
         {
            bool flag10 = g is Geometry;
            if (flag10)
            {
               ((Geometry)g).EditText(13);
               Geometry.DrawLineString((Geometry)g, this.GetLength(3), this.mPoint[0], this.mPoint[3], num2, depth, 0.7);
            }
            else
            {
               bool flag11 = g is List<Grip>;
               if (flag11)
               {
                  this.AddGrip(this.mPoint[0], this.mPoint[3], depth + num2 / 2.0, 23, g);
               }
            }
         }
         // On the first pass, TextPoint becomes the bounding-box centre X and sits 1.5 label
         // heights below the box. With X1 = 0, width 1000, Y1 = 0 and z = 20, num2 is 240 and
         // TextPoint is (500, -360).
         bool flag12 = this.TextPoint == (Point2d)(string)null;
         if (flag12)
         {
            Bound2d bound2d = new Bound2d(this.mPoint);
            this.TextPoint = new Point2d(bound2d.X1 + bound2d.Width / 2.0, bound2d.Y1 - num2 * 1.5);
         }
         // Name and JBZJ text use height 18z, and the first line sits one height below TextPoint;
         // in the example that is (500, -720) with height 360.
         num2 *= 1.5;
         Point2d point2d = this.TextPoint - new Vector2d(0.0, num2);
         bool flag13 = this.Name != "";
         if (flag13)
         {
            bool flag14 = g is Geometry;
            if (flag14)
            {
               ((Geometry)g).EditText(1);
               ((Geometry)g).DrawString(this.Name, point2d.To3d(), num2, 0.0, 0.7, 1);
            }
            else
            {
               bool flag15 = g is List<Grip>;
               if (flag15)
               {
                  ((List<Grip>)g).Add(new FindTextGrip((point2d + new Vector2d(0.0, num2 / 2.0)).To3d(), 31));
               }
            }
            // After a name is drawn, the JBZJ line drops by one more height plus 30, to (500,
            // -1110) in the example.
            point2d -= new Vector2d(0.0, num2 + 30.0);
         }
         // The JBZJ text is followed by BZText on a new line only when BZText is non-empty; its
         // grip id is 32.
         bool flag16 = g is Geometry;
         if (flag16)
         {
            ((Geometry)g).EditText(2);
            ((Geometry)g).DrawString(this.JBZJ.RepString + ((this.BZText != "") ? ("\n" + this.BZText) : ""), point2d.To3d(), num2, 0.0, 0.7, 1);
         }
         else
         {
            bool flag17 = g is List<Grip>;
            if (flag17)
            {
               ((List<Grip>)g).Add(new FindTextGrip((point2d + new Vector2d(0.0, num2 / 2.0)).To3d(), 32));
            }
         }
      }

      /// <summary>
      /// data is the edit id: 10–13 sets a side length, 1 sets Name, and 2 parses JBZJ with an
      /// optional leading name and a BZText line. Non-int data and any other id return false.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public override bool ReceiveInput(string txt, object data)
      {
         bool result;
         bool flag = data is int;
         if (flag)
         {
            int num = (int)data;
            bool flag2 = num >= 10 && num <= 13;
            if (flag2)
            {
               // A leading "@" means the geometry is moved to match the length; without it, only
               // the label override changes.
               bool flag3 = txt.StartsWith("@");
               if (flag3)
               {
                  txt = txt.Substring(1);
               }
               num -= 10;
               // Unparseable text or a Min of 0 clears the override and returns true; a Min below
               // 50 returns false and changes nothing.
               Grand.SLength? sLength = Grand.SLength.Extract(ref txt, (int)this.Danwei, false);
               Grand.SLength sLength2;
               bool flag4 = !sLength.HasValue;
               if (flag4)
               {
                  this.mLen[num] = Grand.SLength.ZERO;
                  result = true;
               }
               else
               {
                  sLength2 = sLength.Value;
                  bool flag5 = sLength2.Min == 0;
                  if (flag5)
                  {
                     this.mLen[num] = Grand.SLength.ZERO;
                     result = true;
                  }
                  else
                  {
                     bool flag6 = sLength2.Min < 50;
                     if (flag6)
                     {
                        result = false;
                     }
                     else
                     {
                        bool flag7 = flag3;
                        if (flag7)
                        {
                           // One end stays fixed while the other corner slides along the side's
                           // own direction. Side 0 fixes mPoint[1] and moves mPoint[0]; side 1
                           // fixes 2 and moves 1; side 2 fixes 2 and moves 3; side 3 fixes 3 and
                           // moves 0. With mPoint[2] = (0,0) and mPoint[1] = (0,1000), "@800" on
                           // side 1 puts mPoint[1] at (0,800). Only one corner moves, so the
                           // opposite side keeps its length.
                           bool flag8 = num == 0;
                           if (flag8)
                           {
                              this.mPoint[0] = this.mPoint[1] + (this.mPoint[0] - this.mPoint[1]).Normal() * (double)sLength2.Min;
                           }
                           else
                           {
                              bool flag9 = num == 1;
                              if (flag9)
                              {
                                 this.mPoint[1] = this.mPoint[2] + (this.mPoint[1] - this.mPoint[2]).Normal() * (double)sLength2.Min;
                              }
                              else
                              {
                                 bool flag10 = num == 2;
                                 if (flag10)
                                 {
                                    this.mPoint[3] = this.mPoint[2] + (this.mPoint[3] - this.mPoint[2]).Normal() * (double)sLength2.Min;
                                 }
                                 else
                                 {
                                    bool flag11 = num == 3;
                                    if (flag11)
                                    {
                                       this.mPoint[0] = this.mPoint[3] + (this.mPoint[0] - this.mPoint[3]).Normal() * (double)sLength2.Min;
                                    }
                                 }
                              }
                           }
                           // When IsOne holds, the override is cleared so the label reads the new
                           // geometric length; any other value is kept as the override.
                           this.mLen[num] = (sLength2.IsOne ? Grand.SLength.ZERO : sLength2);
                           result = true;
                        }
                        else
                        {
                           // Text equal to the rounded geometric length clears the override
                           // instead of storing the same value twice.
                           bool flag12 = txt == this.Length(num).ToString();
                           if (flag12)
                           {
                              this.mLen[num] = Grand.SLength.ZERO;
                           }
                           else
                           {
                              this.mLen[num] = sLength2;
                           }
                           result = true;
                        }
                     }
                  }
               }
               return result;
            }
            // The name is trimmed; an unchanged name falls through to the final false.
            bool flag13 = num == 1;
            if (flag13)
            {
               txt = txt.Trim();
               bool flag14 = txt != this.Name;
               if (flag14)
               {
                  this.Name = txt;
                  result = true;
                  return result;
               }
            }
            else
            {
               bool flag15 = num == 2;
               if (flag15)
               {
                  string text = "";
                  bool flag16 = false;
                  // A leading word is split off as a name only when Name is empty and a space
                  // follows at least one character, so "A1 rest" yields "A1" and leaves "rest" to
                  // parse.
                  bool flag17 = this.Name == "";
                  if (flag17)
                  {
                     int num2 = txt.IndexOf(' ');
                     bool flag18 = num2 > 0;
                     if (flag18)
                     {
                        string text2 = txt.Substring(0, num2).Trim();
                        bool flag19 = text2 != this.Name;
                        if (flag19)
                        {
                           text = text2;
                           flag16 = true;
                        }
                        txt = txt.Substring(num2 + 1);
                     }
                  }
                  // JB.Replace runs before extraction; the split-off name is applied only when a
                  // JBZJ value is actually extracted.
                  txt = JB.Replace(txt, true);
                  Grand.SL_JB_ZJ? sL_JB_ZJ = SL_JB_ZJ.Extract(ref txt, true);
                  bool flag20 = flag16 && sL_JB_ZJ != null;
                  if (flag20)
                  {
                     this.Name = text;
                  }
                  bool flag21 = sL_JB_ZJ != null;
                  if (flag21)
                  {
                     // BZText comes from the second line of the text left after extraction; if
                     // that line is missing, BZText is cleared.
                     string[] array = txt.Split(new char[]
                     {
                     '\n'
                     });
                     string text3 = (array.Length > 1) ? array[1].Trim() : "";
                     bool flag22 = this.BZText != text3;
                     if (flag22)
                     {
                        this.BZText = text3;
                        flag16 = true;
                     }
                  }
                  bool flag23 = sL_JB_ZJ != null && sL_JB_ZJ.Value != this.JBZJ;
                  if (flag23)
                  {
                     this.JBZJ = sL_JB_ZJ.Value;
                     flag16 = true;
                  }
                  // flag16 collects the name, BZText and JBZJ change flags set above.
                  result = flag16;
                  return result;
               }
            }
         }
         result = false;
         return result;
      }

      /// <summary>
      /// Puts a FindTextGrip at the segment's midpoint, pushed off by off along Rotate90 of the
      /// segment direction; gs must be a List&lt;Grip&gt;.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void AddGrip(Point2d sp, Point2d ep, double off, int id, object gs)
      {
         SegmentLine2d segmentLine2d = new SegmentLine2d(sp, ep);
         Point2d midPoint = segmentLine2d.MidPoint;
         Vector2d vector = segmentLine2d.Vector().Normal();
         Vector2d v = vector.Rotate90();
         midPoint += v * off;
         ((List<Grip>)gs).Add(new FindTextGrip(midPoint.To3d(), id));
      }

      /// <summary>
      /// Corner grips (10–13) and the text-anchor grip (1) come first; Draw2 then appends label
      /// grips 20–23, 31 and 32. Each id selects a branch in MoveGripPoints.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public override void GetGripPoints(List<Grip> grips)
      {
         grips.Add(new Grip(this.TextPoint.To3d(), 1));
         grips.Add(new Grip(this.mPoint[0].To3d(), 10));
         grips.Add(new Grip(this.mPoint[1].To3d(), 11));
         grips.Add(new Grip(this.mPoint[2].To3d(), 12));
         grips.Add(new Grip(this.mPoint[3].To3d(), 13));
         this.Draw2(grips);
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public override void MoveGripPoints(Grip g, Vector3d offset)
      {
         // g.Data must hold an int id.
         int num = (int)g.Data;
         bool flag = num >= 10 && num <= 13;
         if (flag)
         {
            num -= 10;
            Point2d point2d = this.mPoint[num] + offset;
            // For corner k, X snaps to corner |k−3| and Y to corner (1−k) mod 4: corner 0 uses 3
            // and 1, corner 1 uses 2 and 0, corner 2 uses 1 and 3, and corner 3 uses 0 and 2.
            // These match the shared-X and shared-Y pairs of Diagonal's layout.
            Point2d point2d2 = this.mPoint[Math.Abs(num - 3)];
            int index = 1 - num;
            bool flag2 = index < 0;
            if (flag2)
            {
               index += 4;
            }
            Point2d point2d3 = this.mPoint[index];
            // Snapping works within 20 units: moving corner 0 to (1015, 2008), with mPoint[3].X =
            // 1000 and mPoint[1].Y = 2000, gives (1000, 2000).
            bool flag3 = Math.Abs(point2d2.X - point2d.X) < 20.0;
            if (flag3)
            {
               point2d.X = point2d2.X;
            }
            bool flag4 = Math.Abs(point2d3.Y - point2d.Y) < 20.0;
            if (flag4)
            {
               point2d.Y = point2d3.Y;
            }
            this.mPoint[num] = point2d;
         }
         else
         {
            bool flag5 = num == 1;
            if (flag5)
            {
               // The new TextPoint is the grip location plus the drag offset.
               Point2d textPoint = g.Point.To2d() + offset;
               this.TextPoint = textPoint;
            }
            else
            {
               // A label grip is ignored unless it belongs to this entity. Otherwise, the text
               // found where it was dropped is applied as a side-length edit.
               bool flag6 = num >= 20 && num <= 23;
               if (flag6)
               {
                  bool flag7 = !g.entity.Equals(this);
                  if (flag7)
                  {
                     return;
                  }
                  // Maps label grip ids 20–23 onto side edit ids 10–13.
                  num -= 10;
                  string text = this.PointSele(g.Point + offset);
                  bool flag8 = text != null;
                  if (flag8)
                  {
                     bool flag9 = this.ReceiveInput(text, num);
                     if (flag9)
                     {
                        // Created runs only when ReceiveInput reports a change.
                        this.Created();
                     }
                  }
               }
               else
               {
                  bool flag10 = num == 31;
                  if (flag10)
                  {
                     bool flag11 = !g.entity.Equals(this);
                     if (flag11)
                     {
                        return;
                     }
                     // Maps name grip 31 onto edit id 1.
                     num -= 30;
                     string text2 = this.PointSele(g.Point + offset);
                     bool flag12 = text2 != null;
                     if (flag12)
                     {
                        bool flag13 = this.ReceiveInput(text2, num);
                        if (flag13)
                        {
                           this.Created();
                        }
                     }
                  }
                  else
                  {
                     bool flag14 = num == 32;
                     if (flag14)
                     {
                        bool flag15 = !g.entity.Equals(this);
                        if (flag15)
                        {
                           return;
                        }
                        // Grip 32 tries to parse the picked text as JBZJ; if that fails, the whole
                        // trimmed text becomes BZText. Created runs in both cases.
                        num -= 30;
                        string text3 = this.PointSele(g.Point + offset);
                        bool flag16 = text3 != null;
                        if (flag16)
                        {
                           text3 = JB.Replace(text3, true);
                           Grand.SL_JB_ZJ? sL_JB_ZJ = SL_JB_ZJ.Extract(ref text3, false);
                           bool flag17 = sL_JB_ZJ.HasValue;
                           if (flag17)
                           {
                              this.JBZJ = sL_JB_ZJ.Value;
                           }
                           else
                           {
                              this.BZText = text3.Trim();
                           }
                           this.Created();
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Returns the text of the first IText or DbMText that Pick accepts inside a 100-by-100 box
      /// centred on pt. Returns null when there is no document or no text is found.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private string PointSele(Point3d pt)
      {
         bool flag = this.Doc() == null;
         string result;
         if (flag)
         {
            result = null;
         }
         else
         {
            RingSleeve.TextPicker picker = new RingSleeve.TextPicker();
            SnowDraw snowDraw = (SnowDraw)this.Doc();
            picker.txt = null;
            // After Pick captures text it stops accepting, because txt is no longer null.
            snowDraw.GetEditor.FindEntityAll(pt + new Vector3d(-50.0, -50.0, 0.0), pt + new Vector3d(50.0, 50.0, 0.0), false, new Func<Entity, bool>(picker.Pick));
            result = picker.txt;
         }
         return result;
      }

      /// <summary>
      /// Writes, in order: the base data, a 0 byte, TextPoint, JBZJ, Name, BZText, the corners, a
      /// flag saying whether every override is zero, and mLen only when that flag is false.
      /// ReadFiele reads in the same order, so both methods must change together.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public override void WriteFiele(SnowFile f)
      {
         base.WriteFiele(f);
         f.WriteByte(0);
         f.WritePoint2d(this.TextPoint);
         f.WriteObject<Grand.SL_JB_ZJ>(this.JBZJ);
         f.WriteText(this.Name, VerClass.TxtEncoding);
         f.WriteText(this.BZText, VerClass.TxtEncoding);
         f.WritePoint2dArray(this.mPoint);
         // The flag is true when mLen is null, empty or all four ZERO, so the common no-override
         // case stores a single bool.
         bool val = this.mLen == null || this.mLen.Length == 0 || (this.mLen[0].IsZero && this.mLen[1].IsZero && this.mLen[2].IsZero && this.mLen[3].IsZero);
         f.WriteBool(val);
         bool flag = !val;
         if (flag)
         {
            UntilClass.WriteObjectArray(f, (from F in this.mLen
                                            select (Grand.IFileObject)F).ToArray<Grand.IFileObject>());
         }
      }

      /// <summary>
      /// The leading byte is read and discarded. mLen is reset to four ZERO so that a true flag
      /// leaves fresh overrides rather than earlier state.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public override void ReadFiele(SnowFile f)
      {
         base.ReadFiele(f);
         f.ReadByte();
         this.TextPoint = f.ReadPoint2d();
         this.JBZJ = f.ReadObject<Grand.SL_JB_ZJ>();
         this.Name = f.ReadText(VerClass.TxtEncoding);
         this.BZText = f.ReadText(VerClass.TxtEncoding);
         this.mPoint = f.ReadPoint2dArray();
         this.mLen = new Grand.SLength[]
         {
         Grand.SLength.ZERO,
         Grand.SLength.ZERO,
         Grand.SLength.ZERO,
         Grand.SLength.ZERO
         };
         bool flag = f.ReadBool();
         if (!flag)
         {
            // mLen takes whatever count the file holds.
            this.mLen = (from F in UntilClass.ReadObjectArray<Grand.SLength>(f)
                         select F).ToArray<Grand.SLength>();
         }
      }

      /// <summary>
      /// Moves only the corners and TextPoint; mLen overrides are kept, so an overridden label
      /// shows the same value after scaling.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public override void Transform(Matrax3d m)
      {
         this.mPoint[0] = this.mPoint[0].Transform(m);
         this.mPoint[1] = this.mPoint[1].Transform(m);
         this.mPoint[2] = this.mPoint[2].Transform(m);
         this.mPoint[3] = this.mPoint[3].Transform(m);
         this.TextPoint = this.TextPoint.Transform(m);
      }

      /// <summary>
      /// Stirrups with a count of zero are skipped. Shape "5-321" is used only when opposite sides
      /// are equal after rounding the squared lengths, and the absolute dot product of the unit sides at
      /// corner 0 is below 0.01745. Otherwise the stirrup goes out as a closed polyline.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      internal void SendOut(BookOutput bk)
      {
         bool flag = this.JBZJ.SL == 0;
         if (!flag)
         {
            bool flag2 = Math.Round((this.mPoint[1] - this.mPoint[0]).LengthSqrd()) == Math.Round((this.mPoint[2] - this.mPoint[3]).LengthSqrd()) && Math.Round((this.mPoint[1] - this.mPoint[2]).LengthSqrd()) == Math.Round((this.mPoint[0] - this.mPoint[3]).LengthSqrd());
            if (flag2)
            {
               Vector2d v = (this.mPoint[1] - this.mPoint[0]).Normal();
               Vector2d v2 = (this.mPoint[3] - this.mPoint[0]).Normal();
               bool flag3 = Math.Abs(v * v2) < 0.01745;
               if (flag3)
               {
                  bk.Start();
                  bk.SLJBZJ = this.JBZJ;
                  bk.Name = this.Name;
                  bk.BeiZhu = this.BZText;
                  bk.AddBH("5-321");
                  // Lengths are added as side 2 then side 1, each being the override or the
                  // rounded geometric value.
                  bk.AddLength(this.GetLength2(2));
                  bk.AddLength(this.GetLength2(1));
                  bk.End();
                  return;
               }
            }
            // The fallback polyline closes itself by repeating mPoint[0] and carries JBZJ, Name
            // and BZText; MEndType is set to 37.
            MultiLines multiLines = new MultiLines();
            multiLines.MEndType = 37;
            multiLines.JBZJ = this.JBZJ;
            multiLines.Name = this.Name;
            multiLines.BZText = this.BZText;
            multiLines.Points = new MPT[]
            {
            new PolyPoint(this.mPoint[0]),
            new PolyPoint(this.mPoint[1]),
            new PolyPoint(this.mPoint[2]),
            new PolyPoint(this.mPoint[3]),
            new PolyPoint(this.mPoint[0])
            };
            multiLines.SendOut(bk);
         }
      }

      /// <summary>
      /// Uses the same selection rules as the BookOutput overload, but produces a Hashtable entry
      /// for the "5-321" case or delegates to MultiLines otherwise.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      internal void SendOut(ArrayList arrayList)
      {
         bool flag = this.JBZJ.SL == 0;
         if (!flag)
         {
            bool flag2 = Math.Round((this.mPoint[1] - this.mPoint[0]).LengthSqrd()) == Math.Round((this.mPoint[2] - this.mPoint[3]).LengthSqrd()) && Math.Round((this.mPoint[1] - this.mPoint[2]).LengthSqrd()) == Math.Round((this.mPoint[0] - this.mPoint[3]).LengthSqrd());
            if (flag2)
            {
               Vector2d v = (this.mPoint[1] - this.mPoint[0]).Normal();
               Vector2d v2 = (this.mPoint[3] - this.mPoint[0]).Normal();
               bool flag3 = Math.Abs(v * v2) < 0.01745;
               if (flag3)
               {
                  Hashtable hashtable = new Hashtable();
                  arrayList.Add(hashtable);
                  hashtable.Add("name", this.Name);
                  hashtable.Add("keywords", this.JBZJ.ToString());
                  hashtable.Add("beizhu", this.BZText);
                  hashtable.Add("ty_bh", "5-321");
                  // gongshi lists side 1 then side 2, the reverse of the order used by the
                  // BookOutput overload.
                  hashtable.Add("gongshi", new string[]
                  {
                  this.GetLength2(1).ToString(),
                  this.GetLength2(2).ToString()
                  });
                  return;
               }
            }
            MultiLines multiLines = new MultiLines();
            multiLines.MEndType = 37;
            multiLines.JBZJ = this.JBZJ;
            multiLines.Name = this.Name;
            multiLines.BZText = this.BZText;
            multiLines.Points = new MPT[]
            {
            new PolyPoint(this.mPoint[0]),
            new PolyPoint(this.mPoint[1]),
            new PolyPoint(this.mPoint[2]),
            new PolyPoint(this.mPoint[3]),
            new PolyPoint(this.mPoint[0])
            };
            multiLines.SendOut(arrayList);
         }
      }

      /// <summary>
      /// Passes straight through to TableEntity.OutBook.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public static void OutBook(Editor t, BookOutput book, List<object> es)
      {
         TableEntity.OutBook(t, book, es);
      }

      /// <summary>
      /// Holds the result of one PointSele search; txt is set to null before each search so that
      /// the first accepted text is kept.
      /// </summary>
      private sealed class TextPicker
      {
         public string txt;

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         internal bool Pick(Entity ent)
         {
            bool flag = this.txt == null && (ent is IText || ent is DbMText);
            if (flag)
            {
               this.txt = ((IText)ent).Text;
               return true;
            }
            return false;
         }
      }
   }
}
