/*
 * PuddleSolid holds a pit as a 3D solid, together with the rebar settings edited in the property
 * grid, and lays out the pit's reinforcement from that solid. BuZhiJin shifts the solid by its
 * bound's core point and splits a copy into SolidPlanes whose outlines it moves by the cover. It
 * then lays bars per plane, extends each bar segment through every plane's GetFang and collects
 * the results into PuddleLineGroups. A second translation is applied before it returns the steel
 * lines. Merge and Qiege change the solid by union and difference, and the groups are saved with
 * the solid and follow its transforms.
 */
using System.Collections.Generic;
using System.Linq;
using BaseLib;
using Grand;
using Snow;
using Text = Grand.Text;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

namespace BaseUnit
{
    public class PuddleSolid : Entity
    {
        /// <summary>
        /// May be null after the parameterless constructor or after reading a file saved without
        /// one. Draw, Merge, Transform and BuZhiJin check for this; Bound and Qiege need it set.
        /// </summary>
        public Solid3d Solid;
        private SegmentLine3d[] thisLines;
        public List<PuddleLineGroup> Groups = new List<PuddleLineGroup>();
        private JB_2ZJ_JJ xJJ = ((JB_2ZJ_JJ)"C20@200");
        private JB_2ZJ_JJ yJJ = ((JB_2ZJ_JJ)"C20@200");
        /// <summary>
        /// Passed to each PuddleLineGroup; the setter keeps it within 100 to 3000.
        /// </summary>
        private int maoHeight = 1000;
        /// <summary>
        /// Distance by which BuZhiJin offsets the plane outlines; the setter keeps it at most 100.
        /// </summary>
        private int baoBF = 50;
        private string maoLong = "600";

        public PuddleSolid()
        {

        }

        public PuddleSolid(Solid3d s)
        {
            Solid = new Solid3d(s);
        }

        [System.ComponentModel.DisplayName("X向钢筋")]
        [Snow.Entity(Matching = true)]
        [System.ComponentModel.Category("基坑实体")]
        public string XJJ
        {
            get { return xJJ.ToString(); }
            set
            {
                // Text that Extract cannot parse leaves the current spec unchanged.
                JB_2ZJ_JJ? t = JB_2ZJ_JJ.Extract(ref value);
                if (t != null) xJJ = t.Value;
            }
        }

        [System.ComponentModel.DisplayName("Y向钢筋")]
        [System.ComponentModel.Category("基坑实体")]
        [Snow.Entity(Matching = true)]
        public string YJJ
        {
            get { return yJJ.ToString(); }
            set
            {
                JB_2ZJ_JJ? t = JB_2ZJ_JJ.Extract(ref value);
                if (t != null) yJJ = t.Value;
            }
        }

        [System.ComponentModel.Category("基坑实体")]
        [Snow.Entity(Matching = true)]
        [System.ComponentModel.DisplayName("有效板厚")]
        public uint MaoHeight
        {
            get { return (uint)maoHeight; }
            set
            {
                // Values outside 100 to 3000 are dropped silently, and the old value stays.
                if (value < 100 || value > 3000) return;
                maoHeight = (int)value;
            }
        }

        [System.ComponentModel.Category("基坑实体")]
        [Snow.Entity(Matching = true)]
        [System.ComponentModel.DisplayName("保护层")]
        public uint BF
        {
            get { return (uint)baoBF; }
            set
            {
                if (value > 100) return;
                baoBF = (int)value;
            }
        }

        [System.ComponentModel.Category("基坑实体")]
        [System.ComponentModel.DisplayName("锚固长度(la)")]
        [Snow.Entity(Matching = true)]
        public string MaoLong
        {
            get { return maoLong; }
            set
            {
                maoLong = value.Trim();
            }
        }

        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // Write order: base data, a 16-bit zero, both bar specs, maoHeight, baoBF, maoLong, a
            // flag followed by the solid, then the group count and, for each group, its line count
            // and lines. ReadFiele must read in exactly this order.
            f.WriteInt16(0);
            xJJ.Write(f);
            yJJ.Write(f);
            f.WriteInt32(maoHeight);
            f.WriteInt32(baoBF);
            f.WriteString(maoLong);
            f.WriteBool(Solid != null);
            if (Solid != null)
            {
                Solid.WriteFiele(f);
            }
            f.WriteInt32(Groups.Count);
            for (int i = 0; i < Groups.Count; i++)
            {
                f.WriteInt32(Groups[i].Count);
                for (int j = 0; j < Groups[i].Count; j++)
                {
                    Groups[i][j].WriteFiele(f);
                }
            }
        }

        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadInt16();
            xJJ = JB_2ZJ_JJ.Read(f);
            yJJ = JB_2ZJ_JJ.Read(f);
            maoHeight = f.ReadInt32();
            baoBF = f.ReadInt32();
            maoLong = f.ReadString();
            // Both are reset first, so a file without a solid or groups leaves no earlier data
            // behind.
            Solid = null;
            Groups = new List<PuddleLineGroup>();
            bool fa = f.ReadBool();
            if (fa)
            {
                Solid = new Solid3d();
                Solid.ReadFiele(f);
            }
            int g = f.ReadInt32();
            for (int i = 0; i < g; i++)
            {
                int q = f.ReadInt32();
                PuddleLineGroup p = new PuddleLineGroup();
                for (int j = 0; j < q; j++)
                {
                    PuddleLine l = new PuddleLine();
                    l.ReadFiele(f);
                    p.Add(l);
                }
                Groups.Add(p);
            }
        }

        public bool Merge(PuddleSolid s)
        {
            // The union happens only when both solids exist and their bounds overlap; its result
            // replaces this solid. This code does not change s, and the caller leaves s out
            // whenever true is returned.
            if (Solid == null || s.Solid == null)
            {
                return false;
            }
            if (!Solid.Bound.Intersect(s.Bound))
            {
                return false;
            }
            var r = Solid3d.Union(Solid, s.Solid);
            Solid = r;
            return true;
        }

        [System.ComponentModel.Browsable(false)]
        public Bound3d Bound
        {
            get { return Solid.Bound; }
        }

        public void Update()
        {
            thisLines = null;
        }

        public override void Draw(Geometry g)
        {
            if (Solid == null)
            {
                return;
            }
            // GetLines gives pairs of indexes into Solid.Points.
            var lines = Solid3d.FaceLink.GetLines(Solid.Faces);
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                var p1 = Solid.Points[line.Item1].Point;
                var p2 = Solid.Points[line.Item2].Point;
                g.DrawLine(p1, p2);
            }
        }

        public override void Transform(Matrax3d m)
        {
            thisLines = null;
            // With no solid, the groups are not moved either.
            if (Solid == null)
            {
                return;
            }
            Solid.Transform(m);
            for (int i = 0; i < Groups.Count; i++)
            {
                for (int j = 0; j < Groups[i].Count; j++)
                {
                    Groups[i][j].Transform(m);
                }
            }
        }

        public override bool DoubleClickEdit(Snow.DoubleClickEntity e)
        {
            SolidForm f = new SolidForm(this);
            f.ShowDialog();
            return true;
        }

        public List<SteelLine> BuZhiJin()
        {
            List<SteelLine> al = new List<SteelLine>();
            if (Solid == null)
            {
                return al;
            }
            // Earlier groups are discarded; each call rebuilds them from the current solid.
            Groups = new List<PuddleLineGroup>();
            Point3d pt = Solid.Bound.CorePoint();
            // The solid itself is moved here, before the copy. It is moved again by the second
            // translation at the end, which also moves the new groups. Bound.Z2 below is read
            // while the solid is still in the shifted position.
            Matrax3d m = Matrax3d.CreateTranslated(pt.ToVector().R());
            Transform(m);
            Solid3d s3 = new Solid3d(Solid);
            var sp = s3.GetSolidPlane();
            sp = sp.Select(w => w.Merge()).ToList();
            foreach (var x in sp)
            {
                x.SetPointVector(sp);
            }
            foreach (var x in sp)
            {
                // Z2 is passed as the height limit that Change applies to two-face corners.
                x.OffBao(baoBF, Solid.Bound.Z2);
            }
            var ss = sp.Select(p => new PuddlePlane(p)).ToList();
            m = Matrax3d.CreateTranslated(pt.ToVector());
            foreach (var p in ss)
            {
                p.Buzi(xJJ, yJJ);
            }
            for (int i = 0; i < ss.Count; i++)
            {
                for (int j = 0; j < ss[i].Segments.Count; j++)
                {
                    var z = ss[i].Segments[j];
                    // Each segment first records its own plane and is then passed to every plane's
                    // GetFang, forward (true) and then backward (false). A pass stops at the first
                    // plane returning true and starts over, so a direction ends only after a full
                    // pass in which every plane returns false.
                    z.Flats.Add(ss[i]);
                    bool qv = true;
                    while (qv)
                    {
                        bool qq1 = false;
                        for (int k = 0; k < ss.Count; k++)
                        {
                            qq1 = ss[k].GetFang(z, true, ss[i], this);
                            if (qq1)
                            {
                                break;
                            }
                        }
                        qv = qq1;
                    }
                    qv = true;
                    while (qv)
                    {
                        bool qq1 = false;
                        for (int k = 0; k < ss.Count; k++)
                        {
                            qq1 = ss[k].GetFang(z, false, ss[i], this);
                            if (qq1)
                            {
                                break;
                            }
                        }
                        qv = qq1;
                    }
                }
            }
            foreach (var p in ss)
            {
                PuddleLineGroup qq = new PuddleLineGroup(p, Bound.Z2, maoLong, maoHeight);
                // A plane that yields no lines adds no group.
                if (qq.Count > 0)
                {
                    Groups.Add(qq);
                }
            }
            Transform(m);
            for (int i = 0; i < Groups.Count; i++)
            {
                al.AddRange(Groups[i].GetSteel());
            }

            return al;
        }

        /// <summary>
        /// Cuts out a prism over the 2D box b, spanning the solid's full height, and returns
        /// whether the bounds overlapped.
        /// </summary>
        public bool Qiege(Bound2d b)
        {
            if (!Bound.Intersect(b))
            {
                return false;
            }
            Solid3d v = Solid3d.CreatePillar(
                new Point3d(b.X1, b.Y1, Bound.Z1), b.X2 - b.X1, b.Y2 - b.Y1, Bound.Z2 - Bound.Z1);
            Solid = Solid3d.Difference(Solid, v);
            return true;
        }
    }
}
