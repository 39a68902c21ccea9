/*
 * Defines the raft bar line entity and merges selected bar lines into grouped bar sets. Each
 * FaBanLine carries a bar spec and optional end types that are written and read in a fixed order.
 * __Create sorts the selected lines into lists by bar spec, normalising each line's direction
 * first. Create then orders each list by angle and position, marks staggered neighbours through
 * Union, and packs consecutive lines into FaBanLineSet groups. Those groups build the final
 * output.
 */
using BaseLib;
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BaseUnit
{
    public class FaBanLine : DbLine
    {
        public JB_ZJ JB;
        public SteelEnd LEnd;
        public SteelEnd REnd;
        internal Vector2d Vector;
        internal int Angle;

        public FaBanLine()
        {

        }
        public FaBanLine(Point2d sp, Point2d ep, string ley, JB_ZJ zj, SteelEnd Le, SteelEnd Re) : base(sp.To3d(), ep.To3d())
        {
            Color = Color.Red;
            Layer = ley;
            JB = zj;
            LEnd = Le;
            REnd = Re;
        }
        internal static JointType Joint = default(JointType);
        internal static string JointText = "";
        internal static int YuanCai = 9000;
        /// <summary>
        /// When true, __Create removes the selected source lines once they have been collected.
        /// </summary>
        internal static bool DelWang = true;
        internal static object StartWg = null;
        internal static object EndWg = null;
        public override void WriteFiele(SnowFile f)
        {
            // ReadFiele must consume exactly this sequence: the base data, the spec, and then a
            // presence flag followed by the end data for LEnd and REnd in turn.
            base.WriteFiele(f);
            JB.Write(f);
            if (LEnd == null)
            {
                f.WriteBool(false);
            }
            else
            {
                f.WriteBool(true);
                LEnd.WriteFiele(f);
            }
            if (REnd == null)
            {
                f.WriteBool(false);
            }
            else
            {
                f.WriteBool(true);
                REnd.WriteFiele(f);
            }
        }

        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            JB = f.ReadObject<JB_ZJ>();
            bool isLe = f.ReadBool();
            if (isLe == true)
            {
                LEnd = SteelEnd.InFiele(f);
            }
            isLe = f.ReadBool();
            if (isLe == true)
            {
                REnd = SteelEnd.InFiele(f);
            }
        }

        internal int Length
        {
            get
            {
                var sp = StartPoint(); 
                // Planar distance, truncated toward zero to an int.
                return (int)(sp.To2d() - EndPoint().To2d()).Length();
            }
        }

        internal void Swep()
        {
            var sp = StartPoint();
            var ep = EndPoint();
            StartPoint(ep);
            EndPoint(sp);
            var w = LEnd;
            LEnd = REnd;
            REnd = w;
            // Reverses the cached direction so it stays consistent with the swapped endpoints and
            // ends.
            Vector = Vector.R();
        }

        internal FaBanLine CopySwep()
        {
            var ep = EndPoint();
            // Builds a reversed copy in which the start and end offsets trade places to follow the
            // new direction, while Angle and spacing carry over.
            return new FaBanLine(ep.To2d(), StartPoint().To2d(), Layer, JB, REnd, LEnd)
            {
                Vector = Vector.R(),
                Angle = Angle,
                m_SC = m_EC,
                m_EC = m_SC,
                m_JJ = m_JJ
            };
        }

        internal void Initial()
        {
            Vector = (EndPoint().To2d() - StartPoint().To2d()).Normal();
            // Lines whose direction Reading reports as -1 are flipped, so parallel lines drawn in
            // opposite directions end up with the same Vector and Angle.
            if (Snow.Geometry.Reading(Vector) == -1) Swep();
            Angle = (int)(Math.Round(Vector.Angle() * 180 / Math.PI));
            // Rounding can give 360 for a direction just below full circle, so it is folded to 0
            // to keep angles in 0–359.
            if (Angle == 360) Angle = 0;
        }
        internal static int Comparer(FaBanLine a, FaBanLine b)
        {
            if (a.Angle != b.Angle) return a.Angle.CompareTo(b.Angle);
            // For the same angle, b's endpoints are projected onto a's direction, and [ds, de] is
            // where b's start–end span overlaps a's own length.
            double a1 = a.Vector * (b.StartPoint() - a.StartPoint()).To2d();
            double a2 = a.Vector * (b.EndPoint() - a.StartPoint()).To2d();
            double a3 = a.Vector * (a.EndPoint() - a.StartPoint()).To2d();
            var ds = Math.Max(0, a1);
            var de = Math.Min(a2, a3);
            if(de<=ds)
            {
                var z = a.Vector * (b.StartPoint() - a.StartPoint()).To2d();
                // Non-overlapping lines are ordered by how far along a's direction b starts, and
                // overlapping ones by their sideways offset; in both cases a comes first when b
                // lies on the positive side.
                return -z.CompareTo(0);
            }else
            {
                var z = a.Vector.Rotate90() * (b.StartPoint() - a.StartPoint()).To2d();
                return -z.CompareTo(0);
            }
        }
        internal int m_SC;
        internal int m_EC;
        internal int m_JJ;
        internal bool m_Union;
        void Union(FaBanLine j)
        {
            // Only lines that match in angle, spec and both end types can be staggered with each
            // other.
            if (j.Angle != Angle || j.JB != JB || !SteelEnd.Identical(j.LEnd,LEnd)||!SteelEnd.Identical(j.REnd,REnd)) return;
            var sp = StartPoint();
            var ep = EndPoint(); 
            var a1 = Vector * (j.StartPoint() - sp).To2d();
            var a2 = Vector * (j.EndPoint() - sp).To2d();
            var a3 = Vector * (ep - sp).To2d();
            var ds = Math.Max(0, a1);
            var de = Math.Min(a2, a3);
            
            if(de <= ds)
            {
                return;
            }
            var pd = Vector.Rotate90() * (j.StartPoint() - sp).To2d();
            // Lines less than 10 apart sideways are not treated as a staggered pair.
            if (pd < 10) return;
            // For example, with this line running from (0,0) to (1000,0) and j from (100,200) to
            // (900,200), a1=100, a2=900 and a3=1000, so the start offset is 100, the end offset is
            // 100, and the spacing is the sideways component (magnitude 200).
            j.m_SC = (int)Math.Round(a1);
            j.m_EC = (int)Math.Round(a3 - a2);
            j.m_JJ = (int)Math.Round(pd);
            j.m_Union = true;
        }
        class FaBanLineList:List<FaBanLine>
        {
            JB_ZJ JB;
            internal bool AddLine(FaBanLine f)
            {
                // The first line fixes the list's spec, and later lines are accepted only when
                // their spec compares equal to it.
                if(Count == 0 || JB == f.JB)
                {
                    JB = f.JB;
                    Add(f);
                    return true;
                }
                return false;
            }
        }
        public static void Create(Editor t, List<FaBanLine> ls)
        {
            ls.Sort((a, b) => Comparer(a, b));
            //错筋处理
            for (int i = 0; i < ls.Count - 1; i++)
            {
                // Union runs only on neighbours in sort order, so it depends on the sort placing
                // matching lines next to each other.
                ls[i].Union(ls[i+1]);
            }
            //分组
            List<FaBanLineSet> ss = new List<FaBanLineSet>();
            for (int k = 0; k < ls.Count; k++)
            {
                FaBanLineSet s = new FaBanLineSet();
                s.Add( ls[k]);
                for (int i = k + 1; i < ls.Count; i++)
                {
                    // Greedy grouping: consecutive lines are added until the set rejects one, and
                    // k moves to the last line accepted so the outer loop resumes after it.
                    if (!s.Add(ls[i])) break;
                    k = i;
                }
                // For a two-line set with Feat 2, the second line is removed and k steps back, so
                // the outer loop's k++ makes that line the start of the next group.
                if(s.Count == 2 && s.Feat == 2)
                {
                    s.RemoveAt(1);
                    s.Feat = 0;
                    k--;
                }
                ss.Add(s);
            }
            for (int i = 0; i < ss.Count; i++)
            {
                ss[i].Create(t);
            }
        }  
        public static void __Create(Editor t)
        {
            var e_line = t.SelectEntityS("选择钢筋网", f => f is FaBanLine);
            if (e_line.Status != PromptStatus.OK) return;
            List<FaBanLineList> Lists = new List<FaBanLineList>();
            Action<FaBanLine> AddLine = f =>
            { 
                f.Initial();
                bool isNew = true;
                for (int i = 0; i < Lists.Count; i++)
                {
                    // Each line goes into the first list whose spec accepts it, and a new list is
                    // opened when none does.
                    if(Lists[i].AddLine(f))
                    {
                        isNew = false;break;
                    }
                }
                if(isNew)
                {
                    var fl = new FaBanLineList();
                    fl.AddLine(f);
                    Lists.Add(fl);
                }
            };
            t.StartRecord();
            List<Entity> es = new List<Entity>();
            foreach (var item in e_line.Value)
            {
                AddLine((FaBanLine)item);
                if (DelWang) es.Add(item);
            }
            if (DelWang) t.Remove(es);
            foreach (var item in Lists)
            {
                Create(t, item);
            }
            t.EndRecord();
        }
    }
}
