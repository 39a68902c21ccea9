using System.Collections.Generic;
using System.Threading;
using Grand;

namespace Forming
{
    /// <summary>
    /// Result of Editor.GetPoint.
    /// </summary>
    public class PointResult : Result
    {
        internal Pointf my_Point;
        internal PointResult(AutoResetEvent e) : base(e) { }
        public Pointf Value { get { return my_Point; } }
    }

    /// <summary>
    /// Result of Editor.SelectEntity: the figure picked and the point it was picked at.
    /// </summary>
    public class EntityResult : Result
    {
        internal Figure my_Entity;
        internal Pointf my_Point;
        internal EntityResult(AutoResetEvent e) : base(e) { }
        public Figure Value { get { return my_Entity; } }
        public Pointf Point { get { return my_Point; } }
    }

    /// <summary>
    /// Result of Editor.SelectEntitys: the figures gathered and the area the picks covered.
    /// </summary>
    public class EntitysResult : Result
    {
        internal List<Figure> my_Entity = new List<Figure>();
        internal Boundf my_Bound = Boundf.Infinity();
        internal EntitysResult(AutoResetEvent e) : base(e) { }
        /// <summary>
        /// Figures already gathered are skipped; new ones are marked selected so they show
        /// highlighted until the prompt ends.
        /// </summary>
        internal void AddRange(IList<Figure> es)
        {
            foreach (var f in es)
            {
                if (my_Entity.Contains(f)) continue;
                my_Entity.Add(f);
                f.m_mode |= FigureMode.Selected;
                f.InitiationSelectStateChange();
            }
        }
        public Figure[] Value { get { return my_Entity.ToArray(); } }
        public Boundf Bound { get { return my_Bound; } }
    }
}
