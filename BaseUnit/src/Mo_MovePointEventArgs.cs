using System;

namespace BaseUnit
{
    /// <summary>
    /// TextBoxChanged 事件参数
    /// </summary>
    public class Mo_MovePointEventArgs : EventArgs
    {
        /// <summary>
        /// The text passed to the constructor.
        /// </summary>
        public string Text;

        public Mo_MovePointEventArgs(string text)
        {
            Text = text;
        }
    }
}
