using System;
using System.Linq;
using System.Windows.Forms;
using Snow;

namespace BaseLib
{
    /// <summary>
    /// 导CAD: the picked entities saved as a CAD drawing (dwg)
    /// </summary>
    public static class DrawCADTool
    {
        public static void Draw(Editor t)
        {
            PromptEntitySResult r = t.SelectEntityS("选择导出到CAD的对象", null);
            if (r.Status != PromptStatus.OK) return;
            // The path is passed as null, so Save always asks for a file name, and cancelling the
            // dialog writes nothing.
            t.Invoke<Entity[], string>(Save, r.Value, null);
        }

        static void Save(Entity[] es, string path)
        {
            if (path == null)
            {
                SaveFileDialog d = new SaveFileDialog();
                d.Filter = "Autocad图纸文件(*.dwg)|*.dwg";
                if (d.ShowDialog() != DialogResult.OK) return;
                path = d.FileName;
            }
            // The SnowDraw is disposed once SaveDWG returns, and also if it throws.
            using (SnowDraw s = new SnowDraw())
            {
                s.AddEntityS(es.Select(e => e.Copy()).ToList());
                s.SaveDWG(path);
            }
        }
    }
}
