using System;
using Grand;

namespace Snow
{
	/// <summary>
	/// 直线
	/// </summary>
	[Obsolete("改用 AcLine2D")]
	public class DbLine : Entity, ISegment2D
	{
		/// <summary>
		/// 起点
		/// </summary>
		internal Point3d StartPt;
		/// <summary>
		/// 终点
		/// </summary>
		internal Point3d EndPt;
		/// <summary>
		/// 构造直线
		/// </summary>
		/// <param name="sp">起点</param>
		/// <param name="ep">终点</param>
		public DbLine(Point3d sp, Point3d ep)
			: base()
		{
			StartPt = sp;
			EndPt = ep;
		}
		/// <summary>
		/// 构造直线
		/// </summary>
		public DbLine()
			: base()
		{ }
		/// <summary>
		/// 起点
		/// </summary>
		public Point3d StartPoint()
		{
			return StartPt;
		}
		/// <summary>
		/// 起点
		/// </summary>
		public void StartPoint(Point3d sp)
		{
			StartPt = sp;
		}
		/// <summary>
		/// 终点
		/// </summary>
		public Point3d EndPoint()
		{
			return EndPt;
		}
		/// <summary>
		/// 终点
		/// </summary>
		public void EndPoint(Point3d sp)
		{
			EndPt = sp;
		}
		/// <summary>
		/// 起点
		/// </summary>
		public Point2d Start
		{
			get
			{
				return StartPt.To2d();
			}
			set
			{
				StartPt = value.To3d();
			}
		}
		/// <summary>
		/// 终点
		/// </summary>
		public Point2d End
		{
			get
			{
				return EndPt.To2d();
			}
			set
			{
				EndPt = value.To3d();
			}
		}//end property
		/// <summary>
		/// 绘制
		/// </summary>
		public override void Draw(Geometry e)
		{
			e.DrawLine(StartPt, EndPt);
		}
		/// <summary>
		/// 获取特征点
		/// </summary>
		public override void GetGripPoints(System.Collections.Generic.List<Grip> grips)
		{
			grips.Add(new Grip(this, StartPt, 1));
			grips.Add(new Grip(this, EndPt, 2));
		}//end method
		/// <summary>
		/// 移动特征点
		/// </summary>
		public override void MoveGripPoints(Grip g, Vector3d offset)
		{
			// Any index other than 1, including the index 0 of other entities, moves the end
			// point.
			int i = (int)g.Data;
			Point3d pm;
			if (i == 1)
			{
				pm = StartPt + offset;
				StartPt = pm;
			}
			else
			{
				pm = EndPt + offset;
				EndPt = pm;
			}
		}
		/// <summary>
		/// 写入文件
		/// </summary>
		public override void WriteFiele(SnowFile f)
		{
			// Unlike the other entities, this record has no leading Int16, so old files keep this
			// exact layout.
			base.WriteFiele(f);
			f.WritePoint3d(StartPt);
			f.WritePoint3d(EndPt);
		}
		/// <summary>
		/// 读取文件
		/// </summary>
		public override void ReadFiele(SnowFile f)
		{
			base.ReadFiele(f);
			StartPt = f.ReadPoint3d();
			EndPt = f.ReadPoint3d();
		}//end method
		/// <summary>
		/// 变换
		/// </summary>
		public override void Transform(Matrax3d m)
		{
			StartPt = StartPt.Transform(m);
			EndPt = EndPt.Transform(m);
		}//end method

		//注解属性 ///////////
		[System.ComponentModel.Category("直线")]
		[System.ComponentModel.DisplayName("起点X")]
		public double SX
		{
			get
			{
				return StartPt.X;
			}
			set
			{
				StartPt.X = value;
			}
		}
		[System.ComponentModel.Category("直线")]
		[System.ComponentModel.DisplayName("起点Y")]
		public double SY
		{
			get
			{
				return StartPt.Y;
			}
			set
			{
				StartPt.Y = value;
			}
		}
		[System.ComponentModel.Category("直线")]
		[System.ComponentModel.DisplayName("终点X")]
		public double EX
		{
			get
			{
				return EndPt.X;
			}
			set
			{
				EndPt.X = value;
			}
		}
		[System.ComponentModel.Category("直线")]
		[System.ComponentModel.DisplayName("终点Y")]
		public double EY
		{
			get
			{
				return EndPt.Y;
			}
			set
			{
				EndPt.Y = value;
			}
		}
		/// <summary>
		/// 延伸图元
		/// </summary>
		public override bool Extend(ExtendEntity e)
		{
			// If both ends lie inside the boundary, there is nothing to extend to.
			if (e.Bound.Contain(this.Start) && e.Bound.Contain(this.End))
			{
				//直线和传入的边界形成包容关系
				//跳出返回
				return false;
			}

			// The boundary's point is projected onto the line, and that is compared with half the
			// length. Below half means the start side is extended, otherwise the end side; with
			// ends at 0 and 10, a point at 3 extends the start.
			Point2d midpoint = e.Bound.MPoint;
			Vector2d v = (this.End - this.Start).Normal();
			//线段的中点投影
			double len1 = v * (this.End - this.Start) / 2;
			//标记点的投影
			double len2 = v * (midpoint - this.Start);

			// With a keyword, the evaluated expression is a fixed length added along the line
			// direction on the chosen side. A result of zero leaves the line as it is.
			if (e.IsKeyword)
			{
				//计算关键字表达式
				double a = Exp.Eval(e.Expression, false);
				//检查表达式的结果是否为非0
				if (a == 0)
					return false;
				//检查哪段靠近符合贯线的判定
				if (len2 < len1)
				{
					//起点侧[ＸＸＸ-------]
					this.Start -= (v * a);
				}
				else
				{
					//终点侧[---------ＸＸＸ]
					this.End += (v * a);
				}
				return true;
			}
			else
			{
				//计算和外框的相交点
				Point2d? sp = null;
				Point2d? ep = null;
				SegmentLine2d sl = new SegmentLine2d(Start, End);
				// sp is the hit used for the start side and ep for the end side. If the needed one
				// is null, control falls through to base.Extend.
				e.Intersect(sl, ref sp, ref ep);
				//检查返回的交点的数量
				if (sp != null || ep != null)
				{
					//检查哪段靠近符合贯线的判定
					if (len2 < len1)
					{
						//起点侧[  XXX---------]
						//终点侧[-------XXX  ]
						if (sp != null)
						{
							//安装 起点侧 的方式延伸
							this.Start = sp.Value;
							return true;
						}
					}
					else
					{
						//起点侧[-------XXX  ]
						//终点侧[  XXX---------]
						if (ep != null)
						{
							//安装 终点侧 的方式延伸
							this.End = ep.Value;
							return true;
						}
					}
				}
				else
				{
					return false;
				}
			}
			//没有检查出选择方,进入处理元素延伸的默认代码
			return base.Extend(e);
		}//end method
	}//end class
}
