/*
 * Draws and edits one vertical bar of a column detail, which can have a lower segment (SY to CY)
 * and an upper segment (CY minus the joint length to EY) meeting at a joint. Its values live in
 * the Varc object, and the properties here forward to it. Each DrawShowJin call rebuilds the line
 * and label lists that Select and GetTextBox hit-test, so both act on the last draw. Grips from
 * GetPinch and edits typed into label text boxes change the ends, joint, hooks and spec, then
 * redraw. When evform is set, moving an end also shifts the touching end of the linked bar.
 */
using Bamboo;
using Cherry;
using Enchor;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using VARC = WallColumn.V_Arc;
using VARCB = WallColumn.V_ArcB;
using VARCT = WallColumn.V_ArcT;

namespace WallColumn
{
	public class VJIN : Entity
	{
		/// <summary>
		/// Holds the bar's values; each subclass constructor sets it and points its Vjin back at
		/// this bar.
		/// </summary>
		public VARC Varc;
		public double X;//位置

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override Box2D DBox()
		{
			// The 280 on the right is X + 80 + 200, where a right-hand top hook on an offset upper
			// segment ends; the 200 margins cover hooks and labels beyond the ends.
			return new Box2D(X - 365, SY - 200, X + 280, EY + 200);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool GridPick(Box2D e)
		{
			if (e.Intersection(DBox())) return true;
			return false;
		}

		/// <summary>
		/// Rebuilt on every draw: label areas tagged with the id textBox_Leave switches on (1
		/// bottom hook, 2 top hook, 3 lower length, 4 upper length and spec, 5 joint).
		/// </summary>
		List<BoxData> TextBoxS;
		List<Line2D> LineS;
		/// <summary>
		/// Shared by every bar; while it is null, grip moves change only this bar.
		/// </summary>
		public static EVForm evform = null;

		public JB_ZJ JBZJ
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Varc.JBZJ; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				Varc.JBZJ = value;
				// Redraws only once the bar belongs to a document.
				if (Document != null) Created();
			}
		}

		public JB_ZJ JBZJF
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Varc.JBZJF; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				Varc.JBZJF = value;
				if (Document != null) Created();
			}
		}

		/// <summary>
		/// Unlike the spec setters, this one does not redraw, so callers run Created() themselves.
		/// </summary>
		public Joint Joint
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Varc.Joint; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				Varc.Joint = value;
			}
		}

		public double SY
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Varc.SY; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { Varc.SY = value; }
		}

		public double EY
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Varc.EY; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { Varc.EY = value; }
		}

		public double CY
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Varc.CY; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { Varc.CY = value; }
		}

		public int BWG
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Varc.BWG; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { Varc.BWG = value; }
		}

		public int TWG
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Varc.TWG; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { Varc.TWG = value; }
		}

		public Point2D Point
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Varc.Z_Bar.Point; }
		}

		// The bar's angle in its column, in degrees from 0 to 360 round the detail's origin, as
		// ColumnArc lays its bars out: the lower segment's at the place the bar takes from the bar
		// below (SBPoint), the upper segment's at the bar's own point.
		public double GAngle0 { get { return EvmeFen.ToDu(Varc.Z_Bar.SBPoint.Angle + 2 * Math.PI) % 360; } }
		public double GAngle1 { get { return EvmeFen.ToDu(Point.Angle + 2 * Math.PI) % 360; } }

		// The names the hook (设置弯钩) and extend (延伸钢筋) tools use for what the bar holds: the
		// lock flag they skip on (as 设置插筋 skips on Visible), the spec whose diameter their formulas
		// take, the joint, the top of the bar, the top (1) and bottom (2) hooks, and the redraw;
		// the end-cap tool (设置封头) gives the capped top its hook.
		public bool Reinforcing { get { return Visible; } }
		public bool MS { get { return Visible; } }
		public JB_ZJ ZhuJin { get { return JBZJ; } }
		public JB_ZJ AnchorType { get { return JBZJ; } }
		public Joint JD { get { return Joint; } }
		public double CVoffset { get { return EY; } }
		public int WgLenB1 { get { return TWG; } set { TWG = value; } }
		public int WgLenT1 { get { return TWG; } set { TWG = value; } }
		public int WgLenB2 { get { return BWG; } set { BWG = value; } }
		public int WgLenT2 { get { return BWG; } set { BWG = value; } }
		public int LengthDataJS { get { return TWG; } set { TWG = value; } }
		public void Update() { Created(); }
		public void UpdateBar() { Created(); }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void DrawShowJin(Color3ub cr, double lw)
		{
			// Cleared first so that Select and GetTextBox never see shapes from an earlier layout.
			TextBoxS.Clear();
			LineS.Clear();
			double fX = X;
			// Bottom hook: a 200 run to the right when BWG is positive or to the left when
			// negative, plus a 10 stub up the bar, with |BWG| written 190 below.
			Action<double> DrawWg = y =>
			{
				if (BWG != 0)
				{
					int fx = BWG > 0 ? 200 : -200;
					ZAN.DrawLineS(cr, new double[] { X + fx, y, X, y, X, y + 10 }, lw);
					LineS.Add(new Line2D(X + fx, y, X, y));
					Point2D p = new Point2D((X + fx / 2), y - 190, 0);
					double w = ZAN.DrawString(Color3ub.Green, Math.Abs(BWG).ToString(), p, 150, 0, 1, 0.7);
					TextBoxS.Add(new BoxData(1, Math.Abs(BWG).ToString(), p, w, 150, true));
				}
			};
			// Top hook, drawn at fX so that it follows the upper segment when that segment is
			// shifted sideways; fX is bumped before DrawTg(EY) runs.
			Action<double> DrawTg = y =>
			{
				if (TWG != 0)
				{
					int fx = TWG > 0 ? 200 : -200;
					ZAN.DrawLineS(cr, new double[] { fX + fx, y, fX, y, fX, y - 10 }, lw);
					LineS.Add(new Line2D(fX + fx, y, fX, y));
					Point2D p = new Point2D((fX + fx / 2), y + 40, 0);
					double w = ZAN.DrawString(Color3ub.Green, Math.Abs(TWG).ToString(), p, 150, 0, 1, 0.7);
					TextBoxS.Add(new BoxData(2, Math.Abs(TWG).ToString(), p, w, 150, true));
				}
			};
			// Length label turned 90 degrees beside the segment. Its edit text joins the length to
			// JBZJF with "/", while the drawn text uses the suffix as passed.
			Action<string, double, double, double, uint> DrawZJ = (v, x, y1, y2, id) =>
			{
				int fx = (int)(y2 - y1);
				string fs = fx.ToString() + v;
				Point2D p = new Point2D(x - 50, (y1 + y2) / 2, 0);
				double w = ZAN.DrawString(Color3ub.Green, fs, p, 200, 90, 1, 0.7);
				TextBoxS.Add(new BoxData(id, fx.ToString() + (v == "" ? "" : "/" + JBZJF.ToString()), p, w, 200, false));
			};
			// Both segments exist, e.g. SY 0, CY 3000, joint 500, EY 6000: the lower segment runs
			// 0 to 3000 and the upper one 2500 to 6000.
			if (SY < CY - Joint.Length && EY > CY)
			{
				DrawWg(SY);
				ZAN.DrawLineS(cr, new double[] { X, SY, X, CY }, lw);
				LineS.Add(new Line2D(X, SY, X, CY));
				// Lap and weld joints put the upper segment 80 to the side so the overlap shows;
				// sleeve and butt-weld joints keep it in line.
				if (Joint.Type == JointType.搭接 || Joint.Type == JointType.单焊 || Joint.Type == JointType.双焊) fX += 80;
				ZAN.DrawLineS(cr, new double[] { fX, CY - Joint.Length, fX, EY }, lw);
				LineS.Add(new Line2D(fX, CY - Joint.Length, fX, EY));
				if (Joint.Length > 10) ZAN.DrawString(Color3ub.Green, Joint.Length.ToString(), new Point2D(fX + 10, CY - Joint.Length / 2, 0), 100, 1.5707963267948966, 1, 0.7);

				ZAN.DrawString(Color3ub.Lime, GAngle1.ToStringNF(), new Point2D(X + 150, (SY + CY) / 2, 0), 120, 90, 1, 1);
				DrawTg(EY);
				if (Joint.Type == JointType.套筒)
					ZAN.DrawLineS(Color3ub.Red, new double[] { X, CY - 50, X, CY + 50 }, 80);
				else if (Joint.Type == JointType.对焊) ZAN.DrawCake(Color3ub.Red, new Point2D(X, CY, 0), 80);
				// A zero-length joint still gets a 100-wide box so its label can be clicked.
				double fW = Joint.Length == 0 ? 100 : Joint.Length;
				TextBoxS.Add(new BoxData(5, Joint.Length.ToString(), new Point2D(fX + 50, CY - Joint.Length / 2, 0), fW, 110, false));
				DrawZJ("", X, SY, CY, 3);
				DrawZJ("/" + JBZJF.RepString, fX, CY - Joint.Length, EY, 4);
			}
			else if (SY < CY - Joint.Length)
			{
				// Lower segment only: the top hook sits at CY, which is this segment's top.
				DrawWg(SY);
				ZAN.DrawLineS(cr, new double[] { X, SY, X, CY }, lw);
				LineS.Add(new Line2D(X, SY, X, CY));
				ZAN.DrawString(Color3ub.Lime, GAngle0.ToStringNF(), new Point2D(X + 150, (SY + CY) / 2, 0), 120, 90, 1, 1);
				DrawZJ("", X, SY, CY, 3);
				DrawTg(CY);
			}
			else if (EY > CY)
			{
				// Upper segment only: the bottom hook sits at CY and the upper segment starts
				// there with no joint overlap. When neither segment qualifies, nothing is drawn
				// and the bar cannot be picked.
				DrawWg(CY);
				ZAN.DrawLineS(cr, new double[] { X, CY, X, EY }, lw);
				LineS.Add(new Line2D(X, CY, X, EY));
				DrawZJ("/" + JBZJF.RepString, X, CY, EY, 4);
				DrawTg(EY);
			}
			// Notes the spec the bar switches to, beside the upper segment, when the two specs
			// differ.
			if (JBZJF != JBZJ)
			{//添加切换锚杆信息
				if (EY > CY && JBZJF != JBZJ && JBZJ.ZJ != 0)
				{
					ZAN.DrawString(Color3ub.Gray, "切换到" + JBZJ.RepString, new Point2D((X + 200), (CY + EY) / 2, 0), 150, 90, 1, 0.8);
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool Select(Box2D e)
		{
			// A bar with Visible set is skipped here, as it is in GetPinch and GetTextBox.
			if (Visible == true) return false;
			if (LineS.Count > 0)
				foreach (var v in LineS) { if (e.Intersection(v)) return true; }
			if (TextBoxS.Count > 0)
				foreach (var s in TextBoxS) if (e.Intersection(s.B)) return true;
			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void GetPinch(List<Pinch> Pinchs)
		{
			if (Visible == true) return;
			if (SY < CY - Joint.Length && EY > CY)
			{
				double fX = X;
				// The offset here depends on the joint length, whereas drawing decides it by the
				// joint type.
				if (Joint.Length > 0) fX += 80;
				Pinchs.Add(new Pinch(this, new Point2D(fX, EY, 0), "EY", this.MovePinchEY));
				Pinchs.Add(new Pinch(this, new Point2D(X, CY, 0), "CY", this.MovePinchCY));
				Pinchs.Add(new Pinch(this, new Point2D(X, SY, 0), "SY", this.MovePinchSY));
				// The upper segment's bottom gets its own grip only when it is drawn offset.
				if (fX > X) Pinchs.Add(new Pinch(this, new Point2D(fX, CY - Joint.Length, 0), "CY2", this.MovePinchCY2));
			}
			else if (SY < CY - Joint.Length)
			{
				Pinchs.Add(new Pinch(this, new Point2D(X, CY, 0), "CY", this.MovePinchCY));
				Pinchs.Add(new Pinch(this, new Point2D(X, SY, 0), "SY", this.MovePinchSY));
				// An extra grip 200 above CY lets the user pull an upper segment out of the bar
				// (see MovePinchSY2).
				Pinchs.Add(new Pinch(this, new Point2D(X, CY + 200, 0), "SY2", this.MovePinchSY2));
			}
			else if (EY > CY)
			{
				Pinchs.Add(new Pinch(this, new Point2D(X, EY, 0), "EY", this.MovePinchEY));
				Pinchs.Add(new Pinch(this, new Point2D(X, CY, 0), "CY", this.MovePinchCY));
				// An extra grip 200 below CY lets the user split off a lower segment; it uses the
				// same handler.
				Pinchs.Add(new Pinch(this, new Point2D(X, CY - 200, 0), "EY2", this.MovePinchSY2));
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void MovePinchEY(Pinch p, Entity e)
		{
			double te = EY;
			EY = p.Y;
			// Keeps at least 150 of upper segment and clears the grip's operation so that further
			// moves stop.
			if (EY <= CY + 100)
			{
				EY = CY + 150;
				p.Operation = null;
			}
			if (evform != null)
			{
				// The linked bar's start moves by the same step (EY 3000 to 3200 moves its SY 3000
				// to 3200), but never past 100 short of its own EY.
				VJIN fJ = evform.GetLianVJIN(this, true, true);
				if (fJ != null)
				{
					double fE = fJ.SY + (EY - te);
					if (fE > fJ.EY - 100) fE = fJ.EY - 100;
					// A linked bar with no lower segment keeps its joint at its bottom.
					if (fJ.SY == fJ.CY) fJ.CY = fE;
					fJ.SY = fE;
					fJ.Created();
				}
			}
			Created();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void SetCY(double y)
		{
			double fY = y - CY;
			// A missing segment keeps zero length by moving its end along with CY.
			if (SY >= CY) SY = y;
			if (EY <= CY) EY = y;
			CY = y;
			// When this bar now starts at its joint, the linked bar below has its EY moved by the
			// same step, kept at least 150 above its CY.
			if (evform != null && CY == SY)
			{
				VJIN fJ = evform.GetLianVJIN(this, false, true);
				if (fJ != null)
				{
					double fE = fJ.EY + fY;
					if (fE <= fJ.CY + 100) fE = fJ.CY + 150;
					fJ.EY = fE;
					fJ.Created();
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void MovePinchCY(Pinch p, Entity e)
		{
			double fy = p.Y;
			// Dropping the joint within 100 of either end merges it into that end. For example,
			// with SY 0, CY 3000, EY 6000 and a drag to 5950, CY becomes 6000 and SetCY pulls EY
			// along, leaving a lower-only bar. A bar with only one segment instead keeps 150 of
			// length.
			if (EY > CY && fy >= EY - 100)
			{
				fy = EY;
				if (SY >= CY) fy = EY - 150;
				p.Operation = null;
			}
			else if (SY < CY && fy - Joint.Length <= SY + 100)
			{
				fy = SY;
				if (EY <= CY) fy = SY + 150;
				p.Operation = null;
			}
			SetCY(fy);
			Created();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void MovePinchCY2(Pinch p, Entity e)
		{
			// The grip sits at the upper segment's bottom, so the joint length is added back to
			// get CY.
			double fy = p.Y + Joint.Length;
			if (EY > CY && fy >= EY - 100)
			{
				fy = EY;
				if (SY >= CY) fy = EY - 150;
				p.Operation = null;
			}
			else if (SY < CY && fy - Joint.Length <= SY + 100)
			{
				fy = SY;
				if (EY <= CY) fy = SY + 150;
				p.Operation = null;
			}
			SetCY(fy);
			Created();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void MovePinchSY(Pinch p, Entity e)
		{
			double ts = SY;
			SY = p.Y;
			// When SY reaches the joint, a lower-only bar keeps 150 of length. A two-segment bar
			// loses its lower segment instead: CY drops by the joint length, so the remaining bar
			// still starts where the upper segment did.
			if (SY >= CY - Joint.Length)
			{
				if (EY <= CY)
				{
					SY = CY - Joint.Length - 150;
				}
				else
				{
					CY = CY - Joint.Length;
					SY = CY;
				}
				p.Operation = null;
			}
			// The bar below follows the same SY step with its EY, kept at least 150 above its CY.
			if (evform != null)
			{
				VJIN fJ = evform.GetLianVJIN(this, false, true);
				if (fJ != null)
				{
					double fE = fJ.EY + (SY - ts);
					if (fE <= fJ.CY + 100) fE = fJ.CY + 150;
					fJ.EY = fE;
					fJ.Created();
				}
			}
			Created();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void MovePinchSY2(Pinch p, Entity e)
		{
			double sy = CY;
			double ey = EY;
			// sy and ey bound the single segment being split: SY to CY for the grip above, CY to
			// EY for the grip below.
			if (p.N == "SY2")
			{
				sy = SY;
				ey = CY;
			}
			// A bar with no joint length takes its floor's default joint for its spec before the
			// split.
			if (!Joint.isC && Joint.Length == 0)
				Joint = Varc.Z_Bar.QuaveroT.Floor.GetJoint(this.JBZJ);
			// Splits only when the new joint leaves more than 150 on both sides. With SY 0, CY
			// 3000, joint 500 and a drag to 2000, the result is lower 0 to 2000 and upper 1500 to
			// 3000.
			if (p.Y < ey - 150 && p.Y - Joint.Length > sy + 150)
			{
				if (p.N == "SY2") EY = CY; else SY = CY;
				CY = p.Y;
				// Turns the grip into a normal joint grip, so the rest of the drag moves the new
				// joint.
				p.N = "CY";
				p.Operation = MovePinchCY;
			}
			Created();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override TextBox GetTextBox()
		{
			if (Visible == true) return null;
			if (TextBoxS.Count > 0)
			{
				foreach (var s in TextBoxS)
				{
					var fb = s.B;
					if (fb.Intersection(Document.MousePoint))
					{
						// Opens an editor over the first label under the mouse, 1.5 times the text
						// height, tagged with the label's id for textBox_Leave.
						var fk = Document.CreateTextBox(s.B, s.H * 1.5, s.TEXT, false);
						if (fk != null)
						{
							fk.Leave += new EventHandler(textBox_Leave);
							fk.Tag = s.I;
							fk.TextAlign = HorizontalAlignment.Center;
						}
						return fk;
					}
				}
			}
			return null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void textBox_Leave(object sender, EventArgs e)
		{
			TextBox tb = (TextBox)sender;
			string v = tb.Text.ToUpper();
			// Text is upper-cased before parsing. The bar is redrawn after every case, including
			// unknown ids.
			switch ((uint)tb.Tag)
			{
				case 1:
					BWG = EString.ToInt(v);
					break;
				case 2:
					TWG = EString.ToInt(v);
					break;
				case 3://垂直长度
					double fh = Math.Abs(EString.ToDouble(v));
					// The typed lower length is measured from SY. With no upper segment, EY
					// follows CY, and a value of 100 or less gives 150.
					double fL = SY + fh;
					if (EY <= CY)
					{
						CY = fh <= 100 ? SY + 150 : fL;
						EY = CY;
					}
					else
					{
						// Between 100 above the joint's lap start and 100 below EY; e.g. SY 0,
						// joint 500, EY 6000 clamps 300 to 600.
						if (fL <= SY + Joint.Length + 100) { fL = SY + Joint.Length + 100; }
						if (fL >= EY - 100) fL = EY - 100;
						CY = fL;
					}
					break;
				case 4:
					// Typing the main spec clears the switch spec to its default, so the bar no
					// longer shows a switch.
					JB_ZJ fjb = new JB_ZJ(v);
					if (fjb == JBZJ) JBZJF = new JB_ZJ();
					else JBZJF = fjb;
					double f = Math.Abs(EString.ToInt(v));
					if (SY >= CY)
						EY = f <= 100 ? CY + 150 : CY + f;
					else
					{
						if (f <= Joint.Length + 100) f = Joint.Length + 150;
						// Length counts from the upper segment's bottom: CY 3000, joint 500, typed
						// 2000 gives EY 4500.
						EY = CY - Joint.Length + f;
					}
					break;
				case 5:
					// Text with Chinese characters names a joint type, optionally with a length;
					// plain numbers only change the current joint's length.
					if (Regex.IsMatch(v, @"[\u4e00-\u9fa5]"))//是文字
					{
						var fm = Regex.Match(v, @"(单焊|双焊|对焊|套筒|搭接)");
						var fs = fm.Value;
						// Sleeve and butt-weld joints take no length.
						if (fs == "对焊" || fs == "套筒") Joint = new Joint((JointType)(fs == "对焊" ? 1 : 2), 0);
						else
						{
							int ot = 0;
							if (Regex.IsMatch(v, @"\d+"))
							{
								var fo = Regex.Match(v, @"\d+");
								ot = EString.ToInt(fo.Value);
							}
							if (fs == "搭接")
							{
								Joint = new Joint(JointType.搭接, ot);
								// A lap length outside 250 to 3000 is replaced by the floor's
								// computed joint length.
								if (ot < 250 || ot > 3000) Varc.Z_Bar.QuaveroT.Floor.JointLen(this.JBZJ, ref Varc.Z_Bar.Joint);
							}
							else
							{
								var ftt = (JointType)(fs == "单焊" ? 3 : 4);
								Joint = new Joint(ftt, ot);
								// A weld length outside 50 to 1000 is replaced the same way.
								if (ot < 50 || ot > 1000) Varc.Z_Bar.QuaveroT.Floor.JointLen(this.JBZJ, ref Varc.Z_Bar.Joint);
							}
						}
					}
					else
					{
						// A number below the type's minimum (50 for welds, 250 for laps) is
						// ignored, and sleeve and butt-weld joints ignore numbers.
						var fo = EString.ToInt(v);
						if (Joint.Type == JointType.单焊 || Joint.Type == JointType.双焊)
						{
							if (fo >= 50) Joint = new Joint(Joint.Type, fo);
						}
						else if (Joint.Type == JointType.搭接)
						{
							if (fo >= 250) Joint = new Joint(Joint.Type, fo);
						}
					}
					break;
			}
			Created();
		}

		public VJIN()
		{
			TextBoxS = new List<BoxData>();
			LineS = new List<Line2D>();
		}

		/// <summary>
		/// One clickable label: its id, hit box, text height and the text placed in the editor.
		/// </summary>
		struct BoxData
		{
			public uint I;
			public Box2D B;
			public double H;
			public string TEXT;
			public BoxData(uint i, string txt, Point2D p, double w, double h, bool sp)
			{
				I = i;
				TEXT = txt;
				H = h;
				// Halved so that the box is centred on p along the text's run.
				w = w / 2;
				// Horizontal labels rise h above p. Turned labels reach h to the left of p and are
				// centred on p.Y.
				if (sp) B = new Box2D(p.X - w, p.Y, p.X + w, p.Y + h);
				else B = new Box2D(p.X - h, p.Y - w, p.X, p.Y + w);
			}
		}

	}

	public class V_Bar : VJIN
	{

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public V_Bar(double x, VARC V)
		{
			X = x;
			Varc = V;
			// Links both ways, so the arc data can reach the bar it is drawn by.
			V.Vjin = this;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawShow(bool boo = true)
		{
			// The main bar is drawn gold with line width 50.
			DrawShowJin(Color3ub.Gold, 50);
		}
	}

	public class V_BarB : VJIN
	{

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public V_BarB(double x, VARCB V)
		{
			X = x;
			Varc = V;
			V.Vjin = this;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawShow(bool boo = true)
		{
			// This variant is drawn light blue, width 30.
			DrawShowJin(new Color3ub(80, 160, 255), 30);
		}
	}

	public class V_BarT : VJIN
	{

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public V_BarT(double x, VARCT V)
		{
			X = x;
			Varc = V;
			V.Vjin = this;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawShow(bool boo = true)
		{
			try
			{
		// This variant is drawn light pink, width 30.
		DrawShowJin(Color3ub.LightPink, 30);

			}
			catch (Exception)
			{
				throw;
			}
		}
	}
}
