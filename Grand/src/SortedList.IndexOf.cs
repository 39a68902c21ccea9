using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Grand
{
    public partial class SortedList<T>
    {
        /// <summary>
        /// Index of the item (by Equals among the items the comparer ranks equal to it), or -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int IndexOf(T item)
        {
            int index = this.mList.BinarySearch(item, comparer);
            if (index < 0)
                return -1;
            while (index > 0 && comparer.Compare(item, this.mList[index - 1]) == 0)
                index--;
            for (; index < this.mList.Count && comparer.Compare(item, this.mList[index]) == 0; index++)
            {
                if (EqualityComparer<T>.Default.Equals(item, this.mList[index]))
                    return index;
            }
            return -1;
        }
    }
}
