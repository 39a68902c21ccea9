/*
 * Static helpers for angle conversion, sign tests, rounding to a step, de-duplication, merging,
 * insertion sort, whole-array edits and reflection access to fields and properties, plus small
 * value types: two mutable pairs, a list kept ordered by a comparer, and a packed integer holding
 * a size with an equal, add or subtract mode parsed from text like "+12". Each array helper takes
 * the array by ref and, when it changes it, assigns a different array (or null) to the caller's
 * variable. The Distinct and Merge helpers get all of their equality logic from caller predicates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Grand
{
    public static class Overt
    {
        /// <summary>转为角度</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float TODU(float angle)
        {
            // Radians to degrees, so Math.PI gives 180.
            return angle * (float)(180f / Math.PI);
        }
        /// <summary>转为弧度</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float TOHU(float angle)
        {
            // Degrees to radians, so 180 gives Math.PI.
            return angle * (float)(Math.PI / 180f);
        }

        /// <summary>交换值</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Swap<T>(ref T a, ref T b)
        {
            var c = a; a = b; b = c;
        }

        /// <summary>
        /// Returns 0 when a lies within [-w, w], otherwise its sign; with w = 0.5, 0.3 gives 0 and
        /// -2 gives -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ThreeState(double a, double w = 0)
        {
            return ((a <= w && a >= -w) ? 0 : ((a > 0) ? 1 : -1));
        }

        /// <summary>获取集合中不重复的数据</summary>
        /// <remarks>以各自坐标轴排序时, 当前点的下一个点, 不会与当前点相同</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> GetDistinct<T>(IList<T> pts, Func<T, T, bool> F)
        {
            // The comparer gives every item the same hash code, so F decides equality for every
            // pair.
            return pts.Distinct(new DistClass<T>(F));
        }

        /// <summary>
        /// Adapts a pairwise predicate to IEqualityComparer so Enumerable.Distinct can use it;
        /// Distinct keeps the first item of each matching group.
        /// </summary>
        class DistClass<T> : IEqualityComparer<T>
        {
            Func<T, T, bool> Fun;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public DistClass(Func<T, T, bool> fun)
            {
                Fun = fun;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool Equals(T x, T y)
            {
                return Fun(x, y);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetHashCode(T obj)
            {
                // Items that compare equal must hash alike, and F has no matching hash, so one
                // constant keeps that rule for any F at the cost of comparing every pair.
                return 0;
            }
        }

        /// <summary>获取不重复的坐标</summary>
        /// <remarks>以各自坐标轴排序时, 当前点的下一个点, 不会与当前点相同</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> Distinct<T>(this IList<T> pts, Func<T, T, bool> F)
        {
            // Keeps an item only when no later item matches it, so the last item of each group
            // survives, in input order: [A, B, A'] with F(A, A') true gives [B, A'].
            if (pts == null || F == null) throw new ArgumentNullException("参数为空!");

            List<T> result = new List<T>(pts.Count);

            for (int i = 0; i < pts.Count; i++)
            {
                T p1 = pts[i];
                bool flag = true;
                // Only later items are checked, which is what makes the last occurrence the one
                // kept; the whole scan costs O(n²) calls to F.
                for (int j = (i + 1); j < pts.Count; j++)
                {
                    if (F(p1, pts[j]))
                    {
                        flag = false;
                        break;
                    }
                }
                if (flag)
                {
                    result.Add(p1);
                }
            }

            return result;
        }

        /// <summary>获取不重复的坐标</summary>
        /// <remarks>以各自坐标轴排序时, 当前点的下一个点, 不会与当前点相同</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> Distinct<T>(IList<T> pts, Func<T, T, bool> F, Func<T, int> hashCode)
        {
            // Sorts by the key hashCode gives, then compares each item only with the last kept
            // one, so a duplicate is dropped only when it lands right after a matching kept item.
            if (pts == null || F == null || hashCode == null) throw new ArgumentNullException("参数为空!");

            T[] sorts = pts.ToArray();
            // Array.Sort is not stable, so items with equal keys can come out in any order, and
            // the result follows key order rather than input order.
            Array.Sort(sorts, (a, b) => { var A = hashCode(a); return A.CompareTo(hashCode(b)); });

            List<T> result = new List<T>(pts.Count);
            // An empty input returns the empty list before sorts[0] is read.
            if (sorts.Length == 0) return result;

            T p1 = sorts[0];
            result.Add(p1);

            for (int i = 1; i < sorts.Length; i++)
            {
                // p1 moves only when an item is kept, so a run of matching items collapses onto
                // its first member.
                if (!F(p1, sorts[i]))
                {
                    p1 = sorts[i];
                    result.Add(p1);
                }
            }

            return result;
        }

        /// <summary>添加单个数据, 并重新分配内存.不允许初始化为空</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ArrayFistAdd<T>(ref T[] arr, T value)
        {
            // A null array becomes a one-element array instead of failing.
            if (arr == null)
            {
                arr = new T[] { value };
                return;
            }
            // Allocates a new array one longer and shifts every old item up one slot, so each call
            // costs O(n).
            T[] temp = new T[arr.Length + 1];
            temp[0] = value;
            for (int i = 0; i < arr.Length; i++)
            {
                temp[i + 1] = arr[i];
            }
            arr = temp;
        }

        /// <summary>添加单个数据, 并重新分配内存.不允许初始化为空</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ArrayLastAdd<T>(ref T[] arr, T value)
        {
            // Same as the front insert, but the new value goes into the extra last slot.
            if (arr == null)
            {
                arr = new T[] { value };
                return;
            }
            T[] temp = new T[arr.Length + 1];
            for (int i = 0; i < arr.Length; i++)
            {
                temp[i] = arr[i];
            }
            temp[arr.Length] = value;
            arr = temp;
        }

        /// <summary>数组中插入单个元素</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ArrayInsertAdd<T>(ref T[] arr, int h, T value)
        {
            // A null array becomes a one-element array whatever h is.
            if (arr == null)
            {
                arr = new T[1] { value };
                return;
            }
            // Out-of-range positions are clamped: h at or past the end appends, h at or below zero
            // prepends.
            if (h >= arr.Length) { ArrayLastAdd(ref arr, value); return; }
            if (h <= 0) { ArrayFistAdd(ref arr, value); return; }

            T[] temp = new T[arr.Length + 1];
            for (int i = 0; i < h; i++)
            {
                temp[i] = arr[i];
            }
            temp[h] = value;
            // Items from h onward move up one slot; [a, b, c] with h = 1 gives [a, x, b, c].
            for (int i = h, j = h + 1; i < arr.Length; i++)
            {
                temp[j++] = arr[i];
            }
            arr = temp;
        }

        /// <summary>移除数组中指定索引的值</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ArrayRemoveAt<T>(ref T[] arr, int n)
        {
            // A null array or an index outside [0, Length) leaves the array as it is, with no
            // error.
            if (arr == null || n < 0 || n >= arr.Length)
            {
                return;
            }
            // Removing the only item leaves an empty array, not null.
            if (arr.Length == 1)
            {
                arr = new T[0];
                return;
            }
            T[] temp = new T[arr.Length - 1];
            for (int i = 0; i < n; i++)
            {
                temp[i] = arr[i];
            }
            // Items after n shift down one slot; [a, b, c] with n = 1 gives [a, c].
            for (int i = n + 1; i < arr.Length; i++)
            {
                temp[i - 1] = arr[i];
            }
            arr = temp;
        }

        /// <summary>结合数组元素</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddRangeArray<T>(ref T[] ts, IList<T> es)
        {
            // A null or empty source is a no-op; a null target becomes a copy of the source.
            if (es == null || es.Count == 0) return;
            if (ts == null)
            {
                ts = es.ToArray();
                return;
            }
            int i = ts.Length, j = 0;
            // Array.Resize assigns a longer copy, and the loop fills the new tail; a length 2
            // target with 3 items fills slots 2 to 4.
            Array.Resize(ref ts, i + es.Count);
            for (; i < ts.Length; i++)
            {
                ts[i] = es[j++];
            }
        }

        /// <summary>移除数组中指定的值</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveArray<T>(ref T[] ts, T t)
        {
            if (ts == null) return;
            // An empty array is replaced by null, so callers must handle null afterwards.
            if (ts.Length == 0) { ts = null; return; }
            // A one-item array whose item matches also becomes null, not an empty array.
            if (ts.Length == 1) { if (ts[0].Equals(t)) { ts = null; } return; }

            for (int i = 0; i < ts.Length; i++)
            {
                if (ts[i].Equals(t))
                {
                    // Only the first match is removed: later items shift down in place, then
                    // Array.Resize drops the last slot.
                    for (int j = i + 1; j < ts.Length; j++)
                    {
                        ts[j - 1] = ts[j];
                    }
                    Array.Resize(ref ts, ts.Length - 1);
                    return;
                }
            }
        }

        /// <summary>合并集合中的数据</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> Merge<T>(IList<T> list, Func<T, T, bool> Fa, Func<T, T, T> Fb)
        {
            // A null or empty input returns null rather than an empty list.
            if (list == null || list.Count == 0) { return null; }

            LinkedList<T> ts = new LinkedList<T>();

            // Folds one incoming item into the accumulated list; Fa gets the incoming value first
            // and the stored value second.
            Action<T> ss = e =>
            {
                LinkedListNode<T> it = ts.First;
                while (it != null)
                {
                    // A stored value that matches is combined into e and removed from the list.
                    if (Fa(e, it.Value))
                    {
                        e = Fb(e, it.Value);
                        ts.Remove(it);
                        // The scan restarts from the first node because the combined value may now
                        // match nodes already passed; with Fa = |a-b| <= 2 and Fb = max, input 1,
                        // 5, 3 ends as [5].
                        it = ts.First;
                    }
                    else
                    {
                        it = it.Next;
                    }
                }
                // e is appended only after no stored value matches it, so no two stored values
                // match each other, as judged by Fa.
                ts.AddLast(e);
            };

            for (int i = 0; i < list.Count; i++)
            {
                ss(list[i]);
            }

            return ts.ToList();
        }

        /// <summary>四舍五入</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Round(int v, int rv, float f = 0.5f)
        {
            // In C# the remainder keeps the sign of v, so res2 is v truncated toward zero to a
            // multiple of rv; rv must not be 0.
            int res = v % rv;
            int res2 = v - res;
            if (res != 0)
            {
                // Rounds away from zero when the remainder is at least f of a step: with rv = 5,
                // 17 gives 15 (0.4) and 18 gives 20 (0.6).
                if (Math.Abs((float)res / rv) >= f)
                {
                    // Negative values move further down, so -18 gives -20.
                    if (res < 0)
                    {
                        res2 -= rv;
                    }
                    else
                    {
                        res2 += rv;
                    }
                }
            }
            return res2;
        }

        /// <summary>四舍五入</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Round(double v, int rv, float f = 0.5f)
        {
            // The same rule as the int overload, taken on the whole value, so 17.9 gives 20 with
            // rv = 5.
            double res = v % rv;
            return (int)(v - res) + (Math.Abs(res / rv) >= f ? Math.Sign(res) * rv : 0);
        }

        /// <summary>插入排序</summary>
        /// <typeparam name="T">集合类型</typeparam>
        /// <param name="ps">待排序的数据集</param>
        /// <param name="F">比较函数, 为真按顺序交换数据, 反之则反之</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Sort<T>(IList<T> ps, Func<T, T, bool> F)
        {
            // Insertion sort: each key is moved left past every earlier item for which F(earlier,
            // key) is true.
            for (int i = 0; i < ps.Count; i++)
            {
                T key = ps[i];
                int j = i - 1;
                while (j >= 0)
                {
                    // Stops at the first item F does not move, so with F = (a, b) => a > b the
                    // list becomes ascending and equal items keep their order.
                    if (!F(ps[j], key)) break;
                    ps[j + 1] = ps[j];
                    j--;
                }
                // [3, 1, 2] with a > b becomes [1, 3, 2] after key 1 and [1, 2, 3] after key 2.
                ps[j + 1] = key;
            }
        }
        
        /// <summary>
        /// Reads an instance field by exact name, public or not, through reflection; obj must not
        /// be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetValue(object obj, string name)
        {
            Type g_type = obj.GetType();

            // With NonPublic, private fields declared on a base class are not found, only those of
            // the runtime type itself.
            System.Reflection.FieldInfo fi = g_type.GetField(name,
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.GetField |
                System.Reflection.BindingFlags.ExactBinding);

            // A missing field and a field holding null both give null, so callers cannot tell them
            // apart.
            if (fi == null) return null;
            return fi.GetValue(obj);
        }

        /// <summary>
        /// Returns false when no such field exists, true after the value is stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetValue(object obj, string name, object value)
        {
            Type g_type = obj.GetType();
            var fi = g_type.GetField(name,
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.GetField |
                System.Reflection.BindingFlags.ExactBinding);
            if (fi == null) return false;
            // FieldInfo.SetValue throws ArgumentException when value cannot be stored in the
            // field's type.
            fi.SetValue(obj, value);
            return true;
        }

        /// <summary>
        /// Reads a non-indexed instance property by name, public or not; null comes back when it is
        /// not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetProperty(object obj, string name)
        {
            Type g_type = obj.GetType();

            var fi = g_type.GetProperty(name,
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.GetField |
                System.Reflection.BindingFlags.ExactBinding);
            if (fi == null) return null;
            return fi.GetValue(obj, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetProperty(object obj, string name, object value)
        {
            Type g_type = obj.GetType();
            var fi = g_type.GetProperty(name,
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.GetField |
                System.Reflection.BindingFlags.ExactBinding);
            // A missing property is ignored silently, unlike SetValue, which reports it through
            // its result.
            if (fi == null) return;
            fi.SetValue(obj, value, null);
        }
    }

    /// <summary>
    /// Two values of possibly different types with value equality; both must be non-null for Equals
    /// and GetHashCode.
    /// </summary>
    public class Pair<T1, T2>
    {
        private T1 mValue1;
        private T2 mValue2;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Pair(T1 first, T2 second)
        {
            this.mValue1 = first;
            this.mValue2 = second;
        }

        public T1 First { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.mValue1; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.mValue1 = value; } }
        public T2 Second { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.mValue2; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.mValue2 = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            var t = obj as Pair<T1, T2>;
            // Any Pair<T1, T2> instance, subclasses included, is equal when both values are equal
            // by their own Equals.
            return t != null && mValue1.Equals(t.mValue1) && mValue2.Equals(t.mValue2);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // The hash depends on the mutable values, so setting First or Second after using the
            // pair as a dictionary key makes it unfindable.
            return mValue1.GetHashCode() ^ mValue2.GetHashCode();
        }
    }

    /// <summary>
    /// Same as the two-type pair; because the hash is an XOR, (a, b) and (b, a) hash alike though
    /// they are not equal.
    /// </summary>
    public class Pair<T>
    {
        private T mValue1;
        private T mValue2;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Pair(T first, T second)
        {
            this.mValue1 = first;
            this.mValue2 = second;
        }

        public T First { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.mValue1; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.mValue1 = value; } }
        public T Second { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.mValue2; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.mValue2 = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            var t = obj as Pair<T>;
            return t != null && mValue1.Equals(t.mValue1) && mValue2.Equals(t.mValue2);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return mValue1.GetHashCode() ^ mValue2.GetHashCode();
        }
    }

    public partial class SortedList<T> : ICollection<T>, IList<T>
    {
        /// <summary>
        /// Kept ascending by comparer at all times; every method that adds items goes through Add
        /// to keep that order.
        /// </summary>
        readonly List<T> mList;
        readonly IComparer<T> comparer;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SortedList(IComparer<T> comparer)
        {
            this.mList = new List<T>();
            this.comparer = comparer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Insert(int index, T item)
        {
            // Placing an item at a chosen index could break the sort order, so it is refused.
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAt(int index)
        {
            // Removing any single item keeps the remaining order, so removal by index is allowed.
            this.mList.RemoveAt(index);
        }

        public T this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mList[index]; }
            // Overwriting a slot could break the order, so only reading by index is supported.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { throw new NotSupportedException(); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(T item)
        {
            // Fast path: an item not below the last one is appended without searching, so already
            // sorted input costs O(1) per item.
            if (this.mList.Count == 0 || comparer.Compare(item, mList[mList.Count - 1]) >= 0)
            {
                this.mList.Add(item);
                return;
            }

            // List.BinarySearch returns the index of some equal item, or the bitwise complement of
            // the insertion point.
            int index = this.mList.BinarySearch(item, comparer);
            if (index < 0)
            {
                // Not found: adding 2 to [1, 3, 5] gives ~1, so 2 goes in at index 1.
                this.mList.Insert(~index, item);
                return;
            }
            // BinarySearch may land on any of several equal items, so the scan moves past all of
            // them.
            index++;
            // New items go after every equal one, keeping equal items in insertion order: adding 3
            // to [1, 3, 3, 5] inserts at index 3.
            while (index < this.mList.Count && comparer.Compare(item, this.mList[index]) == 0)
            {
                index++;
            }
            this.mList.Insert(index, item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Add2(int start, int count, T item)
        {
            if (count <= 10)
            {
                int end = start + count;
                for (int i = start; i < end; i++)
                {
                    if (comparer.Compare(item, this.mList[i]) >= 0)
                    {
                        this.mList.Insert(i, item);
                        return;
                    }
                }
                this.mList.Insert(end - 1, item);
                return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            this.mList.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(T item)
        {
            // A negative position from IndexOf means the item is absent.
            int index = IndexOf(item);
            return index >= 0;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyTo(T[] array, int arrayIndex)
        {
            this.mList.CopyTo(array, arrayIndex);
        }

        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.mList.Count; } }

        public bool IsReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Remove(T item)
        {
            // Only the one item at the position IndexOf reports is removed, even if equal items
            // follow it.
            int index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            this.mList.RemoveAt(index);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
        {
            return this.mList.GetEnumerator();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.mList.GetEnumerator();
        }
    }

    /// <summary>
    /// Packs a size and a mode in one uint: bits 30 and 31 hold Three, and Size reads the low 28
    /// bits.
    /// </summary>
    public struct ThreeInt
    {
        public enum Three : byte { Equal = 0, Add = 1, Sub = 2, }
        /// <summary>
        /// Created on first use and then reused by every instance.
        /// </summary>
        static System.Text.RegularExpressions.Regex mRegex;
        uint mValue;// 高2位用于状态, 低28位用于尺寸
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThreeInt(uint value)
        {
            this.mValue = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThreeInt(int value, Three state)
        {
            // The sign of value is dropped, so (5, Sub) gives 5 | 2 << 30, which is 0x80000005;
            // int.MinValue makes Math.Abs throw OverflowException.
            this.mValue = (uint)(Math.Abs(value) | ((byte)state << 30));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static System.Text.RegularExpressions.Regex GetRegex()
        {
            // Exactly one of +, - or = followed by digits, matching the whole string; "12" or "
            // +12" do not match and leave the value at 0.
            if (mRegex == null) mRegex = new System.Text.RegularExpressions.Regex(@"^([\+\-\=])(\d+)$");
            return mRegex;
        }
        /// <summary>从指定的字符串初始化ThreeInt</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThreeInt(string value)
        {
            mValue = 0;
            // A null string makes the regex throw ArgumentNullException.
            if (GetRegex().IsMatch(value))
            {
                var matc = GetRegex().Match(value);
                var t = matc.Groups[1].Value;
                uint i = uint.Parse(matc.Groups[2].Value);
                // A zero size keeps the value at 0, so "+0" and "-0" read as "=0".
                if (i > 0)
                {
                    uint sta = 0;// 默认值, 相等
                    if (t == "+") sta = 1;// 相加
                    else if (t == "-") sta = 2;// 相减
                    // Digits are cut to 28 bits before the mode is set; "+12" gives 0x4000000C,
                    // State Add and Size 12.
                    this.mValue = ((i & 0xFFFFFFF) | (sta << 30));
                }
            }
        }

        /// <summary>
        /// The top two bits cast to Three; only 0, 1 and 2 are named.
        /// </summary>
        public Three State { [MethodImpl(MethodImplOptions.NoInlining)] get { return (Three)((byte)(mValue >> 30)); } }

        /// <summary>
        /// Sizes run from 0 to 268435455 (0xFFFFFFF).
        /// </summary>
        public int Size { [MethodImpl(MethodImplOptions.NoInlining)] get { return (int)(mValue & 0xFFFFFFF); } }

        /// <summary>原始数据</summary>
        public uint Value { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.mValue; } }

        /// <summary>按尺寸操作计算尺寸</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Modify(int value)
        {
            // A zero size leaves the input unchanged in any mode; otherwise "+12" turns 100 into
            // 112, "-5" into 95 and "=7" into 7.
            if (Size == 0) return value;
            if (State == Three.Add)
            {
                return value + Size;//当前尺寸为原始尺寸加上个数
            }
            else if (State == Three.Sub)
            {
                return value - Size;// 当前尺寸为原始尺寸减去个数
            }
            return Size;// 相等的情况直接返回
        }

        /// <summary>数据类型为ThreeInt时, 自动转换为int类型获取尺寸信息</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator int(ThreeInt i)
        {
            // Gives the bare size and drops the mode, so "+5" converts to 5; use Modify to apply
            // the mode.
            return i.Size;
        }

        /// <summary>转换字符串为ThreeInt类型</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator ThreeInt(string txt)
        {
            // Lets text such as "-8" be assigned straight to a ThreeInt, parsed by the string
            // constructor.
            return new ThreeInt(txt);
        }

        /// <summary>输出字符串</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Gives back text the string constructor reads to the same size and mode when the size
            // is nonzero; a zero size prints "=0" whatever the mode.
            if (Size == 0) return "=0";
            if (State == Three.Add) return "+" + Size;
            else if (State == Three.Sub) return "-" + Size;
            return "=" + Size;
        }

        /// <summary>重载==</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(ThreeInt v1, ThreeInt v2)
        {
            // Compares raw bits, so ThreeInt(0, Three.Add) differs from ThreeInt("=0") even though
            // both print "=0".
            return v1.mValue == v2.mValue;
        }
        /// <summary>重载!=</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(ThreeInt v1, ThreeInt v2)
        {
            return !(v1.mValue == v2.mValue);
        }

        /// <summary>重载Equals</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (obj is int)
            {
                // An int is compared against the size alone, ignoring the mode, so "+5" equals 5
                // here while == with a ThreeInt also checks the mode.
                return (int)obj == this.Size;
            }
            if (obj is ThreeInt)
            {
                return (ThreeInt)obj == this;
            }
            return false;
        }

        /// <summary>返回哈希码</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Hashes the raw bits, matching the == operator.
            return mValue.GetHashCode();
        }
    }
}
