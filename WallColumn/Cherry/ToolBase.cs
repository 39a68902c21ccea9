/*
 * Base for interactive tools: Drawing passes mouse, key and command-line input to the current
 * tool, and each handler does nothing unless overridden. MousePoint and AddEntity go through Doc,
 * so Doc must be set before either is used.
 */
using System;
using System.Windows.Forms;
using Bamboo;

namespace Cherry
{
    /// <summary>
    /// 操作工具基类：Drawing 把鼠标、键盘和命令行输入交给当前工具
    /// </summary>
    public class ToolBase
    {
        /// <summary>工具所在图纸</summary>
        public Drawing Doc;
        /// <summary>鼠标处的世界坐标（捕捉后）</summary>
        public Point2D MousePoint { get { return Doc.MousePoint; } }
        public virtual void Initialization() { }
        public virtual void LMouseDown(int x, int y) { }
        public virtual void RMouseDown(int x, int y) { }
        public virtual void MouseMove(int x, int y) { }
        public virtual void MouseUp(int x, int y) { }
        public virtual void KeyDown(KeyEventArgs e) { }
        public virtual void InputEvent(string e) { }
        /// <summary>把图元加入图纸</summary>
        public void AddEntity(Entity e) { Doc.AddEntity(e); }
    }
}
