/*
 * Keeps figures in insertion order behind the FigureCollection interface; duplicates are allowed
 * and Remove drops only the first match.
 */
using System;
using System.Collections.Generic;
using Grand;

namespace Forming
{
    public class FigureSet : FigureCollection
    {
        List<Figure> Entitys = new List<Figure>();
        public void Add(Figure e)
        {
            Entitys.Add(e);
        }
        public void AddRange(IList<Figure> es)
        {
            Entitys.AddRange(es);
        }
        public void Remove(Figure e)
        {
            Entitys.Remove(e);
        }
        public void Clear()
        {
            Entitys.Clear();
        }
        /// <summary>
        /// Visits figures in order and stops at the first for which f returns true.
        /// </summary>
        public void ForEach(Func<Figure, bool> f)
        {
            foreach (var v in Entitys)
            {
                if (f(v))
                {
                    break;
                }
            }
        }
        public int Count { get { return Entitys.Count; } }
        public Figure this[int i] { get { return Entitys[i]; } }
    }
}
