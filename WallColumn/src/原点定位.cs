/*
 * Moves the whole drawing so that the crossing point of two picked lines becomes the origin. Left
 * clicks fill a two-slot buffer of lines and highlight them while clearing the document selection;
 * the counter i tells whether the next click starts a new pair or supplies the second line. A
 * right click shifts every entity by the negative of the crossing point, refits the view and ends
 * the tool. When the pair is incomplete it only clears the highlights and ends.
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
	/// 原点定位
	/// </summary>
	public class 原点定位 :ToolBase
	{
		private DBLine[] LS=new DBLine[2];//存储选择的线
		private int i=0;//存储记数
		/// <summary>
		/// 初始化命令
		/// </summary>
		public override void Initialization()
		{
			Doc.CursorV = CursorV.十字光标;
			Doc.CoomString = "请选择一线段作为抗拉端:";
		}
		
		/// <summary>
		/// 单选选择两线
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override void LMouseDown(int x, int y)
		{
			Point3D p = MousePoint;
			Doc.Selections =null;
			double SW = 5.0*Doc.ZoomNum;
			Entity entity= Doc.AloneSelect(x, y);
			if(Doc.Selections==null || Doc.Selections.Count==0) return;
			if(Doc.Selections[0] as DBLine!=null)
			{
				Doc.Selections[0].isSelected=false;
				if(i==0)
				{
					if(LS[0]!=null) LS[0].isSelected=false;
					if(LS[1]!=null) LS[1].isSelected=false;
					LS[0]=Doc.Selections[0] as DBLine;
					LS[1]=null;
					i=1;
				}
				else if(!LS[0].Equals(Doc.Selections[0]))
				{
					DBLine L1=Doc.Selections[0] as DBLine;
					// A line that does not cross the first one replaces it, and the tool keeps
					// waiting for a partner; clicking the first line again is ignored.
					if(L1.Line.Intersect(LS[0].Line)>InterType.不相交)
					{
						LS[1]=L1;
						i=0;
					}
					else
					{
						if(LS[0]!=null) LS[0].isSelected=false;
						LS[0]=L1;
					}
				}
			}
			if(Doc.Selections[0]!=null) Doc.Selections=null;
			if(LS[0]!=null) LS[0].isSelected=true;
			if(LS[1]!=null) LS[1].isSelected=true;
			Doc.DPaint();
		}
		/// <summary>
		/// 原点定位
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override void RMouseDown(int x, int y)
		{
			if(LS[0]!=null) LS[0].isSelected=false;
			if(LS[1]!=null) LS[1].isSelected=false;
			if(LS[0]!=null&&LS[1]!=null)
			{
				//计算出交点;然后按交点作全局平移
				Point2D Pt=LS[0].Line.IntersectPt(LS[1].Line);
				string moveLog="";
				foreach(Entity e in Doc.ToList())
				{
					moveLog=moveLog+e.GetType().ToString()+"\n";
					// Example: lines crossing at (1200, 800) shift everything by (-1200, -800),
					// which puts that point at 0,0.
					e.Move(-Pt.X,-Pt.Y,0);
					DateTime dt=DateTime.Now;
					moveLog=moveLog+dt.Minute+"分"+dt.Second+"秒\n";
				}
				Doc.ShowAll();
			}
			Doc.Tool=null;
			Doc.DPaint();
		}
		/// <summary>
		/// 鼠标移动，重画图形
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override void MouseMove(int x, int y)
		{
			Doc.DPaint();
		}
	}
	
}
