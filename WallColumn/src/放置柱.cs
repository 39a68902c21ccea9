/*
 * Places copies of the preview column held in Doc.DrawEntity. Mouse moves drag the preview, and
 * keys or typed angles rotate or reorient it. Each left click adds an XML-cloned copy, so the same
 * preview can be dropped repeatedly. IsC and ReverseIsC keep the isC flag of the lowest-leftmost
 * arc unchanged across every transform. A right click ends the tool or, in jixu mode, returns to
 * 复制柱.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Bamboo;
using Cherry;
using Enchor;

namespace WallColumn
{
	/// <summary>
	/// 放置一个柱子 
	/// 可以生成副本
	/// </summary>
	public class 放置柱:ToolBase
	{
		private Floor 层;
		private bool JIXU=false;
		/// <summary>
		/// 插入一个大样柱
		/// </summary>
		/// <param name="f"></param>
		/// <param name="jixu">绘制大样中的拾取</param>
		public 放置柱(Floor f, bool jixu=false)
		{
			层=f;
			JIXU=jixu;
		}
		/// <summary>
		/// 初始化命令
		/// </summary>
		public override void Initialization()
		{
			Doc.Selections =null;
			Doc.DrawEntity=null;
			Doc.CoomString = "放置空心柱";
		}
		
		/// <summary>
		/// 放置一个柱子副本
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override void LMouseDown(int x, int y)
		{
			Doc.AloneSelect(x, y);
			if(Doc.DrawEntity!=null)
			{
				QuaveroT d=Doc.DrawEntity as QuaveroT;
				// A fresh object is built on each click because the preview keeps being moved and
				// rotated after this.
				var db=new QuaveroT(ZAN.XmlNode(d.ToString()));
				if(层!=null) 层.SetQuaveroT(db);
				AddZ(db);
			}
			var dys=Doc.ToList().OfType<QuaveroT>().ToList();
		}
		/// <summary>
		/// 结束放置，或返回复制柱
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override void RMouseDown(int x, int y)
		{
			if(JIXU) Doc.Tool=new 复制柱(WallData.CurrentFloor);
			else
			{
				Doc.Tool=null;
				Doc.DPaint();	
			}
			var dys=Doc.ToList().OfType<QuaveroT>().ToList();
		}
		/// <summary>
		/// 鼠标移动，重画图形
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override void MouseMove(int x, int y)
		{
			if(Doc.DrawEntity!=null)
			{
				Point3D v = (Point3D)Doc.FindMousePoint;
				QuaveroT d=Doc.DrawEntity as QuaveroT;
				d.InsertionPoint=v;
				Doc.DPaint();
			}
		}
		/// <summary>
		/// 键盘动作
		/// 切换是否短柱
		/// 空格:切换转正方向
		/// 方向：左右旋转90°，上下则D柱短边转动
		/// 数字数字 以非0 开始，整数回车，0度可以
		/// </summary>
		/// <param name="e"></param>
		public override void KeyDown(KeyEventArgs e)
		{
			QuaveroT d=Doc.DrawEntity as QuaveroT;
			if(d==null) return;
			bool IsC0=IsC(d);
			if(e.KeyData==Keys.Space)
			{
				if(Doc.DrawEntity!=null) d.SetInPoint++;
			}
			else if(e.KeyData==Keys.Left||e.KeyData==Keys.Right)
			{
				d.Transform(true);
			}
			else if(e.KeyData==Keys.Down||e.KeyData==Keys.Up)
			{
				d.Transform(false);
			}
			else if(e.KeyData==Keys.F1) 
			{
				// Transform takes a sine and a cosine, as InputEvent shows, so F1 turns by -90°
				// and F2 by +90°.
				d.Transform(-1,0);
			}
			else if(e.KeyData==Keys.F2) 
			{
				d.Transform(1,0);
			}
			bool IsC1=IsC(d);
			// If the transform brought a different arc to the reference corner, flipping every arc
			// restores the reference arc's old isC value.
			if(IsC0!=IsC1) ReverseIsC(d);
			Doc.DPaint();
		}
		/// <summary>
		/// 从命令行输入角度旋转
		/// </summary>
		/// <param name="e"></param>
		public override void InputEvent(string e)
		{
			if(e==null) return;
			e=e.Trim();
			if(e=="") return;
			// The int cast truncates, so 45.7 rotates by 45 and anything under one degree is
			// ignored.
			int n = (int)ZAN.CDbl(e);
			if(n==0)return;
			double dx=Math.PI/180*n;
			double sin=Math.Sin(dx);
			double cos=Math.Cos(dx);
			QuaveroT d=Doc.DrawEntity as QuaveroT;
			if(d==null) return;
			bool IsC0=IsC(d);
			d.Transform(sin,cos);
			bool IsC1=IsC(d);
			if(IsC0!=IsC1) ReverseIsC(d);
			Doc.DPaint();
		}
	
		
		/// <summary>
		/// 将大样两端的反置
		/// </summary>
		/// <param name="dy"></param>
		public void ReverseIsC(QuaveroT dy)
		{
			if(dy.Arcs.Count<=1) return;
			foreach(var Z in dy.Arcs)
			{
				Z.isC=!Z.isC;
			}
		}
		
		public bool IsC(QuaveroT dy)
		{
			// The reference arc has the smallest truncated Y, with ties broken by the smallest X.
			// For arcs at (0,0.4), (500,0.9) and (0,600) the first one is picked. With at most one
			// arc the result is fixed at true, so no flip follows.
			if(dy.Arcs.Count<=1) return true;
			double minY=dy.Arcs.Min(e=>(int)(e.Point.Y));
			var Zin=dy.Arcs.Where(e=>(int)(e.Point.Y)==minY).ToList();
			var Zmim=Zin.OrderBy(e=>e.Point.X).First();
			return Zmim.isC;
		}
		/// <summary>
		/// 
		/// 判断相交
		/// 插入后，如果重合则不加入
		/// </summary>
		/// <param name="dy"></param>
		private void AddZ(QuaveroT dy)
		{
			var dys=Doc.OfType<QuaveroT>();
			if(dys.Count==0) 
			{
				AddEntity(dy);
				return;
			}
			// Only the first intersecting column is checked. It counts as a duplicate when both
			// box corners X1 and Y1 differ by under 300: against a corner at 1000,2000, a new
			// corner at 1200,2100 is dropped while one at 1400,2000 is added.
			QuaveroT ds=dys.FirstOrDefault(z=>z.Intersect(dy));
			if(ds==null){AddEntity(dy);return;}
			var b1=ds.DBox();
			var b2=dy.DBox();
			if(Math.Abs(b1.X1-b2.X1)<300&&Math.Abs(b1.Y1-b2.Y1)<300) return;
			AddEntity(dy);
		}
	}
	
}
