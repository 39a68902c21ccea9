/*
 * Models an editable wall made of four points and three text labels, and draws it and exports it
 * to a late-bound CAD object. The middle segment Pt2–Pt3 is the wall itself and is held to the
 * fixed direction angle. Pt1 and Pt4 are end pieces that snap either 150 units perpendicular to
 * the wall or 150 units straight on along it. Dragging Pt2 or Pt3 fires onMove, which pulls the
 * point back onto the wall direction and re-snaps the matching end. W1's and W4's onSendOut
 * re-snap their own ends, and typing into Pt2's or Pt3's text box sets the wall length. Draw,
 * get_PointArray, CADPointS and Pickup all read the same four points from Controls, in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
namespace Peach
{
	[Serializable()]
	public partial class WallLevel : BaseShape
	{
		//角度
		private double angle;
		//牆厚
		private float wallThickness;
		//文字標籤
		private Y_Text leftText;
		/// <summary>
		/// rightText labels the Pt3–Pt4 end and leftText labels the Pt1–Pt2 end; sideText is
		/// re-placed whenever Pt2 or Pt3 changes.
		/// </summary>
		private Y_Text rightText;
		private Y_Text sideText;
		/// <summary>
		/// PS must hold at least four [x, y] pairs in the order of the diagram below, and A is the
		/// wall direction in radians that every snap uses. The points take Controls indices 0–3 and
		/// the labels take 4–6, which the indexer relies on. Only Pt2 and Pt3 get text boxes, so
		/// only they accept a typed length.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WallLevel(List<double[]> PS, double A, Y_Text LT, Y_Text RT, Y_Text ST)
		{
			//建構子
			this.wallThickness = 8;
			this.angle = A;
			this.Controls = new List<BaseShape>();
			Y_Point W1, W2, W3, W4;
			W1 = new Y_Point((float)(PS[0][0]), (float)(PS[0][1]));
			W2 = new Y_Point((float)(PS[1][0]), (float)(PS[1][1]));
			W3 = new Y_Point((float)(PS[2][0]), (float)(PS[2][1]));
			W4 = new Y_Point((float)(PS[3][0]), (float)(PS[3][1]));
			W2.ShowTextBox = true;
			W3.ShowTextBox = true;
			//把點加入集合中
			//注意 順序問題 請按由左上順時鐘方向放置
			//       Pt1---Pt2   <-----上牆
			//        |     |
			//Pt4---Pt3	--->下牆
			this.Controls.Add(W1);
			this.Controls.Add(W2);
			this.Controls.Add(W3);
			this.Controls.Add(W4);
			// Pt1 and Pt4 snap on onSendOut, while Pt2 and Pt3 follow onMove and also take typed
			// lengths through onSetText.
			W1.onSendOut += onMove_Pt1;
			W2.onSetText += onSetText_Slope;
			W2.onMove += onMove_Pt2;
			W3.onMove += onMove_Pt3;
			W3.onSetText += onSetText_Norr;
			W4.onSendOut += onMove_Pt4;
			this.leftText = LT;
			this.rightText = RT;
			this.sideText = ST;
			this.Controls.Add(leftText);
			this.Controls.Add(rightText);
			this.Controls.Add(sideText);
			this.PlaceSideText();
		}
		/// <summary>
		/// Only indices 0 to 3 hold Y_Point; the labels at 4 to 6 would fail the cast with
		/// InvalidCastException.
		/// </summary>
		[IndexerName("Point")]
		public Y_Point this[int i]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Y_Point)this.Controls[i];
			}
		}
		//Pt1 坐標事件
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void onMove_Pt1(object sender)
		{
			// Compares the direction Pt2→Pt1 with the wall direction Pt2→Pt3 to decide whether the
			// end piece stands across the wall or continues along it, then snaps Pt1 to exactly
			// 150 units from Pt2.
			double angleDiff, upAngle, rightAngle;
			X_LineF U = new X_LineF(this[1].Point, this[0].Point);
			X_LineF R = new X_LineF(this[1].Point, this[2].Point);
			upAngle = U.Angle;
			rightAngle = R.Angle;
			angleDiff = Math.Abs(upAngle - rightAngle);
			// & binds tighter than |, so this reads as (A and B) or (C and D). A difference in
			// 45°–135° or in 225°–315° counts as roughly perpendicular; the second band catches
			// the same turn measured across the wrap of the angle range.
			if ((angleDiff >= Math.PI / 4) & (angleDiff <= Math.PI * 3 / 4) | (angleDiff >= Math.PI * 5 / 4) & (angleDiff <= Math.PI * 7 / 4))
			{
				// The cross-product sign keeps Pt1 on the side of the wall it was dragged to.
				// Example: with angle 0, Pt2 at (100,100) and a negative sign, Pt1 becomes
				// (100,250).
				if (R.CrossProduct(this[0].Point) < 0)
				{
					this[0].X = (float)(this[1].X - Math.Sin(angle) * 150);
					this[0].Y = (float)(this[1].Y + Math.Cos(angle) * 150);
				}
				else
				{
					this[0].X = (float)(this[1].X + Math.Sin(angle) * 150);
					this[0].Y = (float)(this[1].Y - Math.Cos(angle) * 150);
				}
				leftText.Show = DrawType.Normal;
				PointF textPoint;
				X_LineF endLine = new X_LineF(this[0].Point, this[1].Point);
				textPoint = endLine.Middle;
				// The label goes at the end segment's midpoint, shifted 50 units against the wall
				// direction, away from Pt3.
				textPoint.X = (float)(textPoint.X - Math.Cos(angle) * 50);
				textPoint.Y = (float)(textPoint.Y - Math.Sin(angle) * 50);
				leftText.InPoint = textPoint;
			}
			else
			{
				// Otherwise Pt1 continues the wall straight back 150 units past Pt2, e.g.
				// (−50,100) for the example above, and the left label is switched to Hit instead
				// of Normal.
				this[0].X = (float)(this[1].X - Math.Cos(angle) * 150);
				this[0].Y = (float)(this[1].Y - Math.Sin(angle) * 150);
				leftText.Show = DrawType.Hit;
			}
		}
		//Pt2 坐標事件
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void onMove_Pt2(object sender)
		{
			// Builds a unit-length guide through Pt3 along angle and moves Pt2 to the point
			// RecentlyPt gives on it, so a drag can change the wall's length but not its
			// direction. Pt1 is re-snapped afterwards because its position depends on Pt2.
			X_LineF guideLine = new X_LineF(this[2].X, this[2].Y, (float)(this[2].X + Math.Cos(angle)), (float)(this[2].Y + Math.Sin(angle)));
			PointF j = guideLine.RecentlyPt(this[1].Point);
			this[1].X = j.X;
			this[1].Y = j.Y;
			this.PlaceSideText();
			this.onMove_Pt1(null);
		}
		//Pt3 坐標事件
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void onMove_Pt3(object sender)
		{
			// Mirror of onMove_Pt2: Pt3 is held on the line through Pt2, then Pt4 is re-snapped
			// against the new Pt3.
			X_LineF guideLine = new X_LineF(this[1].X, this[1].Y, (float)(this[1].X + Math.Cos(angle)), (float)(this[1].Y + Math.Sin(angle)));
			PointF nearest = guideLine.RecentlyPt(this[2].Point);
			this[2].X = nearest.X;
			this[2].Y = nearest.Y;
			this.PlaceSideText();
			this.onMove_Pt4(null);
		}
		//Pt4 坐標事件
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void onMove_Pt4(object sender)
		{
			// Same snap as onMove_Pt1 for the other end, measured from Pt3 against the Pt2→Pt3
			// line. In the collinear case Pt4 extends 150 units forward along angle, and the label
			// is pushed 50 units forward instead of back.
			double angleDiff, endAngle, wallAngle;
			X_LineF endLine = new X_LineF(this[2].Point, this[3].Point);
			X_LineF wallLine = new X_LineF(this[1].Point, this[2].Point);
			endAngle = endLine.Angle;
			wallAngle = wallLine.Angle;
			angleDiff = Math.Abs(endAngle - wallAngle);
			if ((angleDiff >= Math.PI / 4) & (angleDiff <= Math.PI * 3 / 4) | (angleDiff >= Math.PI * 5 / 4) & (angleDiff <= Math.PI * 7 / 4))
			{
				if (wallLine.CrossProduct(this[3].Point) < 0)
				{
					this[3].X = (float)(this[2].X - Math.Sin(angle) * 150);
					this[3].Y = (float)(this[2].Y + Math.Cos(angle) * 150);
				}
				else
				{
					this[3].X = (float)(this[2].X + Math.Sin(angle) * 150);
					this[3].Y = (float)(this[2].Y - Math.Cos(angle) * 150);
				}
				PointF textPoint;
				X_LineF newEndLine = new X_LineF(this[2].Point, this[3].Point);
				textPoint = newEndLine.Middle;
				textPoint.X = (float)(textPoint.X + Math.Cos(angle) * 50);
				textPoint.Y = (float)(textPoint.Y + Math.Sin(angle) * 50);
				rightText.Show = DrawType.Normal;
				rightText.InPoint = textPoint;
			}
			else
			{
				this[3].X = (float)(this[2].X + Math.Cos(angle) * 150);
				this[3].Y = (float)(this[2].Y + Math.Sin(angle) * 150);
				rightText.Show = DrawType.Hit;
			}
		}
		//Pt2 長度輸入
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void onSetText_Slope(string text)
		{
			// Conversion.Val reads the leading number in the text and gives 0 if there is none.
			// The checked cast throws OverflowException beyond int range, and lengths of 100 or
			// less are ignored. Example: with angle 0, Pt3 at (500,100) and text "300", Pt2 moves
			// to (200,100), and Pt1 shifts by the same delta before onMove_Pt1 re-snaps it.
			int length;
			length = checked((int)Math.Round(Conversion.Val(text)));
			if (length > 100)
			{
				float oldX = this[1].X;
				float oldY = this[1].Y;
				this[1].X = (float)(this[2].X - Math.Cos(angle) * length);
				this[1].Y = (float)(this[2].Y - Math.Sin(angle) * length);
				this[0].X += this[1].X - oldX;
				this[0].Y += this[1].Y - oldY;
				this.PlaceSideText();
				this.onMove_Pt1(null);
			}
		}
		//Pt3 長度輸入
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void onSetText_Norr(string text)
		{
			// Same as onSetText_Slope, but Pt3 is placed length units forward from Pt2 along
			// angle, and Pt4 follows by the same offset.
			int length;
			length = checked((int)Math.Round(Conversion.Val(text)));
			if (length > 100)
			{
				float oldX = this[2].X;
				float oldY = this[2].Y;
				this[2].X = (float)(this[1].X + Math.Cos(angle) * length);
				this[2].Y = (float)(this[1].Y + Math.Sin(angle) * length);
				this[3].X += this[2].X - oldX;
				this[3].Y += this[2].Y - oldY;
				this.PlaceSideText();
				this.onMove_Pt4(null);
			}
		}
		//線段-線性
		public List<X_LineF> LineS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Gives the three segments Pt1–Pt2, Pt2–Pt3 and Pt3–Pt4, which Pickup hit-tests.
				List<X_LineF> LineSList = new List<X_LineF>();
				if (this.Controls.Count > 1)
					for (int i = 0; i <= 2; i++)
						LineSList.Add(new X_LineF(this[i].Point, this[i + 1].Point));
				return LineSList;
			}
		}
		//線段-點組
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointF[] get_PointArray(float Z = 1f)
		{
			//調整座標 返回可畫的座標組
			List<PointF> points = new List<PointF>();
			// An end point within 5 units of the wall line is treated as lying on it and dropped,
			// so the result holds 2 to 4 points, from index first to index last. Each coordinate
			// is scaled by Z, the zoom that Draw passes in.
			X_LineF wallLine;
			PointF nearStart;
			PointF nearEnd;
			int first;
			int last;
			wallLine = new X_LineF(this[1].Point, this[2].Point);
			nearStart = wallLine.RecentlyPt(this[0].Point);
			nearEnd = wallLine.RecentlyPt(this[3].Point);
			first = new X_LineF(this[0].Point, nearStart).GetLength() < 5 ? 1 : 0;
			last = new X_LineF(this[3].Point, nearEnd).GetLength() < 5 ? 2 : 3;
			for (int i = first; i <= last; i++)
			{
				PointF point;
				point = this[i].Point;
				point.X *= Z;
				point.Y *= Z;
				points.Add(point);
			}
			return points.ToArray();
		}
		//線段-點組-CAD
		public double[] CADPointS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				//調整座標 返回可畫的座標組
				List<double> points = new List<double>();
				// Unlike get_PointArray, this always yields 8 values as four x, y pairs. An end
				// lying within 5 units of the wall line is replaced by a repeat of Pt2 or Pt3, so
				// the array length stays fixed.
				X_LineF wallLine;
				PointF nearStart;
				PointF nearEnd;

				wallLine = new X_LineF(this[1].Point, this[2].Point);
				nearStart = wallLine.RecentlyPt(this[0].Point);
				nearEnd = wallLine.RecentlyPt(this[3].Point);

				if (new X_LineF(this[0].Point, nearStart).GetLength() < 5)
				{
					points.Add(this[1].X);
					points.Add(this[1].Y);
				}
				else
				{
					points.Add(this[0].X);
					points.Add(this[0].Y);
				}
				points.Add(this[1].X);
				points.Add(this[1].Y);
				points.Add(this[2].X);
				points.Add(this[2].Y);
				if (new X_LineF(this[3].Point, nearEnd).GetLength() < 5)
				{
					points.Add(this[2].X);
					points.Add(this[2].Y);
				}
				else
				{
					points.Add(this[3].X);
					points.Add(this[3].Y);
				}
				return points.ToArray();
			}
		}
        
		//增加-到AutoCAD
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddCADPolyline(object block, string Layer)
		{

			// Every call on block and on the returned objects goes through reflection, so block
			// must expose AddPolyline and AddText or the call throws at runtime. The polyline gets
			// Thickness 10 and two more properties named through StringTable, the second of which
			// is set to Layer.
			var target = block;
            
			var polyline = target.GetType().InvokeMember("AddPolyline", BindingFlags.InvokeMethod | BindingFlags.Default, null, target, new object[] { CADPointS });
			polyline.GetType().InvokeMember("Thickness", BindingFlags.SetProperty, null, polyline, new object[] { 10 });
			polyline.GetType().InvokeMember(StringTable.Get(23792), BindingFlags.SetProperty, null, polyline, new object[] { 6 });
			polyline.GetType().InvokeMember(StringTable.Get(23806), BindingFlags.SetProperty, null, polyline, new object[] { Layer });
            
			//得到中點
			X_LineF wallLine = new X_LineF(this[1].Point, this[2].Point);
			// The length label shows the rounded Pt2–Pt3 length, placed 30 units off the wall's
			// midpoint, perpendicular to angle.
			int length = checked((int)Math.Round(wallLine.GetLength()));
			PointF middle = wallLine.Middle;
			double[] textPoint = { middle.X + Math.Sin(angle) * 30, middle.Y - Math.Cos(angle) * 30, 0 };
            
			//長度標示
			object[] textArgs = new object[] { 120, null, StringTable.Get(23848), textPoint, StringTable.Get(23856), length };
			var text = block.GetType().InvokeMember("AddText", BindingFlags.InvokeMethod | BindingFlags.Default, null, block, textArgs);
			// InvokeMember writes by-reference results back into the argument array, so textArgs
			// and callArgs are read again after their calls; the second read stores the returned
			// value into angle.
			textPoint = (double[])textArgs[3];
			text.GetType().InvokeMember(StringTable.Get(23864), BindingFlags.SetProperty, null, text, new object[] { 1 });
			text.GetType().InvokeMember(StringTable.Get(23906), BindingFlags.SetProperty, null, text, new object[] { 3 });
			text.GetType().InvokeMember(StringTable.Get(23944), BindingFlags.SetProperty, null, text, new object[] { textPoint });
			object[] callArgs = new object[] { textPoint, angle };
			text.GetType().InvokeMember(StringTable.Get(23984), BindingFlags.InvokeMethod | BindingFlags.Default, null, text, callArgs);
			angle = Convert.ToDouble(callArgs[1]);
            
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Move(float x, float y)
		{
            
			// Points are shifted by setting X and Y directly, while the labels and any other child
			// use their own Move; base.Move then runs for the shape itself.
			for (int i = 0; i <= Controls.Count - 1; i++)
			{
				if (Controls[i] is Y_Point)
				{
					((Y_Point)(Controls[i])).X += x;
					((Y_Point)(Controls[i])).Y += y;
				}
				else
					Controls[i].Move(x, y);
			}
            
			base.Move(x, y);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Draw(Graphics g, float zoom)
		{
			// Only Normal and Edit draw the wall line; any other Show value goes straight to the
			// labels, which are drawn in every state.
			switch (this.Show)
			{
				//正常狀態繪圖
				//依繪圖設定的 顏色、大小繪製線段
				case DrawType.Normal:
					g.DrawLines(new Pen(this.PColor, this.Weight * zoom), this.get_PointArray(zoom));
					break;
				//編輯狀態下繪圖
				//繪製出一個虛線框
				//讓使用者知道這牆面正在編輯
				case DrawType.Edit:
					Pen solidPen = new Pen(this.PColor, this.Weight * zoom);
					solidPen.DashStyle = DashStyle.Solid;
					g.DrawLines(solidPen, this.get_PointArray(zoom));
					// Edit lays a black dashed line at half weight (3 on, 3 off) over the solid
					// one, then draws every child so the points and labels can be seen while
					// editing.
					Pen dashPen = new Pen(Color.Black, this.Weight / 2 * zoom);
					dashPen.DashStyle = DashStyle.Custom;
					dashPen.DashPattern = new float[] {3, 3};
					g.DrawLines(dashPen, this.get_PointArray(zoom));
					solidPen.Dispose();
					dashPen.Dispose();
                    
					for (int i = 0; i <= Controls.Count - 1; i++)
						Controls[i].Draw(g, zoom);
					break;
                    
			}
			//長度標示
			X_LineF wallLine = new X_LineF(this[1].Point, this[2].Point);
			PointF middle = wallLine.Middle;
			// The length label is rebuilt on every draw from the current Pt2–Pt3 length. The
			// radian angle is negated and converted to degrees, so π/2 gives −90.
			Y_Text lengthText = new Y_Text(checked((int)Math.Round(wallLine.GetLength())).ToString(), middle, 120f, 1);
			lengthText.Angle = (float)(-this.angle * 180 / Math.PI);
			lengthText.Draw(g, zoom);
            
			//文字繪製
			this.leftText.Draw(g, zoom);
            
			this.rightText.Draw(g, zoom);
            
			this.sideText.Draw(g, zoom);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Pickup(RectangleF rect)
		{
			//是否點擊到線段
			bool hit = false;
			//全部線段判斷
			if (this.Show != DrawType.Hit && this.Controls.Count > 1)
			{
				// Tests only while the wall is not in Hit state, and stops at the first of the
				// three segments that intersects rect.
				for (int i = 0; i <= this.LineS.Count - 1; i++)
				{
					hit = this.LineS[i].isIntersect(rect);
					if (hit)
						break;
				}
			}
			return hit;
		}
	}
}
