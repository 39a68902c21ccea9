/*
 * Gathers parallel FaBanLine objects into one set and emits them as a single SteelLine entity that
 * covers the whole run of bars. Add admits a line only if it matches the set's mode and the
 * previous line's offsets. Create then draws either a uniform set (Create_1) or a staggered set
 * with differing lengths (Create_2). Either one can hand off to Create_3, which splits the lines
 * into two alternating half-sets and creates each with splitting turned off, so a set divides at
 * most once. The static FaBanLine.StartWg, EndWg, Joint, JointText and YuanCai settings are shared
 * by every set.
 */
using BaseLib;
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseUnit
{
    public class FaBanLineSet
    {
        /// <summary>
        /// Kept in insertion order. Fist and Last index this list directly, so they throw on an
        /// empty set; Create returns early when Count is 0.
        /// </summary>
        List<FaBanLine> mFbs = new List<FaBanLine>();
        internal int Count
        {
            get
            {
                return mFbs.Count;
            }
        }
        internal FaBanLine Fist
        {
            get
            {
                return mFbs[0];
            }
        }
        internal FaBanLine Last
        {
            get
            {
                return mFbs[mFbs.Count - 1];
            }
        }
        /// <summary>
        /// Stays 0 while the set has one line, and Create treats a single line as uniform whatever
        /// this value is.
        /// </summary>
        internal int Feat;
        internal bool Add(FaBanLine f)
        {
            if (Count == 0)
            {
                mFbs.Add(f);
                return true;
            }
            else
            {
                if (f.m_Union == false) return false;//不在一条直线上或不相交
                if (Feat == 0)
                {
                    // The second line fixes the mode: 1 when the lengths are equal, 2 when they
                    // are staggered with unequal lengths. Later lines must match the previous
                    // offsets and either the length or the spacing.
                    Feat = Last.Length == f.Length ? 1 : 2;
                    mFbs.Add(f);
                    return true;
                }
                else if (Last.m_SC == f.m_SC && Last.m_EC == f.m_EC) //错筋距离必须相等
                {
                    if (Feat == 2)
                    {
                        if (Last.m_JJ == f.m_JJ)//距离必须相等
                        {
                            mFbs.Add(f);
                            return true;
                        }
                    }
                    else
                    {
                        if (Last.Length == f.Length)//长度必须想等
                        {
                            mFbs.Add(f);
                            return true;
                        }
                    }
                }
            }
            // A rejected line leaves the set and Feat unchanged.
            return false;
        }
        internal void RemoveAt(int i)
        {
            mFbs.RemoveAt(i);
        }
        /// <summary>
        /// With several lines the bar runs through the midpoints of the first and last lines.
        /// </summary>
        Point2d SPoint
        {
            get
            {
                if (Count == 1) return Fist.StartPoint().To2d();
                else
                return new SegmentLine2d(Fist.StartPoint().To2d(), Last.StartPoint().To2d()).MidPoint;
            }
        }
        Point2d EPoint
        {
            get
            {
                if (Count == 1) return Fist.EndPoint().To2d();
                else
                    return new SegmentLine2d(Fist.EndPoint().To2d(), Last.EndPoint().To2d()).MidPoint;
            }
           
        }
        /// <summary>
        /// When set, holds the start point and then the end point of the bar and replaces SPoint
        /// and EPoint. Only Create_3 assigns it, on the half-sets it builds.
        /// </summary>
        internal Grand.Point2d[] mPots;
        internal void Create(Editor t)
        {
            // Passing true allows this set to split once. Create_3 creates its halves with false,
            // so they never split again.
            Create(t, true); 
        }
        void Create(Editor t,bool fen)
        {
            if (Count == 0) return;
            if (Feat == 1 || Count == 1) { Create_1(t, fen); return; }
            if (Feat == 2)
            {
                // For example, lengths of 1200 and 1230 give 30, so the set is drawn as uniform.
                int j = Math.Abs(Fist.Length - Last.Length);
                // Length difference under 50 is drawn as a uniform bar set.
                if (j < 50) { Create_1(t, fen); return; }
                Create_2(t, fen);
            }
        }
        SteelLine AddE(int sl, Point2d sp, Point2d ep)
        {
            // The bar count is the number of lines, and size and spacing come from the first line.
            SteelLine sl_ = new SteelLine(new SL_2JB_2ZJ(sl, Fist.JB.JB, Fist.JB.ZJ, 0, 0), sp, ep, 0.5);
            // A string in StartWg or EndWg means no override, so the first line's own ends are
            // used; any other value is cast to SteelEnd and applied to the whole set.
            sl_.LEnd = FaBanLine.StartWg is string ? Fist.LEnd : (SteelEnd)FaBanLine.StartWg;
            sl_.REnd = FaBanLine.EndWg is string ? Fist.REnd : (SteelEnd)FaBanLine.EndWg;
            sl_.BZstring = "";
            sl_.NumString = Fist.Layer;
            sl_.Layer = "筏板" + Fist.Layer;
            sl_.YuanCai = FaBanLine.YuanCai;
            return sl_;
        }
        void Create_1(Snow.Editor t,bool fen)
        {
            var sl = AddE(Count, mPots == null ? SPoint : mPots[0], mPots == null ? EPoint : mPots[1]);
            if (FaBanLine.Joint != JointType.NONE)
            {
                sl.JeTouJiShuan(FaBanLine.Joint, FaBanLine.JointText);
            }
            // Splits into two alternating sets only when the bar has joints, several lines and
            // different ends, and only at the first level (fen).
            if(sl.JeTouCount == 0 || Count == 1 || SteelEnd.Identical(sl.LEnd,sl.REnd)||!fen)
            {
                t.AddEntity(sl, false);
                return;
            }
            Create_3(t,false);
        }
        void Create_2(Editor t,bool fen)
        {
            var sl = AddE(Count, mPots == null ? SPoint : mPots[0], mPots == null ? EPoint : mPots[1]);
            // The first and last lengths are stored so a staggered bar keeps both extreme lengths.
            sl.CustomLen_1 = (uint)Fist.Length;
            sl.CustomLen_2 = (uint)Last.Length;
            if (FaBanLine.Joint != JointType.NONE)
            {
                sl.JeTouJiShuan(FaBanLine.Joint, FaBanLine.JointText);
            }
            if (sl.JeTouCount == 0 || SteelEnd.Identical(sl.LEnd, sl.REnd) || !fen)
            {
                t.AddEntity(sl, false);
                return;
            }
            Create_3(t,true);
        }
        void Create_3(Editor t,bool isS)
        {
            bool isS1 = true;
            // The total width is taken before the spacing is doubled below.
            var z = (Count - 1) * Last.m_JJ;
            var set1 = new FaBanLineSet();
            var set2 = new FaBanLineSet();
            for (int i = 0; i < Count; i++)
            {
                // Taking every other line doubles the spacing within each half-set.
                mFbs[i].m_JJ *= 2;
                if(isS1)
                {
                    set1.mFbs.Add(mFbs[i]);
                }
                else
                {
                    // The spacing is doubled before the copy is made. The loop at the end halves
                    // the spacing again only for the lines held in this set.
                    set2.mFbs.Add(mFbs[i].CopySwep());
                }
                isS1 = !isS1; 
            }
            // Offset of each half-set line from the centre is a sixth of the total width, capped
            // at 300. For 5 lines at a spacing of 400, 4*400/6 gives 266.
            var j = z / 3/2 ;
            var v = Fist.Vector.Rotate90()*Math.Min(j,300);
            Point2d sp = SPoint, ep = EPoint;
            if(isS)
            { 
                if(Count == 3)
                {
                    if (mFbs[0].Length > mFbs[2].Length)
                    {
                        set1.mPots = new Point2d[] { mFbs[0].StartPoint().To2d(), mFbs[0].EndPoint().To2d() };
                    }
                    else
                    {
                        set1.mPots = new Point2d[] { mFbs[2].StartPoint().To2d(), mFbs[2].EndPoint().To2d() };
                    }
                }
                else
                {
                    // L1 and L2 join the first and last lines at their starts and at their ends.
                    // Cutting them with the bar-direction lines shifted by -v and +v gives each
                    // half-set bar ends that lie on the staggered outline. set2's points are
                    // listed end first, matching its reversed hooks.
                    var L1 = new Line2d(mFbs[0].StartPoint().To2d(), mFbs[Count - 1].StartPoint().To2d());
                    var L2 = new Line2d(mFbs[0].EndPoint().To2d(), mFbs[Count - 1].EndPoint().To2d());
                    var L3 = new Line2d(Fist.Vector, sp - v);
                    var L4 = new Line2d(Fist.Vector, sp + v);
                    set1.mPots = new Point2d[] { L1.IntersectPoint(L3), L2.IntersectPoint(L3) };
                    set2.mPots = new Point2d[] { L2.IntersectPoint(L4), L1.IntersectPoint(L4) };
                }
            }
            else
            {
                // With equal lengths the halves are the centre bar moved by -v and +v, and set2
                // again runs in reverse.
                set1.mPots = new Point2d[] { sp - v, ep - v };
                set2.mPots = new Point2d[] { ep + v, sp + v };
            }
            // The halves keep this set's mode, so a staggered parent yields staggered halves.
            set1.Feat = set2.Feat = Feat;
            set1.Create(t, false);
            // The second set is reversed, so the start and end hook overrides are swapped for it
            // and then restored.
            Grand.Overt.Swap(ref FaBanLine.StartWg, ref FaBanLine.EndWg);
            set2.Create(t, false);
            Grand.Overt.Swap(ref FaBanLine.StartWg, ref FaBanLine.EndWg);
            // Restores the spacing doubled above so the lines in this set end with their original
            // m_JJ.
            for (int i = 0; i < Count; i++)
            {
                mFbs[i].m_JJ /= 2;
            }


        }
    }
}
