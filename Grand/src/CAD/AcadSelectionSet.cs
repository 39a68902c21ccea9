/*
 * Wraps a late-bound selection set, reading its size through the Count member and its items
 * through Item with a single integer index. Both members are virtual so AcadSelectionSet2 can
 * serve the same interface from an array of handles.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;

namespace Grand.CAD
{
    /// <summary>
    /// 选择集
    /// </summary>
    public class AcadSelectionSet : AcadObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AcadSelectionSet(object obj) : base(obj)
        {
        }

        /// <summary>
        /// 获取当前选择集中的对象数目
        /// </summary>
        public virtual int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With no wrapped object the set reports zero items instead of attempting a
                // late-bound call.
                if (this.cadObj == null)
                {
                    return 0;
                }
                return Conversions.ToInteger(this.LateGet("Count"));
            }
        }

        /// <summary>
        /// 索引指定
        /// </summary>
        public virtual AcadEntity this[int item]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                object target;
                // Any exception from the late-bound Item call, such as an index past the end, is
                // swallowed and the indexer returns null, so callers must check the result for
                // null.
                try
                {
                    target = this.LateGet("Item", new object[] { item });
                    return new AcadEntity(target);
                }
                catch
                {
                    return null;
                }
            }
        }




    }




}
