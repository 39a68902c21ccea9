/*
 * Holds one line with its start and end points, plus extra points appended beyond each end, and
 * can lengthen either end. StartPoint and EndPoint read or move the outermost point, and StartLine
 * and EndLine give the outermost segment pointing away from the line. MaoGu extends each end that
 * has extra points and has not been moved yet, using a length evaluated from an expression. The
 * status flags stop the same end from being extended twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grand;

namespace BaseUnit
{
    /// <summary>
    /// 单条需要处理的线
    /// </summary>
    public class PuddleLineData
    {
        public Grand.Point3d SPt;
        public Grand.Point3d EPt;

        public Grand.Point3d[] SWg;
        public Grand.Point3d[] EWg;

        public bool Sstatus = false; // 判断过程中端点是否被变更过
        public bool Estatus = false;
        public bool isX = false;

        public Grand.JB_ZJ JB;

        public List<PuddlePlane> Flats = new List<PuddlePlane>();

        public byte[] Number = new byte[2];
        public string Layer = "";

        public PuddleLineData()
        {

        }

        public PuddleLineData(Grand.Point3d sp, Grand.Point3d ep, Grand.JB_ZJ jb, int n0, int n1, bool isx, string txt)
        {
            SPt = sp;
            EPt = ep;
            JB = jb;
            Number[0] = (byte)n0;
            Number[1] = (byte)n1;
            isX = isx;
            Layer = txt;
        }

        public void AddStartPoint(Point3d pt)
        {
            // A point equal to the current outermost one is ignored; otherwise the array grows by
            // one, and the new point becomes StartPoint.
            if (pt == StartPoint) return;
            if (SWg == null) { SWg = new Point3d[] { pt }; return; }
            int n = SWg.Length;
            Array.Resize<Point3d>(ref SWg, n + 1);
            SWg[n] = pt;
        }

        public void AddEndPoint(Point3d pt)
        {
            if (pt == EndPoint) return;
            if (EWg == null) { EWg = new Point3d[] { pt }; return; }
            int n = EWg.Length;
            Array.Resize<Point3d>(ref EWg, n + 1);
            EWg[n] = pt;
        }

        public Grand.SegmentLine3d StartLine
        {
            get
            {
                if (SWg != null)
                {
                    // With one extra point, the segment runs from SPt to that point; with more, it
                    // joins the last two extras, so it points outward from the line.
                    if (SWg.Length == 1)
                    {
                        return new Grand.SegmentLine3d(SPt, SWg[0]);
                    }
                    return new Grand.SegmentLine3d(SWg[SWg.Length - 2], SWg[SWg.Length - 1]);
                }
                // 正常情况下，此处与SPt是一个点
                return new Grand.SegmentLine3d(EPt, SPt);
            }
        }

        public Grand.SegmentLine3d EndLine
        {
            get
            {
                if (EWg != null)
                {
                    if (EWg.Length == 1) return new Grand.SegmentLine3d(EPt, EWg[0]);
                    return new Grand.SegmentLine3d(EWg[EWg.Length - 2], EWg[EWg.Length - 1]);
                }
                return new Grand.SegmentLine3d(SPt, EPt);
            }
        }

        public Grand.Point3d StartPoint
        {
            get { return SWg == null ? SPt : SWg[SWg.Length - 1]; }
            // The setter moves only the outermost point, so when extra points exist SPt stays
            // fixed.
            set { if (SWg != null) SWg[SWg.Length - 1] = value; else SPt = value; }
        }

        public Grand.Point3d EndPoint
        {
            get { return EWg == null ? EPt : EWg[EWg.Length - 1]; }
            set { if (EWg != null) EWg[EWg.Length - 1] = value; else EPt = value; }
        }

        /// <summary>
        /// 塞猫骨
        /// </summary>
        public void MaoGu(double maxZ, string maoLong, int h)
        {
            // 判断底部是否塞猫骨
            if (!Sstatus && SWg != null) AddMaoGu(true, StartPoint.Z > maxZ - 1, maoLong, h);
            if (!Estatus && EWg != null) AddMaoGu(false, EndPoint.Z > maxZ - 1, maoLong, h);
        }

        public void AddMaoGu(bool isS, bool isV, string maoLong, int h)
        {
            Grand.SegmentLine3d line = isS ? StartLine : EndLine;

            // The extension length comes from evaluating the maoLong expression, with "d" and
            // JB.ZJ passed in.
            double v = Exp.Eval(maoLong, false, "d", JB.ZJ);

            Vector3d n = line.Vector().Normal();
            Vector3d vx = n * v;
            // The bent path is tried only for an end within 1 of maxZ whose extension rises more
            // than h + 10. With h at 300, a rise of 320 qualifies and a rise of 305 does not.
            if (isV && vx.Z > h + 10) // 假设最下端钢筋的皮到梁顶的距离不足10mm，把这个距离去掉
            {
                // 计算与梁底部向量的交点
                // 此处暂不考虑像19F之后这种同时含有JB和ZJ标识的框架梁
                Point3d? p1 = new Line3d(default(Point3d), n).Intersection(Vector3d.ZAxis, new Point3d(0, 0, h));
                // On a hit, the end moves by the intersection vector, and a further point at least
                // 50 away is appended along the SPt-to-EPt direction; for the start end, that
                // vector is first passed through R().
                if (p1 != null)
                {
                    if (isS) { StartPoint += p1.Value.ToVector(); Sstatus = true; }
                    else { EndPoint += p1.Value.ToVector(); Estatus = true; }

                    double d2 = Math.Max(50, vx.Length() - p1.Value.ToVector().Length());

                    if (d2 > 40) // 塞猫头长度超过d+10
                    {
                        n = (EPt - SPt).Normal() * d2; // 先进入水平方向
                        if (isS) n = n.R();

                        if (isS) AddStartPoint(StartPoint + n);
                        else AddEndPoint(EndPoint + n);
                    }

                    return;
                }
            }

            // Otherwise the end moves straight along its outermost segment by the evaluated length
            // and is marked as changed.
            if (isS) { StartPoint += vx; Sstatus = true; }
            else { EndPoint += vx; Estatus = true; }
        }
    }
}
