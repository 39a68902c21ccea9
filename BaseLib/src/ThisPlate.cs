/*
 * Editor-side helpers for the Snow drawing model: an extension that draws a rotated dimension
 * using a preset style chosen by integer id, a command handler that places an empty text entity at
 * a picked point as one recorded edit, and a pair of rewriters that swap the Desktop or Documents
 * folder prefix of a path with a placeholder token and back.
 */
using BaseLib;
using Grand;
using Snow;
using System;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace BaseLib
{
    public static class ThisPlate
    {
        public const double HUDU_90 = Math.PI / 2;

        /// <summary>
        /// Shared by every DrawRotatedDim call with typeid 1.
        /// </summary>
        static Snow.DimType DimType_1 = new Snow.DimType(1, 50, 100d);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawRotatedDim(this Geometry g, int typeid, Point2d p1, Point2d p2, Point2d p3, bool isang90)
        {
            DimType dit = null;
            switch (typeid)
            {
                case 1: dit = DimType_1; break;
            }
            if (dit == null)
            {
                return;
            }
            Geometry.DrawRotatedDim(g, dit, p1, p2, p3, null, isang90 ? HUDU_90 : 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Insert_DbText(object dc)
        {
            Snow.Editor ed = (Snow.Editor)dc;
            ed.ClearSeleEntityS();
            PromptPointResult ppr = ed.GetPoint("请指定文字插入点:");

            if (ppr.Status != PromptStatus.OK) { return; }

            AcText dtx = new AcText("", ppr.Value, 200d);

            ed.StartRecord();
            ed.AddEntity(dtx, true);
            ed.Commit();
            ed.EndRecord();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplacePath(ref string txt, int id, bool isto)
        {
            string uRoot = id == 0
                    ? Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)
                    : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string RepTxt = id == 0 ? "<DesktopDir>" : "<DocumentsDir>";
            if (isto)
            {
                ReplaceA(ref txt, RepTxt, uRoot);
            }
            else
            {
                ReplaceB(ref txt, RepTxt, uRoot);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ReplaceA(ref string txt, string Rep, string dir)
        {
            if (txt.Length < dir.Length)
            {
                return;
            }
            for (int i = 0; i < dir.Length; i++)
            {
                if (dir[i] != txt[i])
                {
                    return;
                }
            }
            txt = Rep + txt.Substring(dir.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ReplaceB(ref string txt, string Rep, string dir)
        {
            if (txt.Length < Rep.Length)
            {
                return;
            }
            for (int i = 0; i < Rep.Length; i++)
            {
                if (txt[i] != Rep[i])
                {
                    return;
                }
            }
            txt = dir + txt.Substring(Rep.Length);
        }
    }
}
