/*
 * Pairs a BaseData model with its display text to form one list entry. ToString gives the list
 * control its text, and both the selection flag and its image read through to the model.
 */
using System;
using System.Drawing;
using Grand;
using Lorvinia;
using Snow;
using static Snow.Geometry;
using Lorvinia;

namespace Bridge
{
    public class LayerListBoxItem:IDisposable
    {

        private string text;

        internal string Text
        {
            get { return text; }
            set { text = value; }
        }

        internal BaseData model;
        /// <summary>
        /// IsSelect and DrawImg dereference model, so neither may be used after Dispose has cleared
        /// it.
        /// </summary>
        internal bool IsSelect { get { return model.IsSelect; } set { model.IsSelect = value; } }

        internal Bitmap DrawImg { get { return IsSelect? Properties.Resources.seld: Properties.Resources.useld; } }


        internal LayerListBoxItem(BaseData m, string txt)
        {

            this.model = m;
            this.Text = txt;

        }

        public override string ToString()
        {
            return Text;
        }
        #region Implementation of IDisposable

        /// <summary>
        /// 执行与释放或重置非托管资源相关的应用程序定义的任务。
        /// </summary>
        public void Dispose()
        {
            // Only drops the model reference; the resource bitmaps are not disposed here.
            model = null;
        }
        #endregion
    }
}
