/*
 * A property-grid drop-down editor opens EControl1 for the owning QuaveroE's GuJin and returns the
 * chosen value as text. A single-precision converter offers WallData.Engineering.GetAllNY() as its
 * list of standard values. The 设置长短 tool flips the isC flag on Z_Bar entities, either on the bars
 * picked by a single click or on all bars inside a rectangle drawn with two clicks. The tool's
 * methods share state through Doc.DrawEntity and Doc.Selections: a null DrawEntity means the next
 * left click is a first click.
 */
using System;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using static WallColumn.WallData;
using System.Windows.Forms;
using Cherry;
using Bamboo;
using WallColumn.编辑器;

namespace WallColumn
{
    #region 弯钩下拉编辑器
    /// <summary>
    /// 弯钩下拉编辑器
    /// </summary>
    public class WanGouEditor : UITypeEditor
    {
        /// <summary>
        /// 编辑值，将编辑控件显现
        /// </summary>
        /// <param name="context">上下文,可获得当前属性是哪个属性，所属对象等</param>
        /// <param name="provider">系统提供的访问消息</param>
        /// <param name="value">属性的值</param>
        /// <returns>新的属性值</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The service is null when no Windows Forms editor host supplies it, and in that case
            // the value comes back unchanged.
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null)
            {
                // The drop-down needs the owning object's GuJin, so this editor only works on
                // properties of QuaveroE; any other instance fails the cast.
                EControl1 ec1 = new EControl1(edSvc, ((QuaveroE)context.Instance).GuJin);
                // DropDownControl returns only after the drop-down closes, so ec1.Val is read
                // after the user has made a choice.
                edSvc.DropDownControl(ec1);
                // The result is always the text of Val, whatever type the property has.
                return ec1.Val.ToString();
            }
            else
                return value;
        }

        /// <summary>
        /// 获取编辑框的类型
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>DropDown</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// 重绘
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns></returns>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
    #endregion

    #region 标准值类型转换器
    /// <summary>
    /// 带标准值列表的单精度类型转换器
    /// </summary>
    public class WuliliangConverter:SingleConverter
    {
        /// <summary>
        /// 支持标准值列表
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>true</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// 重写单精度转换器的值集合
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>带选项的值集合</returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // GetStandardValuesExclusive is not overridden, so the list is offered as suggestions
            // and the base converter still accepts a typed-in number.
            return new TypeConverter.StandardValuesCollection(WallData.Engineering.GetAllNY());
        }
    }
    #endregion

    public class 设置长短: ToolBase
    {
        public override void Initialization()
        {
            //初始化工具：清空上一次指令遗留下的数据
            Doc.Selections = null;
            Doc.DrawEntity = null;

            Doc.CursorV = 1;//光标类型
            Doc.CoomString = "选择选择要调整长短的钢筋";
        }

        /// <summary>
        /// A left click does one of two things, depending on whether a rectangle is already being
        /// drawn.
        /// </summary>
        public override void LMouseDown(int x, int y)
        {
            if (Doc.DrawEntity == null)   //规定：第一次点击，规定画矩形的第一角点
            {
                // If a bar is hit, isC is toggled on every entry in Doc.Selections. If nothing is
                // hit, a zero-size rectangle is anchored at the mouse point, and MouseMove then
                // stretches it.
                Entity f = Doc.AloneSelect(x, y, true, true, m => m is Z_Bar);
                if (f == null || !(f is Z_Bar)) Doc.DrawEntity = new Rectangular(Doc.MousePoint, Doc.MousePoint);
                else
                {
                    for (int i = 0; i < Doc.Selections.Count; i++)
                        (Doc.Selections[i] as Z_Bar).isC = !(Doc.Selections[i] as Z_Bar).isC;

                    // The selection is cleared and DrawEntity stays null, so the next click again
                    // counts as a first click.
                    Doc.Selections = null;
                    Doc.DPaint();
                }
            }
            else  //规定：第二次点击，框选，并生成选中对象的列表
            {
                // The selection box spans from the first click to the last end point that
                // MouseMove set.
                Box2D box = Doc.DrawEntity.DBox();
                Doc.BoxSelect(box, true, false, m => m is Z_Bar);
                if (Doc.Selections != null)
                    for (int i = 0; i < Doc.Selections.Count; i++)
                    {
                        // Each Z_Bar in the box is flipped once per box. A bar with isC true that
                        // is boxed twice ends up false.
                        if (!(Doc.Selections[i] is Z_Bar))
                            continue;
                        (Doc.Selections[i] as Z_Bar).isC = !(Doc.Selections[i] as Z_Bar).isC;
                    }

                // Resetting DrawEntity returns the tool to its first-click state.
                Doc.DrawEntity = null;
                Doc.Selections = null;
                Doc.DPaint();
            }
        }

        public override void RMouseDown(int x, int y)
        {
            // A right click leaves the tool and discards any half-drawn rectangle and any
            // selection.
            Doc.Tool = null;
            Doc.DrawEntity = null;
            Doc.Selections = null;
            Doc.DPaint();
        }

        public override void MouseMove(int x, int y)
        {
            //规定：但凡有绘制实体，就常设置为绘图窗口的鼠标点击移动的坐标
            //不管哪一步，都用到：矩形
            if (Doc.DrawEntity is Rectangular)
                (Doc.DrawEntity as Rectangular).EndPoint = Doc.MousePoint;

            // The view is repainted on every move, even when no rectangle is being drawn.
            Doc.DPaint();
        }
    }
}
