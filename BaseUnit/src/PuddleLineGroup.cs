/*
 * Builds puddle lines from a plane's segments after extending their ends, then groups them into
 * steels. GetSteel takes the first remaining line and offers each other line, in list order, to a
 * LineGroup. It removes the accepted lines and flushes the group. Each pass removes at least one
 * line, so the loop ends.
 */
using BaseLib;
using Grand;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseUnit
{
    /// <summary>
    /// 水坑线条组
    /// </summary>
    public class PuddleLineGroup : List<PuddleLine>
    {
        public PuddleLineGroup()
        {

        }

        /// <summary>
        /// 从最顶层的界限面获取线条
        /// </summary>
        /// <param name="pf"></param>
        /// <param name="maxZ"></param>
        /// <param name="maoLong"></param>
        /// <param name="h">塞猫骨的最上限</param>
        public PuddleLineGroup(PuddlePlane pf, double maxZ, string maoLong, int h)
        {
            foreach (PuddleLineData item in pf.Segments)
            {
                item.MaoGu(maxZ, maoLong, h);
                Add(new PuddleLine(item));
            }
        }

        /// <summary>
        /// 获取所有钢筋
        /// </summary>
        /// <returns></returns>
        public List<SteelLine> GetSteel()
        {
            List<PuddleLine> PS1 = this.ToList();
            List<SteelLine> JS = new List<SteelLine>();
            Action<SteelLine> AddSteel = (SteelLine j) => { JS.Add(j); };

            // 裁剪同类钢筋
            while (PS1.Count > 0)
            {
                // 锁定一组钢筋
                LineGroup TS = new LineGroup(AddSteel);
                TS.Add(PS1[0]);
                PS1.RemoveAt(0);

                for (int i = 0; i < PS1.Count; i++)
                {
                    // i-- keeps the scan on the item that moved into the removed slot.
                    if (TS.Add(PS1[i])) PS1.RemoveAt(i--);
                }

                TS.NewSteel();
            }

            return JS;
        }
    }
}
