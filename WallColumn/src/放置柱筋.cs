/*
 * Runs an interactive tool that places column bars (Z_Bar) in the drawing document, with the
 * owning form holding the current bar spec string. Initialization shows a preview bar, mouse moves
 * drag it to the snapped point, typed input changes the spec, and left clicks commit bars. Once a
 * repeat is placed on the form's arc border, the tool ends itself.
 */
namespace WallColumn
{
	using System;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System.Linq;
	using Cherry;
	using Bamboo;
	using Enchor;

	//放置柱筋
	public class 放置柱筋 : ToolBase
	{
		System.Windows.Forms.Form DF;
		public 放置柱筋(System.Windows.Forms.Form df)
		{
			DF=null;
			DF=df;
		}
		string JBZJString
		{
			// DF must be a DaYanForm or a FormDaYanEdit; any other form makes the as-cast null.
			get { return DF is DaYanForm?(DF as DaYanForm).JBZJString:(DF as FormDaYanEdit).JBZJString; }
			set { if (DF is DaYanForm)(DF as DaYanForm).JBZJString=value;else (DF as FormDaYanEdit).JBZJString=value; }
		}
		//初始化工具(图块放置工具)
		public override void Initialization()
		{
			this.Doc.CursorV = 2;
			this.Doc.Selections = null;
			this.Doc.DrawEntity = new Z_Bar(JBZJString);
			this.Doc.CoomString = "输入直径:";
		}
		//状态:鼠标左键落下
		public override void LMouseDown(int x, int y)
		{
			AddArr();
		}
		//状态:鼠标右键落下
		public override void RMouseDown(int x, int y)
		{
			//清除正在绘制对象
			this.Doc.Tool = null;
			//界面重绘
			this.Doc.DPaint();
		}
		//鼠标移动
		public override void MouseMove(int x, int y)
		{
			//捕捉实体的特征点
			if (this.Doc.DrawEntity is Z_Bar)
			{
				(this.Doc.DrawEntity as Z_Bar).Point = (this.Doc.DrawEntity as Z_Bar).Point = this.Doc.FindMousePoint;
			}
			//界面重绘
			this.Doc.DPaint();
		}
		//输入文字
		public override void InputEvent(string e)
		{
			JB_ZJ jbzj=new JB_ZJ(JBZJString);
			JB_ZJ ezj=new JB_ZJ(e);
			// A full spec with a positive ZJ replaces the current one outright. Otherwise a number
			// above 8, such as 12, sets only ZJ, and smaller input is checked against the four
			// grade names.
			if (ezj.ZJ>0)
					jbzj=ezj;
			else
			{
				int zj=(int)Cherry.ZAN.CDbl(e);
				if (zj>8) jbzj.ZJ=zj;
				else
				{
					e=e.Trim();
					if (e=="1级"||e=="2级"||e=="普筋"||e=="腐蚀筋") jbzj.JB=(JB)e;
				}
			}
			JBZJString=jbzj.ToString();
			Doc.DrawEntity =new Z_Bar(jbzj.ToString());
		}
		//添加钢筋
		void AddArr()
		{
			Z_Bar z=(Z_Bar)Doc.DrawEntity;
			Doc.DrawEntity = new Z_Bar(JBZJString, Doc.MousePoint);
			//为了让下次插入的图块能够连续
			List<Z_Bar> ss=Doc.OfType<Z_Bar>();
			// An existing bar whose & with the preview's point is under 570 gets the new spec
			// instead of a duplicate being added.
			Z_Bar ff=ss.FirstOrDefault(a=>(a.Point&z.Point)<570d);
			if (ff==null)
			{
				Doc.AddEntity(z);
				if (DF is DaYanForm)
					(DF as DaYanForm).InsertArc();
				else
					(DF as FormDaYanEdit).InsertArc();
			}
			else
			{
				ff.JBZJ=(JB_ZJ)JBZJString;
			}
			{
				SL_JB_ZJ d=new SL_JB_ZJ(JBZJString);
				// The clicked bar counts as one, so a quantity of 4 adds 3 more, each followed by
				// InsertArc on the form.
				int sl=d.SL-1;
				ColumnLine line=DF is DaYanForm?(DF as DaYanForm).BianKuang:(DF as FormDaYanEdit).BianKuang;
				if (sl>0&&line is ColumnArc&&((Z_Bar)Doc.DrawEntity).FidArc((ColumnArc)line))
				{
					while (sl>0)
					{
						z=(Z_Bar)Doc.DrawEntity;
						Doc.DrawEntity = new Z_Bar(JBZJString, Doc.MousePoint);
						Doc.AddEntity(z);
						if (DF is DaYanForm)
							(DF as DaYanForm).InsertArc();
						else
							(DF as FormDaYanEdit).InsertArc();
						sl--;
					}
					JBZJString=z.JBZJ.ToString();
					this.Doc.Tool = null;
					this.Doc.DPaint();
				}
			}
		}
	}
}
