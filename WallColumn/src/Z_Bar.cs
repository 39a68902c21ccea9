/*
 * Models one bar as a document entity at a 2D point, with a spec (JB_ZJ), the elevations SY, CY
 * and EY, the end values TWG and BWG, and a Joint. It is read from and written to one XML element,
 * and it is drawn, picked, moved and edited in place like the other entities. Setters for the
 * point, spec and isC call Created(). Through QuaveroT it finds the matching bar on the floor
 * above or below. GetData_T, GetData_B and GetData_C then build OutBookData rows, and SetData
 * turns each row into the ImageData string.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using Bamboo;
using Cherry;
using Enchor;

#endregion

namespace WallColumn {
	// 纵筋
	public class Z_Bar : Entity
	{
		/// <summary>
		/// _JBZJF is an optional second spec. When it is empty, the JBZJF getter falls back to
		/// _JBZJ.
		/// </summary>
		private JB_ZJ _JBZJ, _JBZJF;
		private Point2D _Point;
		/// <summary>
		/// The EY, CY and SY setters pass values through EString.goLong10. Writing these fields
		/// directly, as the XmlNode constructor does, skips that step.
		/// </summary>
		public long _EY, _CY, _SY;
		public Joint Joint;
		/// <summary>
		/// A nonzero TWG or BWG ends the search for a bar above or below (see T_Z_Bar and B_Z_Bar).
		/// Their signs are compared in SetData and LispText.
		/// </summary>
		public int TWG, BWG;
		public QuaveroT QuaveroT = null;
		private bool isc;
		/// <summary>
		/// BPoint is an offset from Point, so SBPoint = Point + BPoint. B_Z_Bar and GetData_T use
		/// SBPoint when they look for the bar below.
		/// </summary>
		public Point2D BPoint;
		private string ls;
		public long EY
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => _EY;
			[MethodImpl(MethodImplOptions.NoInlining)] set => _EY = EString.goLong10(value);
		}

		public long CY
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => _CY;
			[MethodImpl(MethodImplOptions.NoInlining)] set => _CY = EString.goLong10(value);
		}

		public long SY
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => _SY;
			[MethodImpl(MethodImplOptions.NoInlining)] set => _SY = EString.goLong10(value);
		}

		public JB_ZJ JBZJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => _JBZJ;
			[MethodImpl(MethodImplOptions.NoInlining)] set { _JBZJ = value; Created(); }
		}

		public JB_ZJ JBZJF
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => _JBZJF.IsEmpty ? _JBZJ : _JBZJF;
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				// Assigning the same spec as JBZJ stores an empty value. ToString then omits the
				// JBZJF attribute and the getter returns _JBZJ. This setter does not call
				// Created().
				if (_JBZJ == value)
					_JBZJF = new JB_ZJ();
				else _JBZJF = value;
			}
		}

		public Point2D Point
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => _Point;
			[MethodImpl(MethodImplOptions.NoInlining)] set { _Point = value; Created(); }
		}
		public Point2D SBPoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => _Point + BPoint;
			// Only the offset is stored, so SBPoint follows later changes to Point.
			[MethodImpl(MethodImplOptions.NoInlining)] set => BPoint = (value - _Point).Point;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] 
        public Z_Bar(string s) => JBZJ = s;
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public Z_Bar(string s, Point2D pt) { JBZJ = s; Point = pt; }
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public Z_Bar(JB_ZJ s, Point2D pt) { JBZJ = s; Point = pt; }

		public double X
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => Point.X;
			[MethodImpl(MethodImplOptions.NoInlining)] set { _Point.X = value; Created(); }
		}

		public double Y
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => Point.Y;
			[MethodImpl(MethodImplOptions.NoInlining)] set { _Point.Y = value; Created(); }
		}

		public bool isC
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => isc;
			[MethodImpl(MethodImplOptions.NoInlining)] set { isc = value; Created(); }
		}

		/// <summary>
		/// Plain Euclidean distance. For a bar at (0,0) and pt (3,4), the result is 5.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public double Length(Point2D pt)
		{
			double a = pt.X - X;
			double b = pt.Y - Y;
			return Math.Sqrt(a * a + b * b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Z_Bar(XmlNode Node)
		{
			string s = ZAN.AttrVal<string>(Node, "s");
			_Point = ZAN.AttrVal<string>(Node, "pt");
			BPoint = ZAN.AttrVal<string>(Node, "bpt");
			_JBZJ = ZAN.AttrVal<string>(Node, "JBZJ");
			isc = ZAN.AttrVal<bool>(Node, "isc");
			Joint = ZAN.AttrVal<string>(Node, "Joint");
			_SY = (long)ZAN.AttrVal<double>(Node, "SY");
			_EY = (long)ZAN.AttrVal<double>(Node, "EY");
			_CY = (long)ZAN.AttrVal<double>(Node, "CY");
			TWG = ZAN.AttrVal<int>(Node, "TWG");
			BWG = ZAN.AttrVal<int>(Node, "BWG");
			_JBZJF = ZAN.AttrVal<string>(Node, "JBZJF");
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public override string ToString()
		{
			// Written as the element Z_Bar(XmlNode) reads, one attribute per value.
			string s = "<WallColumn.Z_Bar pt=\"" + _Point + "\" JBZJ=\"" + JBZJ + "\" isc=\"" + isC + "\"";
			string ja = "";
			// The Joint attribute is written only when the bar starts more than one joint length
			// below CY and ends above CY. For example, SY=0, CY=3000, Joint.Length=500 and EY=3500
			// gives 0 < 2500 and 3500 > 3000, so it is written.
			if (SY < CY - Joint.Length && EY > CY)
				ja = " Joint=\"" + Joint.ToString() + "\"";
			string str = "";
			// Zero values and a zero BPoint are left out to keep the element short.
			if (SY != 0) str += " SY=\"" + SY + "\"";
			if (EY != 0) str += " EY=\"" + EY + "\"";
			if (CY != 0) str += " CY=\"" + CY + "\"";
			if (TWG != 0) str += " TWG=\"" + TWG + "\"";
			if (BWG != 0) str += " BWG=\"" + BWG + "\"";
			if (BPoint.X != 0 || BPoint.Y != 0) str += " bpt=\"" + BPoint + "\"";
			if (!_JBZJF.IsEmpty)
				str += " JBZJF=\"" + _JBZJF + "\"";
			return s + ja + str + " />";
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public override void DrawShow(bool boo = true)
		{
			// The disc colour shows isc: white when it is set, slate gray otherwise.
			if (isc)
				ZAN.DrawCake(Color3ub.White, Point, 12);
			else
				ZAN.DrawCake(Color3ub.SlateGray, Point, 12);
			string s = JBZJ.ZJ.ToString();
			// The label's measured width d1 is scaled by 18/d1. For example, a width of 36 gives a
			// factor of 0.5.
			double d1 = SHX.GetWidth(s, 16.97, 1);
			double xs = 18 / d1;
			ZAN.DrawString(Color3ub.Blue, s, new Point2D(Point.X - 8.45, Point.Y - 8.45, 0), 16.97, 0, default, xs);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] 
        public override bool GridPick(Box2D e) => e.Intersection(DBox());
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public override Box2D DBox() => new Box2D(Point.X - 12, Point.Y - 12, Point.X + 12, Point.Y + 12);

		[MethodImpl(MethodImplOptions.NoInlining)] 
        public override CatchPt FindEndCatch(Box2D e, Point2D p)
		{
			// Snaps to the centre only when the pick box contains the point itself.
			if (e.Intersection(Point))
				return new CatchEndPoint(Point);
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] 
        public override void Move(double x, double y, double z)
		{
			// z is ignored. Created() runs only when the bar belongs to a document.
			_Point.X += x;
			_Point.Y += y;
			if (Document != null)
				Created();
		}

		[MethodImpl(MethodImplOptions.NoInlining)] 
        public override bool Select(Box2D e) => e.Intersection(DBox());
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public override bool LBoxSelect(Box2D e) => e.Intersection(Point);

		[MethodImpl(MethodImplOptions.NoInlining)] public override TextBox GetTextBox()
		{
			if (Document == null)
				return null;
			// Opens an in-place editor over DBox with the full spec text. Leaving the box parses
			// the text back into JBZJ.
			TextBox textBox = Document.CreateTextBox(DBox(), 30, JBZJ.ToString());
			if (textBox != null)
			{
				textBox.Leave += textBox_Leave;
				textBox.TextAlign = HorizontalAlignment.Center;
			}
			return textBox;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] private void textBox_Leave(object sender, EventArgs e)
		{
			string s = ((TextBox)sender).Text;
			// The JBZJ setter already calls Created(). The block below also clears the selection
			// and the grips, then calls Created() again.
			JBZJ = s;
			if (Document != null)
			{
				Document.Selections = null;
				Document.Pinchs.Clear();
				Created();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] 
        public override void GetPinch(List<Pinch> Pinchs) => Pinchs.Add(new Pinch(this, _Point, 0, MovePinch));

		[MethodImpl(MethodImplOptions.NoInlining)] private void MovePinch(Pinch p, Entity e)
		{
			_Point = p.Point;
			if (Document != null)
				Created();
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public Z_Bar T_Z_Bar()
		{
			// A bar with a top value has no bar above it. The lookup uses Point, not SBPoint,
			// shifted by the QuaveroT insertion point.
			if (TWG != 0)
				return null;
			if (QuaveroT == null || QuaveroT.Floor == null)
				return null;
			Floor floor = QuaveroT.Floor.Engineering.FindFloor_T(QuaveroT.Floor);
			if (floor == null)
				return null;
			Z_Bar z_Bar = floor.FindBar_T(Point + QuaveroT.InsertionPoint, QuaveroT);
			if (z_Bar == null)
				return null;
			// The bar above is rejected when it starts below its own CY or has a bottom value.
			if (z_Bar.SY < z_Bar.CY || z_Bar.BWG != 0)
				return null;
			return z_Bar;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public Z_Bar B_Z_Bar()
		{
			// A bar below is only sought when this bar starts at or above CY and has no bottom
			// value. The lookup uses the offset position SBPoint.
			if (SY < CY || BWG != 0)
				return null;
			if (QuaveroT == null || QuaveroT.Floor == null)
				return null;
			Floor floor = QuaveroT.Floor.Engineering.FindFloor_B(QuaveroT.Floor);
			if (floor == null)
				return null;
			Z_Bar z_Bar = floor.FindBar_B(SBPoint + QuaveroT.InsertionPoint, QuaveroT);
			if (z_Bar == null)
				return null;
			if (z_Bar.TWG != 0)
				return null;
			return z_Bar;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public OutBookData GetData_T(QuaveroT dy, Floor FB, Floor Floor, Floor FT)
		{
			OutBookData oup = new OutBookData();
			ImageData = "";
			// Rows cover the part above CY. A non-positive rounded length returns null before any
			// joint work.
			int ZGlen = ZAN.Round(EY - CY, 10);
			if (ZGlen <= 0)
				return null;
			oup.Name = "FZW";
			oup.ZJ = JBZJF.ToString();
			oup.L = ZGlen;
			if (SY >= CY)
			{
				if (BWG != 0)
					oup.BWG = BWG;
				else if (FB != null)
				{
					Z_Bar zb = FB.FindBar_B(SBPoint + dy.InsertionPoint, dy);
					if (zb != null && zb.TWG == 0)
					{
						// BBDis is the gap between the lower bar's top and this CY. Values
						// strictly between -10 and 10 count as meeting. For example, zb.EY=3005
						// and CY=3000 give 5. Above 10, J1 becomes "旁" plus the gap, such as
						// "旁150". Values of exactly 10 or at most -10 keep the joint name.
						var BBDis = (int)(zb.EY - CY);
						JointType BFJJT = Floor.GetJointType(JBZJF);
						oup.J1 = Joint.GetName(BFJJT);
						if (BBDis < 10 && BBDis > -10)
						{
							if (BFJJT == JointType.套筒)
							{
								if (JBZJF.ZJ != zb.JBZJF.ZJ)
									oup.J1 += zb.JBZJF.ZJ;
							}
							else if (BFJJT == JointType.对焊)
							{
								oup.J1 = "对";
							}
						}
						else if (BBDis > 10)
						{
							oup.J1 = "旁";
							oup.J1 += BBDis;
						}
					}
				}
			}
			else
			{
				// The bar starts below CY, so J1 is the first character of the joint type name
				// plus its length. L also adds the joint length: EY-CY=1000 with Joint.Length=500
				// gives 1500 before rounding.
				string temstr = Joint.Type.ToString().Substring(0, 1);
				if (Joint.Length > 0)
					temstr += Joint.Length;
				oup.J1 = temstr;
				if (Joint.Type == JointType.套筒)
				{
					if (JBZJF.ZJ != JBZJ.ZJ)
					{
						oup.J1 += JBZJ.ZJ;
					}
				}
				oup.L = ZAN.Round(EY - CY + Joint.Length, 10);
			}
			if (TWG != 0)
				oup.TWG = TWG;
			else if (FT != null)
			{
				// The bar above is looked up with Point. Its tolerance is ±10, since the tests are
				// strict < 11 and > -11.
				Z_Bar zb = FT.FindBar_T(Point + dy.InsertionPoint, dy);
				if (zb != null && zb.SY >= zb.CY && zb.BWG == 0)
				{
					var BBDis = (int)(EY - zb.CY);
					JointType BFJJT = FT.GetJointType(JBZJF);
					if (BBDis < 11 && BBDis > -11)
					{
						// "沿" requires both this JBZJF and the upper bar's JBZJ to map to 套筒 on
						// FT.
						if (BFJJT == JointType.套筒 && FT.GetJointType(zb.JBZJ) == JointType.套筒)
							oup.J2 = "沿";
						else if (BFJJT == JointType.对焊)
							oup.J2 = "对";
					}
				}
			}
			SetData(oup);
			return oup;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public OutBookData GetData_B(Floor FB, Floor FI, Floor FT,double SBGAO)
		{
			// Only bars starting below CY get a row for the lower part. Lengths of 50 or less are
			// dropped further down.
			if (SY >= CY)
				return null;
			OutBookData oup = new OutBookData();
			int ZGlen = ZAN.Round(CY - SY, 10);
			ImageData = "";
			oup.BWG = BWG;
			if (EY > CY)
			{
				if (Joint.Type == JointType.套筒)
					oup.J2 = "套筒";
			}
			else
			{
				if (TWG != 0)
				{
					oup.TWG = TWG;
				}
				else
				{
					// This uses _JBZJ on FI, not JBZJF as GetData_T does.
					JointType BFJJT = FI.GetJointType(_JBZJ);
					if (BFJJT == JointType.套筒)
						oup.J2 = "沿";
				}
			}
			if (ZGlen <= 50)
				return null;
			oup.Name = "BHD";
			oup.ZJ = _JBZJ.ToString();
			oup.L = ZGlen;
			// For example, SBGAO-SY=43 gives 4.3+0.05, which rounds to 4, so 40. A value of 47
			// gives 4.75, which rounds to 5, so 50.
			var BBBH = ceiling(SBGAO - SY, 10);
			oup.BZ = "保护层" + BBBH;

			SetData(oup);
			return oup;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ceiling(double num,int intr)
		{
			// The +0.05 is added before Math.Round, so this is not a true ceiling. A value of 4.3
			// still rounds down.
			return (int)(Math.Round(num/intr+0.05)*intr);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public object GetData_C(SortedList<string, int[]> LS, bool isB, Func<JB_ZJ, JointType> JTOU)
		{
			OutBookData oup = new OutBookData();
			ImageData = "";
			string s0 = _JBZJ.ToString();
			string s1 = isC ? "C" : "F";
			string s = s0 + s1;
			int[] q = null;
			// The lookup tries the spec plus "C"/"F" first, then the spec alone, then the letter
			// alone. q must hold at least three values: bottom, length and top.
			if (LS.ContainsKey(s))
				q = LS[s];
			else if (LS.ContainsKey(s0))
				q = LS[s0];
			else if (LS.ContainsKey(s1))
				q = LS[s1];
			if (q == null) return null;
			if (q[1] <= 50)
				return null;

			oup.BWG = q[0];
			oup.TWG = q[2];
			oup.J1 = "";
			oup.J2 = "";
			JointType BFJJT = JTOU(_JBZJ);
			// J1 gets the joint name only when there is no bottom value and isB is false.
			if (oup.BWG == 0 && !isB)
			{
				oup.J1 = Joint.GetName(BFJJT);
			}
			if (oup.TWG == 0 && BFJJT == JointType.套筒)
			{
				oup.J2 = "沿";
			}

			oup.Name = "ZJ";
			oup.ZJ = s0;
			oup.SL = 1;
			oup.XS = 1;
			oup.L = q[1];
			oup.BZ = "";
			SetData(oup);
			return oup;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public Z_Bar Mirro(Line2D L)
		{
			Point2D pt1 = RLibrary.Mirror(_Point, L);
			Point2D sbt = RLibrary.Mirror(SBPoint, L);
			// The initializer runs after the constructor has set Point, so SBPoint stores its
			// offset from the mirrored point. SY, EY and CY pass through their goLong10 setters.
			return new Z_Bar(JBZJ.ToString(), pt1) { SBPoint = sbt, SY = SY, EY = EY, CY = CY, TWG = TWG, BWG = BWG, isC = isC, Joint = Joint };
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public bool FidArc(ColumnArc A)
		{
			// D is compared against squared radii. The result is true only in the ring between
			// (R-50)² and R² around the origin. For R=500, that is 202500 to 250000.
			double D = Point & default(Point2D);
			if (D > A.Radius * A.Radius)
				return false;
			if (D < (A.Radius - 50) * (A.Radius - 50))
				return false;
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public override string LispText(double x, double y, string layer)
		{
			string lsp = TexLsp;
			// LT places the full spec at the point. TS fills the TexLsp template with the ZJ
			// value. lsp is then reused as the size-35 template for the length label, offset by
			// +35 in x and y.
			string LT = "(command \"TEXT\" \"STYLE\" \"FZZJW\"  20 \"0\" (list {0} {1} 0.0) 300 0 \"{2}\")";
			LT = string.Format(LT, (Point.X + x).ToString(), (Point.Y + y).ToString(), JBZJ.ToString());
			string TS = string.Format(lsp, JBZJ.ZJ.ToString(), (Point.X + x).ToString(), (Point.Y + y).ToString());
			lsp = "(command \"TEXT\" \"STYLE\" \"FZZJW\" 35 \"0\" (list {0} {1} 0.0) 300 0 {2})";

			// With no layer, a bar starting at or above CY with CY+10 below WallData.BaoGao gets
			// only the two spec texts.
			if ((string.IsNullOrEmpty(layer) || layer == "") && CY <= SY && CY + 10 < WallData.BaoGao)
				return LT + TS;

			double tx = Point.X + x + 35;
			double ty = Point.Y + y + 35;
			if (string.IsNullOrEmpty(layer) || layer == "" || (CY <= SY && CY + 10 < WallData.BaoGao))
			{
				// The length is given in thousandths, so 2350 prints "2.35". The joint length is
				// added only when the bar starts below CY.
				int lenth = ZAN.Round(EY - CY + (SY < CY ? Joint.Length : 0), 10);
				if (lenth > 0)
				{
					double div = lenth / 1000.0;
					string s = div.ToString();
					if (CY <= SY)
					{
						if (TWG != 0 && BWG != 0)
						{
							// For a bar starting at CY, "=" marks end values with the same sign.
							// "Z" marks opposite signs or a single end value. A bar starting below
							// CY with TWG gets "S".
							if (TWG > 0 & BWG > 0 || TWG < 0 & BWG < 0)
								s = "=" + s;
							else s = "Z" + s;
						}
						else if (TWG != 0 || BWG != 0)
						{
							s = "Z" + s;
						}
					}
					else if (TWG != 0)
						s = "S" + s;
					TS += string.Format(lsp, tx, ty, s);
				}
			}
			else
			{
				// The lower-part label is printed only above 90, with "X" when there is a bottom
				// value.
				int lenth = ZAN.Round(CY - SY, 10);
				if (lenth > 90)
				{
					double div = lenth / 1000.0;
					string s = div.ToString();
					if (BWG != 0)
						s = "X" + s;
					TS += string.Format(lsp, tx, ty, s);
				}
			}
			return LT + TS;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static void OrderBy(List<Z_Bar> ps)
		{
			if (ps.Count < 2)
			{
				return;
			}
			Z_Bar value;
			// An insertion sort using Point's < operator. Equal points never shift, so their order
			// is kept.
			for (int i = 1; i < ps.Count; i++)
			{
				value = ps[i];
				int j = i - 1;
				while (j >= 0)
				{
					if (value.Point < ps[j].Point)
						ps[j + 1] = ps[j];
					else
					{
						break;
					}
					j--;
				}
				ps[j + 1] = value;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static void OrderBy(List<Z_Bar> ps, Point2D pt, double[] sc)
		{
			if (ps.Count < 2)
			{
				return;
			}
			// A null sc leaves the list unchanged. Each comparison rotates both points about pt by
			// -sc[0] and sc[1], then compares X.
			if (sc == null) return;
			Z_Bar value;
			for (int i = 1; i < ps.Count; i++)
			{
				value = ps[i];
				int j = i - 1;
				while (j >= 0)
				{
					var v1 = value.Point.Rotation(pt, -sc[0], sc[1]);
					var v2 = ps[j].Point.Rotation(pt, -sc[0], sc[1]);
					if (v1.X < v2.X)
						ps[j + 1] = ps[j];
					else
					{
						break;
					}
					j--;
				}
				ps[j + 1] = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public object[] PiPeiData(bool zj, bool isj)
		{
			// This is a fixed positional layout beginning with the constant 1, so readers depend
			// on each index.
			return new object[] { 1, SY, CY, EY, TWG, BWG, Joint, isC, _JBZJ, zj, isj };
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public bool Pick(Z_Bar Z)
		{
			var p = (Z.Point - Point).Point;
			// The test is squared distance below 650. An offset of (20,15) gives 625 and passes.
			// An offset of (20,20) gives 800 and fails.
			return (p.X * p.X + p.Y * p.Y < 650);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public Z_Bar CoinZbar()
		{
			if (Document == null)
				return null;
			List<Z_Bar> lzb = Document.OfType<Z_Bar>();
			// A "coincident" bar is one within squared distance 570. The bar itself is skipped.
			return lzb.FirstOrDefault(a => a != this && (a.Point & Point) < 570);
		}

		public string ImageData { [MethodImpl(MethodImplOptions.NoInlining)] get => ls; [MethodImpl(MethodImplOptions.NoInlining)] set => ls = value; }
		[MethodImpl(MethodImplOptions.NoInlining)] private void SetData(OutBookData Data)
		{
			string c1 = Data.ZJ;
			string c2 = Data.L.ToString();
			string c3 = "";
			string c4 = "";
			// c3 and c4 keep the first character of J1 and J2 only for 套筒, 锥 or "对". For example,
			// J1="套筒", J2="" and L=3000 give "套▄3000▭▭".
			if (Data.J1.Contains("套筒") || Data.J1.Contains("锥") || Data.J1 == "对")
				c3 = Data.J1.Substring(0, 1);
			if (Data.J2.Contains("套筒") || Data.J2.Contains("锥") || Data.J2 == "对")
				c4 = Data.J2.Substring(0, 1);
			if (c3 != "" && c4 != "")
				c2 = c3 + "▄" + c2 + "▭" + c4;
			else if (c3 != "" && c4 == "")
				c2 = c3 + "▄" + c2 + "▭▭";
			else if (c3 == "" && c4 != "")
				c2 = "▭▭▄" + c2 + "▭" + c4;

			// With both end values set, the joint markers in c2 are dropped and L is used
			// directly. "=" marks same signs and "Z" opposite signs.
			if (Data.BWG != 0 && Data.TWG != 0)
			{
				if (Data.BWG > 0 && Data.TWG > 0 || Data.BWG < 0 && Data.TWG < 0)
					c1 += string.Format("▄{0}={1}=▭{2}", Math.Abs(Data.BWG), Data.L, Math.Abs(Data.TWG));
				else
					c1 += string.Format("▄{0}Z{1}▭{2}", Math.Abs(Data.BWG), Data.L, Math.Abs(Data.TWG));
			}
			else if (Data.BWG != 0)
				c1 += string.Format("▄{0}X{1}▭▭", Math.Abs(Data.BWG), c2);
			else if (Data.TWG != 0)
			{
				// When the isFan setting is on and there is a bottom marker, its ▄ becomes ▭.
				if (WallData.Engineering.Setting.isFan && c3 != "") c2 = c2.Replace("▄", "▭");
				c1 += string.Format("▭▭S{0}▭{1}", c2, Math.Abs(Data.TWG));
			}
			else
				c1 = c1 + "▄" + c2;
			ImageData = c1;
		}
	}
}
