/*
 * Mouse tool for editing wall points and labels on the SmallCAD canvas. A left press selects what
 * is under the mouse and opens a text box for a point that has one. Movement drags the selected
 * point by the mouse delta, and a left release fires the point's send-out event. lastMouseX and
 * lastMouseY carry the position from one event to the next, and allowDrag is set by a left press
 * and cleared on any release.
 */
using Microsoft.VisualBasic;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Peach
{
	public class WallTooL : TOOL
	{

		private float lastMouseX;
        
		private float lastMouseY;
        
		private bool allowDrag;
        
		//==============
        
		//牆面工具
        
		//================
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WallTooL(SmallCAD SC) : base(SC)
		{
			this.lastMouseX = 0.0F;
			this.lastMouseY = 0.0F;
			this.allowDrag = false;
            
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void MouseDown(MouseEventArgs e)
		{
			//記錄點擊位置
            
			this.lastMouseX = CAD.MousePoint.X;
            
			this.lastMouseY = CAD.MousePoint.Y;

			//左鍵
			if ((e.Button == MouseButtons.Left))
			{
                
				//允許拖曳
				this.allowDrag = true;
                
				//點擊
				this.SelectUp();
                
				//是否點擊到已選取的點
				this.Pickup();

				//選取的點是否需要輸入框
                
				if (CAD.SeleBase[1] is Y_Point && (((Y_Point)(CAD.SeleBase[1])).ShowTextBox))
				{
					// SeleBase[1] holds the item Pickup selected. A point flagged ShowTextBox,
					// such as a wall's Pt2 or Pt3, gets its text box added to the canvas and bound
					// to it.
					Y_Point _Point = ((Y_Point)(CAD.SeleBase[1]));
					TextBox PBox = _Point.GetTextBox();
					CAD.Controls.Add(PBox);
					_Point.SetControl(PBox, CAD);
				}
                

			}
            
			//右鍵
			if ((e.Button == MouseButtons.Right))
			{
				//取消選取目標
				this.SelectUp();
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void MouseMove(MouseEventArgs e)
		{
            
			//如果允許拖曳 且 選取一個座標點
            
			float aChangeX = CAD.MousePoint.X - this.lastMouseX;
			// The delta is measured from the previous event, not from the press, so each move adds
			// only the new step. The stored position updates even when nothing is being dragged.
			float aChangeY = CAD.MousePoint.Y - this.lastMouseY;
            
			if ((this.allowDrag & CAD.SeleBase[1] is Y_Point))
			{
                
				Y_Point _Point = ((Y_Point)(CAD.SeleBase[1]));
				_Point.Move(aChangeX, aChangeY);
                
			}

            
			//儲存移動前滑鼠位置
			this.lastMouseX = CAD.MousePoint.X;
			this.lastMouseY = CAD.MousePoint.Y;
            
		}

		/// <summary>
		/// A left release on a point fires DetonateSendOut, which for a wall's Pt1 or Pt4 runs the
		/// end snap.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void MouseUp(MouseEventArgs e)
		{
            
			//不允許拖曳
			this.allowDrag = false;
            
			//左鍵且選取一個座標點
			if (e.Button == MouseButtons.Left && CAD.SeleBase[1] is Y_Point)
			{
				((Y_Point)(CAD.SeleBase[1])).DetonateSendOut();
			}
           

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void MouseDoubleClick(MouseEventArgs e)
		{
			//雙擊左鍵 ---> 編輯文字
            
			if (e.Button == MouseButtons.Left)
			{
                
				//判斷是否是文字物件
				if (CAD.SeleBase[1] is Y_Text)
				{
					// Double-clicking a selected label opens its text box, the same way a point's
					// box opens on press.
					Y_Text _Text = ((Y_Text)(CAD.SeleBase[1]));
					TextBox PBox = _Text.GetTextBox();
					CAD.Controls.Add(PBox);
					_Text.SetControl(PBox, CAD);
				}
                
			}
            
		}
	}

}
