/*
 * Picks a column to copy and hands it to 放置柱 for placement. Clicking a QuaveroT clones it by
 * passing its ToString text through ZAN.XmlNode. Clicking a DBText looks up a library column of
 * this floor by name and clones that. Either way the clone becomes Doc.DrawEntity, and the tool
 * switches to 放置柱 in jixu mode, whose right click comes back here.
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
	/// 复制柱
	/// </summary>
	public class 复制柱:ToolBase
	{
		private Floor 层;
		/// <summary>
		/// 复制柱
		/// </summary>
		public 复制柱(Floor f)
		{
			层=f;
		}
		/// <summary>
		/// 初始化命令
		/// </summary>
		public override void Initialization()
		{
			Doc.Selections =null;
			Doc.DrawEntity=null;
			Doc.CursorV = CursorV.十字光标;
			Doc.CoomString = "复制选取的柱子，可配合柱库标识";
		}
		
		/// <summary>
		/// 选择一次后隐藏本身
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override void LMouseDown(int x, int y)
		{
			Doc.AloneSelect(x, y);
			
			if(Doc.Selections==null||Doc.Selections.Count==0) return;
			
			if(Doc.Selections[0] as QuaveroT!=null)
			{
				var d=Doc.Selections[0] as QuaveroT;
				var db=new QuaveroT(ZAN.XmlNode(d.ToString()));
				Doc.Tool=new 放置柱(层,true);
				db.SetInPoint=0;
				Doc.DrawEntity=db;
			}
			
			else if(Doc.Selections[0] as DBText!=null)
			{
				var s=(Doc.Selections[0] as DBText).TextString;
				if(s!=null&&s.Trim()!="")
				{
					var N=ZAN.GouJinan("平面",ref s,false);
					// When GouJinan yields no name, text longer than three characters that starts
					// with "Z", such as "ZA01", is used whole as the name.
					if(N==""&&s.Length>3&&s.Substring(0,1).ToString()=="Z")
						N=s;
					if(N!="")
					{
						var dys=WallData.Engineering.QuaveroKu.QuaveroES(层);
						if(dys.Count>0)
						{
							var dy=dys.FirstOrDefault(z=>z.Name==N);
							// Falls back to s as the ref call to GouJinan left it, which can
							// differ from the text read from the entity.
							if(dy==null) dy=dys.FirstOrDefault(z=>z.Name==s);
							if(dy!=null)
							{
								var db=new QuaveroT(dy);
								var d=new QuaveroT(ZAN.XmlNode(db.ToString()));
								Doc.Tool=new 放置柱(层,true);
								// Resets the insertion-point choice; pressing Space in 放置柱 steps
								// it forward.
								d.SetInPoint=0;
								Doc.DrawEntity=d;
								Doc.Selections=null;
							}
						}
					}
				}
			}
			Doc.Selections=null;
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
