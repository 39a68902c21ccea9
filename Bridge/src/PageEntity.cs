/*
 * Wraps drawing entities as segments and supplies the geometric tests that OcrPage uses to group
 * table lines. Each PageEntity reduces its entity's projection points to segments sorted longest
 * first, and every test measures relative to Lines[0]: offsets along its direction Vn and across
 * it along Vr, taken from its midpoint. BaoHan claims a line for a group and records its
 * perpendicular extent. FindOther derives a new, entity-less parallel segment from another line,
 * and the IsUsed and JuLi values these methods set are read back by OcrPage.
 */
using Snow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Grand;

namespace Bridge
{
    class PageEntity
    {
        /// <summary>
        /// Set when a line is claimed by a group and cleared when grouping trims it away again.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool pIsUsed = false;
        /// <summary>
        /// 是否用来做过表格
        /// </summary>
        public bool IsUsed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return pIsUsed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { pIsUsed = value; }
        }
        /// <summary>
        /// Null for segments built from two points by FindOther, and Bound handles that case.
        /// </summary>
        public OneLevelModel Entity = null;
        public List<OcrLine> Lines = null;

        /// <summary>
        /// Builds a segment with no drawing entity. Only its single line and its bound are
        /// meaningful.
        /// </summary>
        public PageEntity(SpacePoint sp, SpacePoint ep)
        {
            Entity = null;
            Lines = new List<OcrLine> { new OcrLine(sp, ep) };
        }
        public PageEntity(Entity ent)
        {
            Entity = new OneLevelModel(ent);
            SetLine(false);
        }

        /// <summary>
        /// Does nothing once Lines is set unless MustSet is true. Callers rely on at least two
        /// projection points, since Lines[0] is read everywhere.
        /// </summary>
        internal void SetLine(bool MustSet = false)
        {
            if (Lines != null && !MustSet) return;
            Lines = new List<OcrLine>();
            // The bound restarts from Bound2d.Infinity and is grown by every projection point.
            Entity.Bound = Bound2d.Infinity;
            for (int i = 1; i < Entity.ProjectionList.Count; i++)
            {
                SpacePoint sp = Entity.ProjectionList[i - 1];
                SpacePoint ep = Entity.ProjectionList[i];
                if (i == 1) Entity.Bound.Add(sp.To2d());
                Entity.Bound.Add(ep.To2d());
                Lines.Add(new OcrLine(sp, ep));
            }

            // Sorting longest first makes Lines[0] the longest segment, which all tests use.
            if (Lines.Count > 1) Lines.Sort((a, b) => b.Len.CompareTo(a.Len));
        }

        /// <summary>
        /// 判断另外一个直线是否被此直线包含
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool BaoHan(PageEntity entity)
        {
            double minJL = double.MaxValue;
            double maxJL = double.MinValue;
            SpacePoint MP = Lines[0].MP;
            Vector2d Vn = Lines[0].Vn;
            Vector2d Vr = Lines[0].Vr;
            entity.Entity.ProjectionList.ForEach(F =>
            {
                double juLi = ((F - MP) * Vn);
                minJL = Math.Min(minJL, juLi);
                maxJL = Math.Max(maxJL, juLi);
            });
            double len = Lines[0].Len;
            // An extent of 5 is allowed past each end. For a length of 100 the accepted range is
            // -55 to 55.
            double halfLen = len * 0.5 + 5;
            bool checkRange = true;
            // A line that barely spans the base direction is accepted outright if it lies within
            // 10 of an end or inside the range.
            if (Math.Abs(maxJL - minJL) < 5)
            {
                if (Math.Abs(halfLen - Math.Abs(maxJL)) <= 10 || (-halfLen <= minJL && halfLen >= maxJL))
                {
                    checkRange = false;
                }
            }
            if (checkRange)
            {
                double startJL = Math.Max(-halfLen, minJL);
                double endJL = Math.Min(halfLen, maxJL);
                if (endJL <= startJL) return false;

                //判断投影范围，是否相并，且是否与长度差距太大(有一半没有相并)
                if ((minJL <= -halfLen || maxJL >= halfLen) && (minJL > -halfLen + 10 || maxJL < halfLen - 10))
                {
                    double minMaxL = Math.Abs(maxJL - minJL);
                    double juL = Math.Abs(startJL - endJL);
                    if (juL < minMaxL * 0.4) return false;
                }
            }

            minJL = double.MaxValue;
            maxJL = double.MinValue;
            entity.Entity.ProjectionList.ForEach(F =>
            {
                double juLi = ((F - MP) * Vr);
                minJL = Math.Min(minJL, juLi);
                maxJL = Math.Max(maxJL, juLi);
            });
            // A line whose nearer side is more than 20 lengths away across the base is rejected.
            if (Math.Min(Math.Abs(maxJL), Math.Abs(minJL)) > len * 20) return false;
            // Acceptance has side effects: it claims the line and stores its perpendicular
            // offsets.
            entity.IsUsed = true;
            entity.JuLi = new double[] { minJL, maxJL };
            return true;
        }

        /// <summary>
        /// 查找另外可能是表格的同样直线
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PageEntity FindOther(PageEntity entity)
        {
            double minJL = double.MaxValue;
            double maxJL = double.MinValue;
            double VrJL = double.MaxValue;

            SpacePoint MP = Lines[0].MP;
            Vector2d Vn = Lines[0].Vn;
            Vector2d Vr = Lines[0].Vr;

            entity.Entity.ProjectionList.ForEach(F =>
            {
                Vector2d vtp = F - MP;
                double juLi = vtp * Vn;
                minJL = Math.Min(minJL, juLi);
                maxJL = Math.Max(maxJL, juLi);
                juLi = vtp * Vr;
                VrJL = Math.Min(juLi, VrJL);
            });
            double jl = Math.Abs(minJL - maxJL);

            // Only lines spanning 0.85 to 1.25 base lengths along the base direction qualify. A
            // base of 40 accepts 34 to 50.
            if (jl > Lines[0].Len * 1.25) return null;
            if (jl < Lines[0].Len * 0.85) return null;

            // The new segment lies parallel to the base at the line's smallest perpendicular
            // offset and covers its extent along Vn.
            SpacePoint sp = MP + Vr * VrJL + Vn * minJL;
            SpacePoint ep = MP + Vr * VrJL + Vn * maxJL;
            PageEntity pg = new PageEntity(sp, ep);
            // The fields are start and end along Vn, then the perpendicular offset, which
            // findOtherBaseEntity reads back.
            pg.JuLi = new double[] { minJL, maxJL, VrJL };
            return pg;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double[] pJuLi;
        /// <summary>
        /// Its layout depends on the writer. BaoHan stores the perpendicular min and max,
        /// findFuJinEntity stores zeros for a base, and FindOther stores three values.
        /// </summary>
        public double[] JuLi
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return pJuLi; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { pJuLi = value; }
        }

        public Bound2d Bound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Entity == null) return new Bound2d(Lines[0].SP.To2d(), Lines[0].EP.To2d());
                return Entity.Bound;
            }
        }

        /// <summary>
        /// The perpendicular of the longest segment, which OcrPage passes as the default text
        /// direction.
        /// </summary>
        public Vector2d vAngle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Lines[0].Vr;
            }
        }
    }

    class OcrLine
    {
        public SpacePoint SP, EP;
        /// <summary>
        /// 中点
        /// </summary>
        public SpacePoint MP;
        public double Len;
        public Vector2d Vn, Vr;
        public OcrLine(SpacePoint sp, SpacePoint ep)
        {
            SP = sp;
            EP = ep;
            var v = ep - sp;
            Len = v.Length();
            // Vn is the axis for offsets along the segment. Vr, from Rotate90, is the axis for
            // offsets across it.
            Vn = v.Normal();
            Vr = Vn.Rotate90();
            MP = sp.Mid(ep);
        }

        /// <summary>
        /// Builds a new magenta AcLine2D from the endpoints on every read, and nothing is cached.
        /// </summary>
        public Entity Entity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                AcLine2D line = new AcLine2D(SP.To2d(), EP.To2d());
                line.Color = System.Drawing.Color.Magenta;
                return line;
            }
        }

    }
}
