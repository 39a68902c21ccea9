/*
 * Draws the on-screen extras for a grip tied to one SteelLine: the base grip, the two end shapes,
 * and the dimension and entry labels along the line. Draw builds a unit direction x from the
 * line's vector and a perpendicular y, then draws LEnd and REnd at the two end points unless
 * SteelEnd.isShowEnd is set. It then walks the JeTou entries in order. A cursor p starts at
 * StartPoint and moves forward by each entry's X, while len shrinks by the same amount. The first
 * entry adds a start dimension, the last adds an end dimension, and every entry gets its own text.
 */
using Grand;
using Snow;
using System;

namespace BaseLib
{
    public class SteelLineEndGrip : Grip
    {
        public SteelLine SteelLine;

        /// <summary>
        /// The typed SteelLine is kept alongside the base grip, because Draw needs SteelLine
        /// members that the base grip does not expose.
        /// </summary>
        public SteelLineEndGrip(SteelLine s, Point2d pt, object obj) : base(s, pt.To3d(), obj)
        {
            SteelLine = s;
        }


        public override void Draw(Geometry g, double z)
        {
            base.Draw(g, z);

            SteelLine m = SteelLine;

            // y is perpendicular to x and flipped when Reading reports 1, and it is the side
            // vector passed to both end shapes.
            Vector2d x = m.Vector.Normal();
            Vector2d y = x.Rotate90();
            if (Geometry.Reading(x) == 1) //反方向
            {

                y *= -1;
            }

            // LEnd is told it is the start end by the true argument, and REnd the end end by
            // false.
            if (!SteelEnd.isShowEnd)
            {
                if (m.LEnd != null)
                {
                    m.LEnd.DrawWg(g, m.StartPoint, x, y, true, (int)m.LineWidth, null);
                }
                if (m.REnd != null)
                {
                    m.REnd.DrawWg(g, m.EndPoint, x, y, false, (int)m.LineWidth, null);
                }
            }

            // After the loop, len equals Length minus the sum of every entry's X, which is the
            // stretch left for the end dimension.
            Point2d p = m.StartPoint;
            double len = m.Length;
            if (m.JeTouCount > 0)
            {
                for (int i = 0; i < m.JeTouCount; ++i)
                {
                    var psc = m.GetJeTou(i);
                    if (i == 0) //绘制起点尺寸
                    {

                        // The start label spans StartPoint to X−BW along the line but shows X+BW
                        // plus the LEnd length; for example X=500, BW=20 and LEnd length 100 show
                        // "620" over a 480 span.
                        Point2d p2 = p + x * (psc.X - psc.BW);
                        int chi = (int)(psc.X + psc.BW);
                        if (m.LEnd != null)
                        {
                            chi += m.LEnd.Length((int)m.JBZJ.ZJ1);

                        }
                        g.EditText(Tuple.Create(5, 0, (object)m));
                        Geometry.DrawLineString(g, chi.ToString(), p, p2, m.TextHeight3, false, (int)(m.LineWidth * 2 + m.TextHeight3), 0.7);
                    }
                    // The cursor advances only after the start label, so p2 above is measured from
                    // StartPoint.
                    p += x * psc.X;
                    len -= psc.X;

                    //绘制结束尺寸
                    if (i == m.JeTouCount - 1)
                    {
                        Point2d p1 = p - x * psc.BW;
                        // Two lengths joined by "à" are shown only when both custom lengths are
                        // positive and differ; with CustomLen_1=3000, CustomLen_2=2500, BW=20 and
                        // WW=1000, L1=2020 and L2=1520, before any REnd length is added.
                        if (m.CustomLen_1 > 0 && m.CustomLen_2 > 0 && m.CustomLen_1 != m.CustomLen_2)
                        {
                            int WW = (int)((p - m.StartPoint).Length());
                            int L1 = (int)m.CustomLen_1 + (int)psc.BW - WW;
                            int L2 = (int)m.CustomLen_2 + (int)psc.BW - WW;
                            if (m.REnd != null)
                            {
                                int LEND = m.REnd.Length((int)m.JBZJ.ZJ1);
                                L1 += LEND;
                                L2 += LEND;
                            }
                            Geometry.DrawLineString(g, UtilityB.GetLen_1(L1) + "à" + UtilityB.GetLen_1(L2), p1, m.EndPoint, m.TextHeight3, false, (int)(m.LineWidth * 2 + m.TextHeight3), 0.7);
                        }
                        else
                        {
                            // Single end length: with Length 3000, one entry X=1000 and BW=20, len
                            // is 2000 and the label shows 2020 plus any REnd length.
                            int chi = (int)(len + psc.BW);
                            if (m.REnd != null)
                            {
                                chi += m.REnd.Length((int)m.JBZJ.ZJ1);

                            }
                            // The end label is registered for editing only when isShuoCi is false;
                            // the start label is always registered.
                            if (!m.isShuoCi)
                            {
                                g.EditText(Tuple.Create(5, 1, (object)m));
                            }


                            Geometry.DrawLineString(g, UtilityB.GetLen_1(chi).ToString(), p1, m.EndPoint, m.TextHeight3, false, (int)(m.LineWidth * 2 + m.TextHeight3), 0.7);
                        }
                    }
                    // Each entry's text is centred on the cursor, spanning one unit either side
                    // along x, at a fixed height of 100.
                    Geometry.DrawLineString(g, psc.ToString(), p - x, p + x, 100, false, (int)(m.LineWidth * 2 + 30), 0.7);

                }
            }
        }

    }
}
