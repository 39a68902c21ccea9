/*
 * Starts an editor command that asks the user to pick entities and then shows them in one reusable
 * FormLayer. selectLayer runs as the command and passes the picked entities to showProof through
 * edit.Invoke. showProof keeps the static form unless it has been closed and disposed.
 */
using Snow;
using static Snow.SnowDraw;
using System.Collections.Generic;
using System.Linq;

namespace Bridge {
    /// <summary>
    /// 图层一键创建
    /// </summary>
    public class LayerCreate {
        private static FormLayer formLayer;
        /// <summary>
        /// 选择图层
        /// </summary>
        internal static void SelectLayer() {
            UserControl1.Command(new CommandVoid(selectLayer), true);
        }
        /// <summary>
        /// 选择图层
        /// </summary>
        /// <param name="edit">编辑器</param>
        private static void selectLayer(Editor edit) {
            // Clears any earlier selection so only the entities picked now are used.
            edit.ClearSeleEntityS();
            // The filter accepts any non-null entity.
            var res = edit.SelectEntityS("选择单个图层的图元后按空格键!", f => f != null);
            if(res.Status != PromptStatus.OK) return;
            if(res.Value == null || res.Value.Length == 0) return;
            edit.Invoke<List<Entity>, object>(showProof, res.Value.ToList(), null);
        }
        /// <summary>
        /// 显示窗体
        /// </summary>
        /// <param name="ent">源头图元</param>
        /// <param name="obj">数据对象</param>
        private static void showProof(List<Entity> ent, object obj) {
            // A new form is made only when none exists or the old one was disposed. Otherwise the
            // same window is shown again and reloaded.
            if(formLayer == null || formLayer.IsDisposed) formLayer = new FormLayer();
            formLayer.Show();
            formLayer.LoadData(ent);
        }
    }
}
