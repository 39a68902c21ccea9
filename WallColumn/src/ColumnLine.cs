/*
 * Serves as the base type for column outlines such as ColumnArc: its virtual members return null,
 * false or do nothing until a subclass overrides them. CoinZbar finds a Z_Bar near a given point
 * in the owning Document.
 */
using System.Collections.Generic;
using System.Linq;

using Bamboo;
using Cherry;

namespace WallColumn
{
    public class ColumnLine : Entity
    {
        public virtual ColumnLine Mirro(Line2D L) { return null; }
        public virtual void InsertArc() { }
        public virtual void AddZ_Bar(string s) { }
        public virtual double[] GetX() { return null; }
        public  virtual double[] GetY() { return null; }
        public virtual Entity Entity4() { return null; }

        /// <summary>
        /// Returns the first Z_Bar whose Point &amp; pt value is below 570. Returns null when the
        /// entity has no Document or no bar qualifies.
        /// </summary>
        public Z_Bar CoinZbar(Point2D pt)
        {
            if (Document == null) return null;

            List<Z_Bar> Zs = Document.OfType<Z_Bar>();
            return Zs.FirstOrDefault(a => (a.Point & pt) < 570);
        }
        public virtual bool RLine(Line2D L)
        {
            return false;
        }
    }
}
