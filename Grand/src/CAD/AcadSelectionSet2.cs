/*
 * Serves a selection set from an array of entity handles, answering Count from the array and
 * building an AcadEntity2 for each indexed handle; no late-bound object is involved.
 */
using System.Runtime.CompilerServices;

namespace Grand.CAD
{
    /// <summary>
    /// 选择集
    /// </summary>
    public class AcadSelectionSet2 : AcadSelectionSet
    {
        /// <summary>
        /// Each element is a handle for one selected entity; the array is kept as given, not
        /// copied.
        /// </summary>
        private long[] Hwnds;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AcadSelectionSet2(long[] hds) : base(null)
        {
            Hwnds = hds;
        }



        /// <summary>
        /// 获取当前选择集中的对象数目
        /// </summary>
        public override int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A null array counts as an empty set.
                if (Hwnds != null)
                {
                    return Hwnds.Length;
                }
                return 0;
            }
        }

        /// <summary>
        /// 索引指定
        /// </summary>
        public override AcadEntity this[int item]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Unlike the base indexer, an out-of-range index throws IndexOutOfRangeException
                // and a null array throws NullReferenceException instead of returning null.
                return new AcadEntity2(this.Hwnds[item]);
            }
        }




    }




}
