/*
 * Runs an interactive extend command. It takes segment or polyline boundaries, or a keyword, then
 * loops over picks of target entities. Each target's Extend is passed this object as context: the
 * keyword expression, the pick-window bound, and Intersect against the boundaries. If no
 * boundaries were chosen and no keyword is set, every other segment or polyline in the drawing
 * acts as a boundary for that one pick only. A separate static path first collects intersection
 * points beyond each segment's ends for all entities, then moves those ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Grand;
using Snow;
namespace Snow
{
    public class ExtendEntity
    {
        private Entity targetEntity;
        /// <summary>
        /// Null means no boundaries are set. Intersect then returns without touching its ref
        /// arguments.
        /// </summary>
        private Entity[] boundaries;
        /// <summary>
        /// Keyword text, where empty means none. It is appended to the target prompt so the current
        /// mode is visible.
        /// </summary>
        private string expression;
        private Bound2d bound;
        private Editor editor;

        public bool IsKeyword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return expression != "";
            }
        }

        public string Expression
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return expression;
            }
        }

        public Bound2d Bound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return bound;
            }
        }

        public Editor Editor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return editor;
            }
        }

        /// <summary>
        /// Builds a tracker from the given line and draws every boundary into it. The tracker's
        /// entry and exit points are then copied into spt and ept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Intersect(Linear2d line, ref Point2d? spt, ref Point2d? ept)
        {
            if (boundaries == null)
            {
                return;
            }
            SectionTracking.SectionIntersectionTracker drawContext = new SectionTracking.SectionIntersectionTracker(line);
            Entity[] array = boundaries;
            for (int i = 0; i < array.Length; i++)
            {
                Entity boundary = array[i];
                boundary.Draw(drawContext);
            }
            spt = drawContext.entryPoint;
            ept = drawContext.exitPoint;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExtendEntities(Editor e)
        {
            ExtendEntity extender = new ExtendEntity();
            extender.editor = e;
            PromptEntitySResult boundarySelection = e.SelectEntityS(Resources.StringTable.GetString(4728), (Func<Entity, bool>)((Entity en) => en is ISegment2D || en is IPolyline2D));
            // A keyword answer leaves boundaries null, so later picks work in keyword mode.
            if (boundarySelection.Status == PromptStatus.Keyword)
            {
                extender.expression = boundarySelection.StringResult;
            }
            else
            {
                if (boundarySelection.Status != PromptStatus.OK)
                {
                    return;
                }
                extender.boundaries = boundarySelection.Value;
            }
            while (true)
            {
                PromptEntitySResult picked = e.PickEntityS(Resources.StringTable.GetString(4752) + extender.expression, null);
                if (picked.Status == PromptStatus.Keyword)
                {
                    // A keyword given during picking replaces the expression and prompts again
                    // without extending anything.
                    extender.expression = picked.StringResult;
                    continue;
                }
                if (picked.Status != PromptStatus.OK)
                {
                    break ;
                }
                extender.bound = picked.Bound;
                // Temporary boundaries apply only when the user chose neither boundaries nor a
                // keyword.
                bool temporaryBoundaries = extender.boundaries == null && !extender.IsKeyword;
                if (temporaryBoundaries)
                {
                    // The picked entities are excluded, so a target never acts as its own
                    // boundary.
                    List<Entity> found = e.FindEntityAll((Func<Entity, bool>)((Entity en) => (en is ISegment2D || en is IPolyline2D) && !picked.Value.Contains(en)));
                    // If nothing is found, boundaries stays null and Intersect leaves the targets'
                    // points as they are.
                    if (found.Count > 0)
                    {
                        extender.boundaries = found.ToArray();
                    }
                }
                e.StartRecord();
                Entity[] value = picked.Value;
                foreach (Entity target in value)
                {
                    // The record is built before Extend runs. It is added only when Extend reports
                    // a change.
                    RevokeModify record = new RevokeModify(target);
                    if (target.Extend(extender))
                    {
                        target.Created();
                        e.AddRecord(record);
                    }
                }
                e.EndRecord();
                // Temporary boundaries are cleared so the next pick scans the drawing again.
                // Boundaries the user chose explicitly are kept.
                if (temporaryBoundaries)
                {
                    extender.boundaries = null;
                }
            }
        }

        /// <summary>
        /// Works in two passes. Every helper collects its intersections before any entity is
        /// extended, so every candidate point is computed against the boundaries' geometry before
        /// any of them is changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ExtendWithBoundaries(Entity[] ents, Entity[] entshold, Bound2d bb, Editor ed)
        {
            ExtendEntity.OffsetBase [] array = new ExtendEntity.OffsetBase[ents.Length];
            for (int i = 0; i < ents.Length; i++)
            {
                if (ents[i] is ISegment2D)
                {
                    array[i] = new ExtendEntity.SegmentOffsetter (ents[i]);
                }
                else
                {
                    // Entities that are not segments get a helper that records no points, so its
                    // Extend changes nothing.
                    array[i] = new ExtendEntity.OtherEntityExtender (ents[i]);
                }
                array[i].CollectIntersections (entshold);
            }
            for (int j = 0; j < ents.Length; j++)
            {
                array[j].Extend(bb, ed);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExtendEntity()
        {
            expression = "";
        }

        private class SegmentOffsetter : ExtendEntity.OffsetBase
        {

            /// <summary>
            /// length is the end point's projection along line.Vector. It is on the same scale as
            /// the projections computed in AddIntersections.
            /// </summary>
            private Line2d line;
            private double length;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public SegmentOffsetter(Entity ent):base (ent)
            {
                ISegment2D segment = ent as ISegment2D;
                line = new Line2d(segment.Start, segment.End);
                length = line.Vector * (segment.End - segment.Start);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void CollectIntersections(Entity[] others)
            {
                foreach (Entity other in others)
                {
                    // The entity itself is skipped when scanning for boundaries.
                    if (!other.Equals(entity))
                    {
                        if (other is ISegment2D)
                        {
                            IntersectSegment(other as ISegment2D);
                        }
                        else
                        {
                            IntersectPolyline(other as IPolyline2D);
                        }
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void AddIntersections(Point2d[] points)
            {
                double projection;
                foreach (Point2d point in points)
                {
                    // Points whose projection lies within one unit of the segment's span are
                    // ignored. For length 10, a projection of 10.5 is dropped, while 12 becomes an
                    // after-end candidate and -3 a before-start candidate.
                    projection = line.Vector * (point - line.Point);
                    if (projection < -1.0 || projection > length + 1.0)
                    {
                        // The projection is carried in Z, so the chosen point and its distance
                        // stay together.
                        UpdateExtensionPoint(new Point3d(point.X, point.Y, projection));
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdateExtensionPoint(Point3d candidate)
            {
                // Z of 0 marks "no candidate yet". Before the start, the largest negative
                // projection wins, which is the point nearest the start: from -5 and then -2, -2
                // is kept. After the end, the smallest projection above length wins.
                if (candidate.Z < 0.0)
                {
                    if (beforeStartPoint.Z == 0.0 || candidate.Z > beforeStartPoint.Z)
                    {
                        beforeStartPoint = candidate;
                    }
                }
                else if (candidate.Z > length && (afterEndPoint.Z == 0.0 || candidate.Z < afterEndPoint.Z))
                {
                    afterEndPoint = candidate;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void IntersectSegment(ISegment2D segment)
            {
                IntersectLinear(new SegmentLine2d(segment.Start, segment.End));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void IntersectLinear(Linear2d curve)
            {
                Point2d[] array = curve.IntersectPoint(line);
                if (array != null)
                {
                    AddIntersections(array);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void IntersectPolyline(IPolyline2D polyline)
            {
                // An open polyline starts at 1, so the spans are (0,1) to (n-2,n-1). A closed one
                // also covers the span from the last vertex back to vertex 0 when i is 0.
                int first = (polyline.Colsed ? 0 : 1);
                for (int i = first; i < polyline.Count; i++)
                {
                    int previous = ((i == 0) ? (polyline.Count - 1) : (i - 1));
                    // The bulge stored on the previous vertex describes the span to i. Zero means
                    // a straight span; otherwise an arc is built, and the span is skipped if no
                    // arc results.
                    if (polyline.GetBulge(previous) == 0.0)
                    {
                        IntersectLinear(new SegmentLine2d(polyline[previous], polyline[i]));
                    }
                    else
                    {
                        Arc2d? arc = Arc2d.CreatorArc(polyline[previous], polyline[i], polyline.GetBulge(previous));
                        if (arc.HasValue)
                        {
                            IntersectLinear((Linear2d)arc.Value);
                        }
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Extend(Bound2d area, Editor ed)
            {
                // With no candidate on either side, the segment is left untouched.
                if (beforeStartPoint.Z == 0.0 && afterEndPoint.Z == 0.0)
                {
                    return;
                }
                ISegment2D segment = entity as ISegment2D;
                SegmentLine2d segmentLine = new SegmentLine2d(segment.Start, segment.End);
                // Only an end whose half of the segment touches the pick area is moved. A window
                // over the start half moves only the start.
                bool startHit = area.Intersect(segmentLine.StartPoint, segmentLine.MidPoint);
                bool endHit = area.Intersect(segmentLine.MidPoint, segmentLine.EndPoint);
                if (startHit && beforeStartPoint.Z != 0.0)
                {
                    segment.Start = beforeStartPoint.To2d();
                }
                if (endHit && afterEndPoint.Z != 0.0)
                {
                    segment.End = afterEndPoint.To2d();
                }
                entity.Created();
            }
        }

        /// <summary>
        /// Holds the entity and the two candidate points, where a Z of 0 means "none". Both virtual
        /// methods do nothing unless overridden.
        /// </summary>
        private class OffsetBase
        {
            protected Entity entity;
            protected Point3d beforeStartPoint;
            protected Point3d afterEndPoint;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public OffsetBase(Entity ent)
            {
                beforeStartPoint = new Point3d(0.0, 0.0, 0.0);
                afterEndPoint = new Point3d(0.0, 0.0, 0.0);
                entity = ent;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual void CollectIntersections(Entity[] others)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual void Extend(Bound2d area, Editor ed)
            {
            }
        }

        private class OtherEntityExtender : ExtendEntity.OffsetBase
        {
             [MethodImpl(MethodImplOptions.NoInlining)]
             public OtherEntityExtender(Entity ent) : base(ent)
             {
             }

            /// <summary>
            /// No candidate points are recorded here, so the inherited Extend leaves the entity as
            /// it is.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void CollectIntersections(Entity[] others)
            {
                foreach (Entity other in others)
                {
                    other.Equals(entity);
                }
            }
        }
       
    }
}
