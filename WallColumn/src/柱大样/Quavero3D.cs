/*
 * Draws one column detail from a QuaveroT as a 3D OpenGL entity. It draws the column outline
 * (polygon or circle) at the bottom, beam-bottom and top levels, then the column name. Each
 * vertical bar becomes a cylinder polyline with hooks and joint marks, and can be linked to the
 * bar above. Stirrups are drawn at computed heights. All elevations are multiplied by xishu, and
 * DrawShow shifts the scene down by Zcenter before drawing and shifts it back before each later
 * exit. GetWgVect and RecentlyPt give hook directions for box columns, GetGujinY gives stirrup
 * heights, and DBox gives the plan extent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cherry;
using Bamboo;
using OpenGLV;

namespace WallColumn.柱大样
{

	public class Quavero3D : Entity
	{
		#region 属性

		/// <summary>
		/// Source data for every drawing step: outline (Boxs), vertical bars (Arcs), stirrup
		/// polylines (GuJins), stirrup settings (GuJinDataS) and the plan offset iPoint added to
		/// all local coordinates.
		/// </summary>
		QuaveroT quaveroT;

		// 当前视图中的柱子大样
		bool isCurrnt = true;

		// 绘制柱顶
		bool drawTop;

		//绘制所有钢筋
		bool drawAllGujin;

		// 大样位置中心
		float Zcenter;

		// 梁高系数
		float xishu = 0.4f;
		#endregion

		#region 构造函数

		/// <summary>
		/// Zcenter and xishu are copied from Form3D when the entity is built, so later changes to
		/// those static values do not affect an existing entity.
		/// </summary>
		public Quavero3D(QuaveroT dy, bool isCurrnt1, bool drawTop1, bool drawAllGujin1 = false)
		{
			quaveroT = dy;
			isCurrnt = isCurrnt1;
			Color = Color3ub.White;
			drawTop = drawTop1;
			drawAllGujin = drawAllGujin1;
			Zcenter = Form3D.Zpianyi;
			xishu = Form3D.Zxishu;
		}
		#endregion

		public override void Draw()
		{
			// The selected flag is cleared before every draw, so this entity never renders in its
			// selected state.
			isSelected = false;
			base.Draw();
		}

		public override void DrawShow(bool boo = true)
		{
			#region 绘制柱外框

			// The method returns here before any translation is pushed, so the matrix stays
			// balanced when there are no bars or no outline.
			if (quaveroT.Arcs == null || quaveroT.Arcs.Count == 0 || quaveroT.Boxs == null)
				return;

			// Undone at the two exits further down; any new return added after this line must
			// first translate by +Zcenter.
			VGL.glTranslated(0, 0, -Zcenter);

			// Elevations are scaled by xishu; for example, EBGAO 3000 with xishu 0.4 gives z =
			// 1200.
			Point3D p_top = new Point3D(0, 0, quaveroT.GetEBGAO * xishu);
			Point3D p_bottom = new Point3D(0, 0, quaveroT.GetSBGAO * xishu);

			// Beam height comes from the first stirrup record; with no records it is 0 and no
			// beam-bottom outline is drawn.
			double LianGao = quaveroT.GuJinDataS.Count == 0 ? 0 : quaveroT.GuJinDataS[0].LH;
			Point3D p_liang = new Point3D(0, 0, (quaveroT.GetEBGAO - LianGao) * xishu);

			VGL.AddMaterial(isCurrnt ? Color3ub.White : Color3ub.Yellow);

			// A box column gets closed outlines at top, bottom and beam bottom, a vertical edge at
			// each vertex and a filled bottom face.
			if (quaveroT.Boxs is ColumnBox)
			{
				ZAN.DrawLineS3D(Color,
					(quaveroT.Boxs as ColumnBox).PLine.Coordinates.Select(c => (Point3D)c + (Point3D)quaveroT.iPoint + p_top).ToArray()
					, true);
				ZAN.DrawLineS3D(Color,
					(quaveroT.Boxs as ColumnBox).PLine.Coordinates.Select(c => (Point3D)c + (Point3D)quaveroT.iPoint + p_bottom).ToArray()
					, true);
				if (LianGao > 0)
				{
					ZAN.DrawLineS3D(Color,
						(quaveroT.Boxs as ColumnBox).PLine.Coordinates.Select(c => (Point3D)c + (Point3D)quaveroT.iPoint + p_liang).ToArray()
						, true);
				}

				foreach (var item in (quaveroT.Boxs as ColumnBox).PLine.Coordinates)
				{
					ZAN.DrawLineS3D(Color,
						new Point3D[2] { (Point3D)item + (Point3D)quaveroT.iPoint + p_top, (Point3D)item + (Point3D)quaveroT.iPoint + p_bottom }
						, true);
				}
				VGL.AddMaterial(isCurrnt ? Color3ub.White : Color3ub.Black);
				var bottomPts = (quaveroT.Boxs as ColumnBox).PLine.Coordinates.Select(u => u + quaveroT.iPoint).ToList();
				ZAN.DrawFillLineS(Color3ub.White, bottomPts, p_bottom, new VECTOR3D(0, 0, 1));
			}
			else if (quaveroT.Boxs is ColumnArc)
			{
				// Translations below are relative and add up (top, then beam bottom, then bottom),
				// so the filled circle lands at the bottom level; push/pop restores the matrix.
				VGL.glPushMatrix();

				double r = (quaveroT.Boxs as ColumnArc).Radius;
				VGL.AddMaterial(isCurrnt ? Color3ub.White : Color3ub.Yellow);

				VGL.glTranslated(quaveroT.iPoint.X, quaveroT.iPoint.Y, p_top.Z);
				ZAN.DrawArc(Color3ub.Red, new Point2D(0, 0, 0), r, 10, 10, 0);
				if (LianGao > 0)
				{
					// Example: top z 1200 and beam-bottom z 1000 move the matrix by -200 here,
					// then by bottom minus 1000.
					VGL.glTranslated(0, 0, p_liang.Z - p_top.Z);
					ZAN.DrawArc(Color3ub.Red, new Point2D(0, 0, 0), r, 10, 10, 0);
					VGL.glTranslated(0, 0, p_bottom.Z - p_liang.Z);
				}
				else
					VGL.glTranslated(0, 0, p_bottom.Z - p_top.Z);
				ZAN.DrawArc(Color3ub.Red, new Point2D(0, 0, 0), r, 10, 10, 0);
				VGL.AddMaterial(isCurrnt ? Color3ub.White : Color3ub.Black);
				ZAN.DrawFillLineS(Color3ub.White, GetCircle(r));

				VGL.glPopMatrix();
			}

			if (isCurrnt)
			{
				VGL.AddMaterial(Color3ub.Yellow);
				// 写柱子名
				Point3D p = (Point3D)quaveroT.iPoint + (Point3D)quaveroT.TextPoint + new Point3D(0, 0, (quaveroT.GetEBGAO + quaveroT.GetSBGAO) / 2.0f * xishu);
				SHX.DrawText(quaveroT.Name, p, 160, new VECTOR3D(0, 0, 1), 0, 0.7, 0);
			}
			#endregion

			#region 纵筋绘制

			// Each bar's polyline starts as SY to EY above its plan point, may be bent toward the
			// bar above, and then gets hooks added at either end.
			for (int i = 0; i < quaveroT.Arcs.Count; i++)
			{
				var Jin = quaveroT.Arcs[i];
				// The bar above is looked up only when drawTop is set.
				var TJ = drawTop ? Jin.T_Z_Bar() : null;

				Point3D ptbase = (Point3D)Jin.Point + (Point3D)quaveroT.iPoint;

				long SY = Jin.SY;
				long CY = Jin.CY;
				long EY = Jin.EY;
				Joint joint = Jin.Joint;

				Point3D p1 = new Point3D(0, 0, SY * xishu);
				Point3D p2 = new Point3D(0, 0, EY * xishu);

				List<Point3D> zbars = new List<Point3D>();
				zbars.Add(ptbase + p1);
				zbars.Add(ptbase + p2);

				#region 判断是否要远上楼面结构顶

				if (TJ != null)
				{
					Point3D zj_pt = (Point3D)TJ.Point + (Point3D)TJ.QuaveroT.iPoint;
					// When the bar rises above the column top and the upper bar sits at another
					// plan point, the path runs to beam bottom, then to the upper bar's point at
					// top level, then up to EY. Example: ptbase (100,100) and upper (150,100) give
					// four points.
					if (EY > quaveroT.GetEBGAO && (Math.Abs(zj_pt.X - ptbase.X) > 0
						|| Math.Abs(zj_pt.Y - ptbase.Y) > 0))
					{
						Point3D pp = new Point3D(0, 0, (quaveroT.GetEBGAO - LianGao) * xishu);
						// The original end point at index 1 is dropped before the bent route is
						// appended.
						zbars.RemoveAt(1);
						zbars.Add(ptbase + pp);
						zbars.Add(zj_pt + p_top);
						zbars.Add(zj_pt + p2);
					}

				}

				#endregion

				#region 画弯钩部分 

				#region 确定单点钩的长度方向

				// Diagonal default, kept only when the outline is neither a box nor an arc.
				VECTOR2D dire = new VECTOR2D(1, 1).Normal;

				if (quaveroT.Boxs is ColumnBox)
				{
					dire = GetWgVect(Jin);
				}
				else if (quaveroT.Boxs is ColumnArc)
				{
					// Radial direction from the circle centre, which is the local origin.
					dire = (Jin.Point - new Point2D(0, 0, 0)).Normal;
				}
				#endregion

				// 底部
				if (Jin.BWG > 0)
				{
					// 计算出弯钩方向
					zbars.Insert(0, zbars[0] + new Point3D(Jin.BWG * dire.X, Jin.BWG * dire.Y, 0));
				}
				// 顶部
				if (Jin.TWG > 0)
				{
					// For circular columns the top hook points back toward the centre; box columns
					// use the same direction at both ends. The change lasts only for this bar,
					// because dire is reset each loop.
					if (quaveroT.Boxs is ColumnArc)
						dire = dire.Reverse;

					zbars.Add(zbars.Last() + new Point3D(Jin.TWG * dire.X, Jin.TWG * dire.Y, 0));
				}
				#endregion


				if (isCurrnt)
					VGL.AddMaterial(Color3ub.Blue);
				else
					VGL.AddMaterial(Color3ub.Cyan);
				UGL.DrawCylinderPolyline(zbars.ToArray(), Jin.JBZJ.ZJ / 2, Jin.JBZJ.ZJ);

				if (TJ != null)
					DrawSXLianjie(Jin, TJ);

				// A joint is marked only when the bar starts below CY minus the joint length and
				// ends above CY.
				if (SY < CY - Jin.Joint.Length && (Jin.EY > CY))
				{
					double y1 = 0;
					double y2 = 0;

					// Lap and welded joints span CY - Length to CY. Example: CY 1000, Length 500,
					// xishu 0.4 gives y1 200 and y2 400. For laps longer than 60, bands are drawn
					// at 218–224, 376–382 and about 297–303.
					if (joint.Type == JointType.搭接
						|| joint.Type == JointType.单焊
						|| joint.Type == JointType.双焊)
					{
						y1 = (CY - joint.Length) * xishu;
						y2 = (CY) * xishu;

						int length = 6;
						if (joint.Type == JointType.搭接 && joint.Length > length * 10)
						{
							VGL.AddMaterial(Color3ub.Black);
							UGL.DrawSteel(Color3ub.Red, new Point3D[] { ptbase + new Point3D(0, 0, y1 + length * 3), ptbase + new Point3D(0, 0, y1 + length * 4) }, Jin.JBZJ.ZJ + 2);
							UGL.DrawSteel(Color3ub.Red, new Point3D[] { ptbase + new Point3D(0, 0, y2 - length * 3), ptbase + new Point3D(0, 0, y2 - length * 4) }, Jin.JBZJ.ZJ + 2);
							UGL.DrawSteel(Color3ub.Red, new Point3D[] { ptbase + new Point3D(0, 0, (y1 + y2) / 2 - length / 2), ptbase + new Point3D(0, 0, (y1 + y2) / 2 + length / 2) }, Jin.JBZJ.ZJ + 2);
						}
						VGL.AddMaterial(Color3ub.Magenta);
					}

					// Sleeve joints span 50 either side of CY and butt welds 25. Types not listed
					// keep y1 = y2 = 0.
					if (joint.Type == JointType.套筒)
					{
						y1 = (CY - 50) * xishu;
						y2 = (CY + 50) * xishu;
						VGL.AddMaterial(Color3ub.Yellow);
					}
					else if (joint.Type == JointType.对焊)
					{
						y1 = (CY - 25) * xishu;
						y2 = (CY + 25) * xishu;
						VGL.AddMaterial(Color3ub.Red);
					}
					// One unit thicker than the bar so the joint shows around it.
					UGL.DrawSteel(Color3ub.Red, new Point3D[] { ptbase + new Point3D(0, 0, y1), ptbase + new Point3D(0, 0, y2) }, Jin.JBZJ.ZJ + 1);
				}
			}

			#endregion

			#region 箍筋绘制

			// Half the larger of 10 and the thickest bar diameter; Arcs is non-empty because of
			// the check at the top. Example: largest ZJ 25 gives 12.5.
			float PolyR1 = Math.Max((float)10, quaveroT.Arcs.Max(u => u.JBZJ.ZJ)) / 2;
			// With no stirrup data the shift is undone here, because this return skips the final
			// translate.
			if (quaveroT.GuJinDataS.Count == 0)
			{
				VGL.glTranslated(0, 0, Zcenter);
				return;
			}
			var gj = quaveroT.GuJinDataS[0];

			float r1 = quaveroT.GuJinZJ.ZJ;
			List<double> ys = null;
			// Without drawAllGujin, only two stirrups are drawn: 50 below LY and 50 above BY.
			if (drawAllGujin)
			{
				ys = GetGujinY(gj);
			}
			else
			{
				ys = new List<double>();
				ys.Add(gj.LY - 50);
				ys.Add(gj.BY + 50);
			}


			#region 箍筋
			for (int i = 0; i < quaveroT.GuJins.Count; i++)
			{
				var Jin = quaveroT.GuJins[i];
				if (Jin.Count < 2)
					continue;

				// Example: PolyR1 12.5 and r1 8 give 17, which moves the stirrup centreline clear
				// of the bar centres.
				float xw = PolyR1 + (float)0.5 + r1 / 2; //得到箍筋多段线的弯钩的偏移量

				Line2D ll = Jin.Line(0);
				// The offset side flips when the third vertex lies on the negative side of the
				// first segment.
				if (Jin.Count > 2 && ll.Position(Jin[2]) < 0)
					xw *= -1;

				var poits = Jin.Offset((double)xw).ToList();
				xw = Math.Abs(xw);

				// Both ends are pushed |xw| further along their end segments to leave length for
				// the hook ends.
				poits[0] -= Jin.Line(0).Vector.Normal * (double)xw;
				poits[poits.Count - 1] += Jin.Line(Jin.Count - 2).Vector.Normal * (double)xw;


				// The first level is red and the rest black, because the material from index 1
				// stays in force.
				for (int index = 0; index < ys.Count; index++)
				{
					if (index == 0)
						VGL.AddMaterial(Color3ub.Red);
					else if (index == 1)
						VGL.AddMaterial(Color3ub.Black);
					Point3D p_gujin = new Point3D(0, 0, ys[index] * xishu);

					var poits1 = poits.Select(u => (Point3D)u + p_gujin + (Point3D)quaveroT.iPoint).ToList();

					Point3D dp = new Point3D(0, 0, r1);

					// Polylines with more than two points draw as closed stirrups; two points draw
					// as a tie raised by r1.
					if (poits1.Count > 2)
						UGL.DrawGuJing(poits1, (int)(r1 * 6), (double)(r1 / 2), (double)PolyR1);
					else if (poits1.Count == 2)
						UGL.DrawLaGou(poits1[0] + dp, poits1[1] + dp, new VECTOR3D(0, 0, 1), (int)(r1 * 6), (double)(r1 / 2), (double)PolyR1);
				}
			}
			#endregion 

			#region 圆柱箍筋

			// Circular columns get a torus at the first and last stirrup heights only, 18 inside
			// the outline radius.
			if (quaveroT.Boxs is ColumnArc && ys.Count > 0)
			{
				VGL.glPushMatrix();
				double r = (quaveroT.Boxs as ColumnArc).Radius;
				VGL.glTranslated(quaveroT.iPoint.X, quaveroT.iPoint.Y, ys[0] * xishu);
				VGL.AddMaterial(Color3ub.Red);
				UGL.DrawTorus(Color3ub.Red, r - 18, 4, 20, 30);
				VGL.glTranslated(0, 0, (ys.Last() - ys[0]) * xishu);
				VGL.AddMaterial(Color3ub.Black);
				UGL.DrawTorus(Color3ub.Red, r - 18, 4, 20, 30);
				VGL.glPopMatrix();
			}

			#endregion
			VGL.glTranslated(0, 0, Zcenter);

			#endregion
		}

		/// <summary>
		/// 绘制相连的立筋
		/// </summary>
		public void DrawSXLianjie(Z_Bar Jin, Z_Bar TJ)
		{
			// Links are drawn only when tops are shown.
			if (!drawTop)
				return;

			// 底筋是否相连
			if (Jin.TWG == 0)
			{
				// The joint is drawn as thick as the wider of the two bars.
				float w = Math.Max(Jin.JBZJ.ZJ, TJ.JBZJ.ZJ);

				// A link is drawn only when the upper bar has no bottom hook.
				if (TJ != null && TJ.BWG == 0)
				{
					Point3D p1n = null;
					Point3D p2n = null;

					Point3D ptbase = (Point3D)TJ.Point + (Point3D)TJ.QuaveroT.iPoint;
					double y1 = 0;
					double y2 = 0;

					// 搭接情况
					if (TJ.SY >= TJ.CY && Math.Abs(TJ.CY - Jin.EY) < 11) //直接连接
					{
						// Here the upper bar starts at or above its joint level, and that level is
						// within 10 of this bar's top, so a mechanical or butt joint is drawn from
						// the floor's joint type.
						var j11 = TJ.QuaveroT.Floor.GetJointType(TJ.JBZJ);
						if (j11 == JointType.套筒)
						{
							VGL.AddMaterial(Color3ub.Yellow);
							y1 = (Jin.EY - 50) * xishu;
							y2 = (Jin.EY + 50) * xishu;
						}
						else if (j11 == JointType.对焊)
						{
							VGL.AddMaterial(Color3ub.Red);
							y1 = (Jin.EY - 25) * xishu;
							y2 = (Jin.EY + 25) * xishu;
						}
					}
					else if (TJ.SY < Jin.EY && Math.Abs(TJ.CY - Jin.EY) > 10)
					{
						// Lap case: the overlap runs from the upper bar's start to this bar's end,
						// with three bands when the offset exceeds 60.
						y1 = TJ.SY * xishu;
						y2 = Jin.EY * xishu;
						int length = 6;

						if (Math.Abs(TJ.CY - Jin.EY) > length * 10)
						{
							VGL.AddMaterial(Color3ub.Black);
							UGL.DrawSteel(Color3ub.Red, new Point3D[] { ptbase + new Point3D(0, 0, y1 + length * 3), ptbase + new Point3D(0, 0, y1 + length * 4) }, w + 2);
							UGL.DrawSteel(Color3ub.Red, new Point3D[] { ptbase + new Point3D(0, 0, y2 - length * 3), ptbase + new Point3D(0, 0, y2 - length * 4) }, w + 2);
							UGL.DrawSteel(Color3ub.Red, new Point3D[] { ptbase + new Point3D(0, 0, (y1 + y2) / 2 - length / 2), ptbase + new Point3D(0, 0, (y1 + y2) / 2 + length / 2) }, w + 2);
						}

						VGL.AddMaterial(Color3ub.Magenta);


					}

					// If neither case matched, y1 and y2 stay 0 and the segment is drawn at
					// ptbase.
					p1n = new Point3D(0, 0, y1);
					p2n = new Point3D(0, 0, y2);
					UGL.DrawSteel(Color3ub.Red, new Point3D[2] { ptbase + p1n, ptbase + p2n }, w + 1);



				}

			}
		}

		#region 获取圆点集合
		/// <summary>
		/// 获取圆点集合
		/// </summary>
		/// <param name="r">圆半径</param>
		/// <returns>圆点集合</returns>
		public List<Point2D> GetCircle(double r)
		{
			List<Point2D> list = new List<Point2D>();
			// 41 points, with the last equal to the first so the ring closes; N 40 gives a 9°
			// step.
			var N = 40;
			for (int i = 0; i <= N; i++)
			{
				double r1 = (double)(i * Math.PI * 2.0) / (double)N;
				list.Add(new Point2D(Math.Cos(r1) * r, Math.Sin(r1) * r, 0));
			}
			return list;
		}


		#endregion

		#region 填充多边形
		/// <summary>
		/// 填充多边形
		/// </summary>
		/// <param name="arr">点集</param>
		public void FillRect(Point2D[] arr)
		{
			// Draws only the first four points as a blended quad, so arr needs at least four
			// entries.
			VGL.glEnable(VGL.GL_BLEND);
			VGL.glColor4d(0, 0, 255, 0.3);
			VGL.glBegin(VGL.GL_QUADS);
			for (int i = 0; i < 4; i++)
			{
				VGL.glVertex2d(arr[i].X, arr[i].Y);
			}
			VGL.glEnd();
			VGL.glDisable(VGL.GL_BLEND);
		}
		#endregion

		#region 取得弯钩方向
		/// <summary>
		/// 取得弯钩方向
		/// </summary>
		/// <param name="zbar">钢筋</param>
		/// <returns>弯钩方向</returns>
		public VECTOR2D GetWgVect(Z_Bar zbar)
		{
			// Requires a ColumnBox outline. Each edge is tested, and the closest point found by
			// squared distance wins.
			var pLine = (quaveroT.Boxs as ColumnBox).PLine;

			Point2D most = null;
			double dis = 0;
			for (int i = 0; i < pLine.Count; i++)
			{
				var line = pLine.Line(i);
				var pt = RecentlyPt(line, zbar.Point);

				var d = Math.Pow(pt.X - zbar.Point.X, 2) + Math.Pow(pt.Y - zbar.Point.Y, 2);
				if (i == 0 || d < dis)
				{
					most = pt;
					dis = d;
				}
			}
			// Unit vector from the bar toward its nearest outline point, so hooks point to the
			// closest face.
			VECTOR2D direct = new VECTOR2D(most.X - zbar.Point.X, most.Y - zbar.Point.Y);
			direct = direct.Normal;

			return direct;

		}
		#endregion

		#region 求点投影在多段线上的节点
		/// <summary>
		/// 求点投影在多段线上的节点
		/// </summary>
		/// <param name="line">多段线</param>
		/// <param name="p1">垂足</param>
		/// <returns>投影点</returns>
		public Point2D RecentlyPt(Line2D line, Point2D p1)
		{
			var lineVector = line.Vector;
			var thisLength = lineVector.Length;

			lineVector = lineVector.Normal;
			// Scalar projection of p1 onto the segment; results before the start or past the end
			// clamp to that endpoint.
			VECTOR2D p1Vector = p1 - line.StartPoint;
			var dot = lineVector * p1Vector;
			if (dot <= 0)
			{
				return line.StartPoint;
			}
			else if (dot >= thisLength)
			{
				return line.EndPoint;
			}

			Point2D dPoint = line.StartPoint + lineVector * dot;

			// Snaps to an endpoint when the squared distance to the foot nearly equals the squared
			// distance from foot to endpoint. Example: segment (0,0)-(100,0) and p1 (5,5) give 25
			// and 25, so the start point is returned.
			var distPoLine = (p1 - dPoint) * (p1 - dPoint);
			var dmpara = (dPoint - line.StartPoint) * (dPoint - line.StartPoint);
			var espPara = 10;
			if (Math.Abs(distPoLine - dmpara) < espPara)
			{
				return line.StartPoint;
			}
			distPoLine = (p1 - dPoint) * (p1 - dPoint);
			dmpara = (dPoint - line.EndPoint) * (dPoint - line.EndPoint);
			if (Math.Abs(distPoLine - dmpara) < espPara)
			{
				return line.EndPoint;
			}
			return dPoint;
		}
		#endregion


		public override Box2D DBox()
		{			
			var boxWidth = 1000;
			if ((quaveroT.Boxs is ColumnBox) )
			{
				// Outline bounds in plan, widened 200 below and 1200 above in Y.
				var pts = (quaveroT.Boxs as ColumnBox).PLine.Coordinates.Select(c => (Point3D)(c + quaveroT.iPoint)).ToList();

				var xmin = pts.Min(u => u.X);
				var ymin = pts.Min(u => u.Y) - 200;
				var xmax = pts.Max(u => u.X);
				var ymax = pts.Max(u => u.Y) + 1200;

				return new Box2D(xmin, ymin, xmax, ymax);
			}
			else if (quaveroT.Boxs is ColumnArc)
			{
				var r = (quaveroT.Boxs as ColumnArc).Radius;
				return new Box2D(
					quaveroT.iPoint.X - r,
					quaveroT.iPoint.Y - r,
					quaveroT.iPoint.X + r,
					quaveroT.iPoint.Y + r);
			}

			// A 1000-wide square around iPoint when the outline type is unknown.
			return new Box2D(
					quaveroT.iPoint.X - boxWidth / 2,
					quaveroT.iPoint.Y - boxWidth / 2,
					quaveroT.iPoint.X + boxWidth / 2,
					quaveroT.iPoint.Y + boxWidth / 2); 
		}

		/// <summary>
		///获取箍筋的Y  
		/// </summary>
		/// <param name="gujin1"></param>
		/// <returns></returns>
		public List<double> GetGujinY(GuJinData gujin1)
		{
			List<double> ys = new List<double>();
			// A non-positive first spacing yields no levels, so DrawShow draws no stirrups and no
			// torus.
			if (gujin1.JJ1 <= 0)
				return ys;
			if (gujin1.gs1 == 0)
			{
				// When the first count is 0, these calls run first to fill in the counts (changing
				// gujin1).
				gujin1.JiShan();
				gujin1.CalSL();
			}


			int jj1 = gujin1.JJ1;
			int jj2 = gujin1.JJ2;
			int jj3 = gujin1.JJ3 == 0 ? gujin1.JJ1 : gujin1.JJ3;

			double y1 = gujin1.BY + 50;
			// Example: BY 0, LY 3000, JJ1 100, JJ2 200, gs1 3, gs2 2, gs3 2 gives 50, 150, 250,
			// 450, 650, 2950, 2850.
			if (jj2 != 0)
			{
				for (int i = 0; i < gujin1.gs1; i++)
				{
					ys.Add(y1 + i * jj1);
				}
				y1 += (gujin1.gs1 - 1) * jj1;
				for (int i = 0; i < gujin1.gs2; i++)
				{
					y1 += jj2;
					ys.Add(y1);
				}
				for (int i = 0; i < gujin1.gs3; i++)
				{
					ys.Add(gujin1.LY - 50 - i * jj1);
				}
			}
			else
			{
				// With no middle spacing, gs1 - 1 levels rise from BY + 50, and LY - 50 closes the
				// lower zone.
				for (int i = 0; i < gujin1.gs1 - 1; i++)
				{
					ys.Add(y1 + i * jj1);
				}
				ys.Add(gujin1.LY - 50);
			}

			// 构造上部
			for (int i = 0; i < gujin1.gs4 - 1; i++)
			{
				ys.Add(gujin1.LY + 50 + i * jj3);
			}
			ys.Add(gujin1.TY - 50);
			// Reversed so the first entry is the highest, which DrawShow draws red.
			ys.Reverse();

			return ys;
		}


		public override bool Intersect(Entity e)
		{
			// Always false, so hit tests never pick this entity.
			return false;
		}
	}
}
