using System.Windows.Forms;
using Bamboo;
using Cherry;
using Enchor;

namespace WallColumn
{
	/// <summary>
	/// 在图上选择图层 
	/// </summary>
	public class 提取图层:ToolBase
	{
		private ToolStripMenuItem Laye;
		private string name="";
		private string txt="";
		/// <summary>
		/// 在图上选择图层 
		/// </summary>
		/// <param name="s">菜单</param>
		/// <param name="n">提醒信息</param>
		/// <param name="c">菜单提示</param>
		public 提取图层(ToolStripMenuItem s, string n, string c)
		{
			// s receives the picked layer name in Tag; c is the prefix of its menu text.
			Laye=s;
			name=n;
			txt=c;
		}
		
		/// <summary>
		/// 初始化命令
		/// </summary>
		public override void Initialization()
		{
			Doc.CoomString = name;
			Doc.Selections =null;
		}
		/// <summary>
		/// 选择一次后隐藏本身
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override void LMouseDown(int x, int y)
		{
			Point3D p = MousePoint;
			Doc.Selections =null;
			Doc.AloneSelect(x, y);
			if(Doc.Selections==null||Doc.Selections.Count==0) return;
			if(Doc.Selections[0]==null) return;
			// Items with no layer are ignored and the tool stays active for another pick.
			if(Doc.Selections[0].Layer=="") return;
			Laye.Tag=Doc.Selections[0].Layer;
			// Menu text becomes the prefix, " 图层", then the layer name. For example, prefix "柱"
			// and layer "COLU" give "柱 图层COLU".
			Laye.Text=txt+" 图层"+Doc.Selections[0].Layer;
			// One successful pick ends the tool.
			Doc.Tool=null;
			Doc.DPaint();
		}
		/// <summary>
		/// 结束命令
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override void RMouseDown(int x, int y)
		{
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
