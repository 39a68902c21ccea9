using System;

namespace BaseUnit
{
    /// <summary>
    /// 三维查看 of a pit solid and its bars
    /// </summary>
    public class SolidForm : Show3DForm
    {
        public SolidForm(PuddleSolid s)
        {
            AddEntity(s);
            foreach (BaseLib.SteelLine l in s.BuZhiJin()) { AddEntity(l); }
        }
    }
}
