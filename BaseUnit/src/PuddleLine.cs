/*
 * Holds one line as a main segment from SPt to EPt, with optional point chains off the start (SWg)
 * and the end (EWg), a JB record, a direction flag and two number bytes. The entity writes and
 * reads itself in one fixed order, draws the whole chain as one cylinder polyline and moves all
 * its points under a matrix. LWgType and RWgType classify each end chain by its size and its angle
 * to the main segment, and SLens, ELens, Len and Lens give truncated segment lengths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;

namespace BaseUnit
{
    public class PuddleLine : Snow.Entity
    {
        public Grand.Point3d SPt, EPt;
        public Grand.Point3d[] SWg, EWg;
        public Grand.JB_ZJ JB;
        public bool isX;
        public byte[] Number = new byte[2];
        public PuddleLine() { }

        /// <summary>
        /// Number is copied byte by byte into this entity's own array.
        /// </summary>
        public PuddleLine(PuddleLineData b)
        {
            SPt = b.SPt;
            EPt = b.EPt;
            SWg = b.SWg;
            EWg = b.EWg;
            JB = b.JB;
            Number[0] = b.Number[0]; Number[1] = b.Number[1];
            isX = b.isX;
            Layer = b.Layer;
        }

        public override void WriteFiele(Snow.SnowFile f)
        {
            base.WriteFiele(f);
            // A 16-bit zero follows the base data; ReadFiele reads and discards it at the same
            // spot.
            f.WriteInt16(0);
            f.WritePoint3d(SPt);
            f.WritePoint3d(EPt);
            JB.Write(f);
            f.WriteBool(isX);
            f.WriteByte(Number[0]);
            f.WriteByte(Number[1]);
            // Each chain is written as an Int16 count followed by its points. Null and empty both
            // write 0, which ReadFiele turns into null.
            if (SWg == null || SWg.Length == 0)
            {
                f.WriteInt16(0);
            }
            else
            {
                f.WriteInt16((short)SWg.Length);
                for (int i = 0; i < SWg.Length; i++)
                {
                    f.WritePoint3d(SWg[i]);
                }
            }
            if (EWg == null || EWg.Length == 0)
            {
                f.WriteInt16(0);
            }
            else
            {
                f.WriteInt16((short)EWg.Length);
                for (int i = 0; i < EWg.Length; i++)
                {
                    f.WritePoint3d(EWg[i]);
                }
            }
        }

        public override void ReadFiele(Snow.SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadInt16();
            SPt = f.ReadPoint3d();
            EPt = f.ReadPoint3d();
            JB = f.ReadObject<Grand.JB_ZJ>();
            isX = f.ReadBool();
            Number[0] = (byte)f.ReadByte();
            Number[1] = (byte)f.ReadByte();
            int n = f.ReadInt16();
            if (n == 0) SWg = null;
            else
            {
                SWg = new Grand.Point3d[n];
                for (int i = 0; i < n; i++)
                {
                    SWg[i] = f.ReadPoint3d();
                }
            }
            n = f.ReadInt16();
            if (n == 0) EWg = null;
            else
            {
                EWg = new Grand.Point3d[n];
                for (int i = 0; i < n; i++)
                {
                    EWg[i] = f.ReadPoint3d();
                }
            }
        }

        public override void Draw(Snow.Geometry g)
        {
            List<Grand.Point3d> pts = new List<Grand.Point3d>();
            if (SWg != null)
            {
                // The start chain is reversed so the path runs from its far end into SPt, on to
                // EPt, then out through EWg. Both chains are thus read from their main point
                // outward.
                pts.AddRange(SWg.Reverse().ToArray());
            }
            pts.Add(SPt);
            pts.Add(EPt);
            if (EWg != null)
                pts.AddRange(EWg);
            Snow.Geometry.DrawCylinderPolyline(g, pts, 10, 40);
        }

        public override void Transform(Grand.Matrax3d m)
        {
            SPt = m * SPt;
            EPt = m * EPt;
            if (SWg != null && SWg.Length > 0)
            {
                for (int i = 0; i < SWg.Length; i++)
                {
                    SWg[i] = m * SWg[i];
                }
            }
            if (EWg != null && EWg.Length > 0)
            {
                for (int i = 0; i < EWg.Length; i++)
                {
                    EWg[i] = m * EWg[i];
                }
            }
        }

        /// <summary>
        /// Converts radians to whole degrees, rounding a fraction above 0.5 up and exactly 0.5
        /// down. For example 1.0 rad (57.296) gives 57 and 0.5 rad (28.648) gives 29.
        /// </summary>
        private int ToDu(double a)
        {
            double n = a / Math.PI * 180;
            double i = Math.Truncate(n);
            n = n - i;
            if (n > 0.5) i += 1;
            return (int)i;
        }

        /// <summary>
        /// Returns {0} with no start chain, otherwise a code plus an angle. ag is the cosine
        /// between SPt→EPt and SPt→SWg[0]. When its size is under 0.052336 the leg counts as
        /// perpendicular and the angle is 90; otherwise it is 180 minus the rounded angle, so a leg
        /// at 120 degrees (ag -0.5) gives 60.
        /// </summary>
        public int[] LWgType
        {
            get
            {
                if (SWg == null || SWg.Length == 0)
                {
                    return new int[] { 0 };
                }

                Vector3d fx = EPt - SPt;
                Vector3d fx1 = fx.Normal();
                Vector3d sx = SWg[0] - SPt;
                double ag = fx1 * sx.Normal();

                if (SWg.Length == 1)
                {
                    if (Math.Abs(ag) < 0.052336)
                    {
                        return new int[] { 2, 90 };
                    }

                    int n = 180 - ToDu(Math.Acos(ag));
                    return new int[] { 4, n };
                }

                if (SWg.Length == 2)
                {
                    // With two points and a perpendicular first leg, a second leg pointing against
                    // SPt→EPt gives 8, otherwise 12. A sloped first leg gives 14 when SWg[1] is
                    // more than 10 above SWg[0], otherwise 6.
                    if (Math.Abs(ag) < 0.052336)
                    {
                        if ((EPt - SPt) * (SWg[1] - SWg[0]) < 0)
                        {
                            return new int[] { 8, 90 };
                        }
                        else
                        {
                            return new int[] { 12, 90 };
                        }
                    }
                    int n = 180 - ToDu(Math.Acos(ag));
                    if (SWg[1].Z > SWg[0].Z + 10)
                    {
                        return new int[] { 14, n };
                    }
                    else
                    {
                        return new int[] { 6, n };
                    }
                }

                // With three or more points only the third leg's direction is tested; later points
                // do not affect the code.
                int no = 180 - ToDu(Math.Acos(ag));
                if ((EPt - SPt) * (SWg[2] - SWg[1]) < 0)
                {
                    return new int[] { 61, no };
                }
                else
                {
                    return new int[] { 16, no };
                }
            }
        }

        /// <summary>
        /// Mirrors LWgType for the end chain, measuring against the direction from EPt back to SPt.
        /// </summary>
        public int[] RWgType
        {
            get
            {
                if (EWg == null || EWg.Length == 0)
                {
                    return new int[] { 0 };
                }

                Vector3d fx = SPt - EPt;
                Vector3d fx1 = fx.Normal();
                Vector3d sx = EWg[0] - EPt;
                double ag = fx1 * sx.Normal();

                if (EWg.Length == 1)
                {
                    if (Math.Abs(ag) < 0.052336)
                    {
                        return new int[] { 2, 90 };
                    }

                    int n = 180 - ToDu(Math.Acos(ag));
                    return new int[] { 4, n };
                }

                if (EWg.Length == 2)
                {
                    if (Math.Abs(ag) < 0.052336)
                    {
                        if ((SPt - EPt) * (EWg[1] - EWg[0]) < 0)
                        {
                            return new int[] { 8, 90 };
                        }
                        else
                        {
                            return new int[] { 12, 90 };
                        }
                    }
                    int n = 180 - ToDu(Math.Acos(ag));
                    if (EWg[1].Z > EWg[0].Z + 10)
                    {
                        return new int[] { 14, n };
                    }
                    else
                    {
                        return new int[] { 6, n };
                    }
                }

                int no = 180 - ToDu(Math.Acos(ag));
                if ((SPt - EPt) * (EWg[2] - EWg[1]) < 0)
                {
                    return new int[] { 61, no };
                }
                else
                {
                    return new int[] { 16, no };
                }
            }
        }

        /// <summary>
        /// Leg lengths walking from SPt through SWg, each truncated to int; null with no chain.
        /// </summary>
        public int[] SLens()
        {
            if (SWg == null || SWg.Length == 0) return null;
            int[] ns = new int[SWg.Length];
            int h = 0;
            Grand.Point3d pt = SPt;
            for (int i = 0; i < SWg.Length; i++)
            {
                ns[h++] = (int)(SWg[i] - pt).Length();
                pt = SWg[i];
            }

            return ns;
        }

        public int[] ELens()
        {
            if (EWg == null || EWg.Length == 0) return null;
            int[] ns = new int[EWg.Length];
            int h = 0;
            Grand.Point3d pt = EPt;
            for (int i = 0; i < EWg.Length; i++)
            {
                ns[h++] = (int)(EWg[i] - pt).Length();
                pt = EWg[i];
            }

            return ns;
        }

        public int Len
        {
            // Truncated, not rounded.
            get { return (int)(SPt - EPt).Length(); }
        }

        /// <summary>
        /// Start legs, main length, end legs in that order. Start legs 200 and 150, main 3000 and
        /// one end leg 200 give {200, 150, 3000, 200}, and with no chains only Len remains.
        /// </summary>
        public int[] Lens()
        {
            int[] s1s = SLens();
            int[] s2s = ELens();
            int n = 0;
            if (s1s != null)
                n += s1s.Length;
            if (s2s != null)
                n += s2s.Length;
            int[] ns = new int[n + 1];
            n = 0;
            if (s1s != null)
            {
                for (int i = 0; i < s1s.Length; i++)
                {
                    ns[n++] = s1s[i];
                }
            }
            ns[n++] = Len;
            if (s2s != null)
            {
                for (int i = 0; i < s2s.Length; i++)
                {
                    ns[n++] = s2s[i];
                }
            }
            return ns;
        }
    }
}
