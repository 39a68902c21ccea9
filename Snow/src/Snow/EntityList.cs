/*
 * Array-backed list of entities in which count marks how many leading slots of items are in use.
 * Add and Insert grow the array through EnsureCapacity, which sets Capacity so the used slots are
 * copied into a larger array. Removal shifts later entries down and clears the freed slot.
 * Indexing, insertion and removal check indices against count, not against the array length.
 */
using System;
using System.Collections.Generic;

namespace Snow
{
    /// <summary>
    /// IEntitySet的简易实现
    /// </summary>
    public class EntityList : IEntitySet
    {
        private Entity[] items;
        
        private int count;

        public EntityList()
            : base()
        {
            items = new Entity[0];
        }
        public EntityList(int capacity)
            : base()
        {
            // A negative capacity throws; zero gives an empty array that grows on the first Add.
            if (capacity < 0)
            {
                throw new Exception("");
            }
            items = new Entity[capacity];
        }

        public Entity this[int index]
        {
            get
            {
                // Only the upper bound is checked against count; a negative index reaches the
                // array access, which throws IndexOutOfRangeException.
                if (index >= count)
                {
                    throw new ArgumentOutOfRangeException("index", "索引超界");
                }
                return (items)[index];
            }
            set
            {
                if (index >= count)
                {
                    throw new ArgumentOutOfRangeException("index", "索引超界");
                }
                (items)[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return count;
            }
        }

        public void Add(Entity e)
        {
            // Add rejects null, though Insert and the indexer setter accept it.
            if (e == null)
            {
                throw new ArgumentException("不能为null");
            }
            if (count == items.Length)
            {
                EnsureCapacity(count + 1);
            }
            Entity[] array = items;
            int i = count;
            count = i + 1;
            array[i] = e;
        }

        public bool Contains(Entity e)
        {
            int i;
            // Null is found by a plain scan of the used slots; other entities are compared with
            // the default equality comparer, which uses Entity's Equals.
            if (e == null)
            {
                for (i = 0; i < count; i++)
                {
                    if (items[i] == null)
                    {
                        return true;
                    }
                }
                return false;
            }
            EqualityComparer<Entity> equalityComparer = EqualityComparer<Entity>.Default;
            for (i = 0; i < count; i++)
            {
                if (equalityComparer.Equals(items[i], e))
                {
                    return true;
                }
            }
            return false;
        }
        public void Clear()
        {
            if (count > 0)
            {
                // Clears the used slots so the array no longer references removed entities; the
                // capacity is kept.
                Array.Clear(items, 0, count);
                count = 0;
            }
        }

        public int IndexOf(Entity e)
        {
            // Searches only the used range and returns -1 when the entity is absent, which Remove
            // treats as nothing to do.
            return Array.IndexOf(items, e, 0, count);
        }

        public void Insert(int index, Entity e)
        {
            // index may equal count, which appends.
            if (index > count)
            {
                throw new ArgumentOutOfRangeException("index", "索引超界");
            }
            if (count == items.Length)
            {
                EnsureCapacity(count + 1);
            }
            if (index < count)
            {
                // Shifts the entries from index onward up by one before writing; e.g. with count 3
                // and index 1, items 1 and 2 move to slots 2 and 3.
                Array.Copy(items, index, items, index + 1, count - index);
            }
            items[index] = e;
            count++;
        }

        public void Remove(Entity e)
        {
            int num = IndexOf(e);
            if (num >= 0)
            {
                RemoveAt(num);
            }
        }

        public void RemoveAt(int index)
        {
            if (index >= count)
            {
                throw new ArgumentOutOfRangeException("index", "索引超界");
            }
            // count is reduced first, so count - index is the number of entries after the removed
            // one to shift left; the old last slot is then set to null.
            count--;
            if (index < count)
            {
                Array.Copy(items, index + 1, items, index, count - index);
            }
            items[count] = null;
        }

        public int Capacity
        {
            get
            {
                return items.Length;
            }
            set
            {
                if (value != items.Length)
                {
                    // Capacity can never drop below count; 0 with an empty list gives an empty
                    // array.
                    if (value < count)
                    {
                        throw new Exception("容量过小");
                    }
                    if (value > 0)
                    {
                        Entity[] newItems = new Entity[value];
                        if (count > 0)
                        {
                            Array.Copy(items, 0, newItems, 0, count);
                        }
                        items = newItems;
                        return;
                    }
                    items = new Entity[0];
                }
            }
        }
        private void EnsureCapacity(int a)
        {
            if (items.Length < a)
            {
                // Empty arrays start at 4 and others double, but never below the requested size;
                // e.g. 4 full slots plus one more Add gives 8.
                int num = ((items.Length == 0) ? 4 : (items.Length * 2));
                if (num < a)
                {
                    num = a;
                }
                Capacity = num;
            }
        }
        
    }
}
