/*
 * Implements an interactive trim command for 2D segments. TrimEntities first asks for border
 * entities, then keeps asking for segments to trim until a pick is not OK, and passes each pick
 * and its bounding box to TrimSegments. TrimSegments wraps each picked entity in a trimmer, has it
 * gather intersection points with the borders through CollectCutters, and then calls BuildPieces,
 * which keeps the spans of a segment that the pick box does not touch. For each pick, the editor's
 * Remove and AddEntitys calls happen between StartRecord and EndRecord.
 */
namespace Snow.Commands.Misc
{
	internal static class TrimCommands
	{
		internal static void TrimEntities(global::Snow.Editor editor)
		{
			global::Snow.Entity[] array = null;
			// If this prompt is not OK, array stays null and each later pick finds its own borders
			// near the picked entities.
			global::Snow.PromptEntitySResult promptEntitySResult = editor.SelectEntityS(global::Resources.StringTable.GetString(5714), (global::Snow.Entity a) => a is global::Snow.ISegment2D || a is global::Snow.IPolyline2D);
			if (promptEntitySResult.Status == global::Snow.PromptStatus.OK)
			{
				array = promptEntitySResult.Value;
			}
			for (;;)
			{
				// Only ISegment2D entities can be picked for trimming. Cancelling, or any other
				// status that is not OK, ends the command.
				global::Snow.PromptEntitySResult promptEntitySResult2 = editor.PickEntityS(global::Resources.StringTable.GetString(5726), (global::Snow.Entity a) => a is global::Snow.ISegment2D);
				if (promptEntitySResult2.Status != global::Snow.PromptStatus.OK)
				{
					break;
				}
				// flag records that the borders found below belong to this pick only, so they are
				// cleared at the end of the iteration.
				bool flag = array == null;
				if (flag)
				{
					// In any direction where the pick's box is under 100 units, the box is widened
					// by 500 on each side so it can reach crossing entities. Example: a horizontal
					// line from (0,0) to (200,0) keeps its X range and gives a search box from
					// (0,-500) to (200,500).
					global::Grand.Bound2d bound2d = global::Snow.Entity.GetListBoundingBox(promptEntitySResult2.Value);
					bool flag2 = bound2d.Width < 100.0;
					if (flag2)
					{
						bound2d.X1 -= 500.0;
						bound2d.X2 += 500.0;
					}
					bool flag3 = bound2d.Height < 100.0;
					if (flag3)
					{
						bound2d.Y1 -= 500.0;
						bound2d.Y2 += 500.0;
					}
					// The search also returns the picked segments themselves, and SegmentTrimmer
					// skips them through Equals. If nothing is found, array stays null and this
					// pick changes nothing.
					System.Collections.Generic.List<global::Snow.Entity> list = editor.FindEntityAll(new global::Grand.Point3d(bound2d.X1, bound2d.Y1, 0.0), new global::Grand.Point3d(bound2d.X2, bound2d.Y2, 0.0), false, (global::Snow.Entity a) => a is global::Snow.ISegment2D || a is global::Snow.IPolyline2D);
					bool flag4 = list.Count > 0;
					if (flag4)
					{
						array = list.ToArray();
					}
				}
				bool flag5 = array != null;
				if (flag5)
				{
					// When TrimSegments returns null, nothing is removed or added between
					// StartRecord and EndRecord.
					editor.StartRecord();
					System.Collections.Generic.List<global::Snow.Entity> list2 = TrimCommands.TrimSegments(promptEntitySResult2.Value, array, promptEntitySResult2.Bound);
					bool flag6 = list2 != null;
					if (flag6)
					{
						editor.Remove(promptEntitySResult2.Value);
						editor.AddEntitys(list2);
					}
					editor.EndRecord();
				}
				bool flag7 = flag;
				if (flag7)
				{
					array = null;
				}
			}
		}

		/// <summary>
		/// Returns the replacement list for all picked entities, or null when none of them was cut.
		/// Every trimmer gets the borders before any is asked for pieces. Entities whose
		/// BuildPieces returns null go into the list as copies, because the caller removes the
		/// whole picked set.
		/// </summary>
		private static System.Collections.Generic.List<global::Snow.Entity> TrimSegments(global::Snow.Entity[] entitys, global::Snow.Entity[] borders, global::Grand.Bound2d selectionbb)
		{
			global::Snow.Commands.Misc.TrimCommands.EntityTrimmer[] array = new global::Snow.Commands.Misc.TrimCommands.EntityTrimmer[entitys.Length];
			int i;
			for (i = 0; i < entitys.Length; i++)
			{
				bool flag = entitys[i] is global::Snow.ISegment2D;
				if (flag)
				{
					array[i] = new global::Snow.Commands.Misc.TrimCommands.SegmentTrimmer(entitys[i]);
				}
				else
				{
					array[i] = new global::Snow.Commands.Misc.TrimCommands.GenericTrimmer(entitys[i]);
				}
				array[i].CollectCutters(borders);
			}
			System.Collections.Generic.List<global::Snow.Entity> list = new System.Collections.Generic.List<global::Snow.Entity>();
			bool trimmed = false;
			int j;
			for (j = 0; j < entitys.Length; j++)
			{
				// BuildPieces returns null when an entity is left as it is. Those entities are
				// added back as copies if any other picked entity produced pieces.
				global::Snow.Entity[] array2 = array[j].BuildPieces(selectionbb);
				bool flag2 = array2 != null;
				if (flag2)
				{
					list.AddRange(array2);
					trimmed = true;
				}
				else
				{
					list.Add(entitys[j].Copy());
				}
			}
			bool flag3 = !trimmed;
			System.Collections.Generic.List<global::Snow.Entity> result;
			if (flag3)
			{
				result = null;
			}
			else
			{
				result = list;
			}
			return result;
		}

		/// <summary>
		/// The base trimmer's virtual members do nothing. In crossPoints, Z serves as a sort key
		/// along the source entity rather than as a height.
		/// </summary>
		private class EntityTrimmer
		{
			public EntityTrimmer(global::Snow.Entity e)
			{
				this.sourceEntity = e;
				this.crossPoints = new System.Collections.Generic.List<global::Grand.Point3d>();
			}

			public virtual void CollectCutters(global::Snow.Entity[] borders)
			{
			}

			public virtual global::Snow.Entity[] BuildPieces(global::Grand.Bound2d selectionbb)
			{
				return null;
			}

			protected global::Snow.Entity sourceEntity;

			protected System.Collections.Generic.List<global::Grand.Point3d> crossPoints;
		}

		/// <summary>
		/// The constructor seeds crossPoints with the segment's start and end. Later cuts therefore
		/// sort between them, and each pair of consecutive points bounds a span that BuildPieces
		/// keeps or drops.
		/// </summary>
		private class SegmentTrimmer : global::Snow.Commands.Misc.TrimCommands.EntityTrimmer
		{
			public SegmentTrimmer(global::Snow.Entity e) : base(e)
			{
				global::Snow.ISegment2D segment = e as global::Snow.ISegment2D;
				this.axis = new global::Grand.Line2d(segment.Start, segment.End);
				this.AddPoints(new global::Grand.Point2d[]
				{
					segment.Start,
					segment.End
				});
			}

			public override void CollectCutters(global::Snow.Entity[] borders)
			{
				foreach (global::Snow.Entity entity in borders)
				{
					// The source segment is skipped so it does not cut itself. Any border that is
					// not an ISegment2D is treated as an IPolyline2D.
					bool flag = entity.Equals(this.sourceEntity);
					if (!flag)
					{
						bool flag2 = entity is global::Snow.ISegment2D;
						if (flag2)
						{
							this.CutBySegment(entity as global::Snow.ISegment2D);
						}
						else
						{
							this.CutByPolyline(entity as global::Snow.IPolyline2D);
						}
					}
				}
			}

			private void AddPoints(global::Grand.Point2d[] pas)
			{
				foreach (global::Grand.Point2d p in pas)
				{
					// Z gets axis.Vector times the offset of p from axis.Point, and InsertPoint
					// orders points along the segment by this value.
					double num = this.axis.Vector * (p - this.axis.Point);
					this.InsertPoint(new global::Grand.Point3d(p.X, p.Y, num));
				}
			}

			private void InsertPoint(global::Grand.Point3d p)
			{
				// Keeps crossPoints sorted by ascending Z and drops any point whose Z is within
				// 1.0 of a stored one. Example: with Z values 0, 50 and 100, a point at 50.4 is
				// dropped and a point at 70 is inserted at index 2. Because the ends are stored
				// first, cuts within 1.0 of either end are ignored.
				for (int i = 0; i < this.crossPoints.Count; i++)
				{
					global::Grand.Point3d point3d = this.crossPoints[i];
					bool flag = System.Math.Abs(point3d.Z - p.Z) < 1.0;
					if (flag)
					{
						return;
					}
					bool flag2 = p.Z < point3d.Z;
					if (flag2)
					{
						this.crossPoints.Insert(i, p);
						return;
					}
				}
				this.crossPoints.Add(p);
			}

			private void CutBySegment(global::Snow.ISegment2D src)
			{
				this.CutByLinear(new global::Grand.SegmentLine2d(src.Start, src.End));
			}

			private void CutByLinear(global::Grand.Linear2d line)
			{
				global::Snow.ISegment2D segment = this.sourceEntity as global::Snow.ISegment2D;
				global::Grand.SegmentLine2d segmentLine2d = new global::Grand.SegmentLine2d(segment.Start, segment.End);
				// A null result means there is no intersection, and nothing is added.
				global::Grand.Point2d[] array = segmentLine2d.IntersectPoint(line);
				bool flag = array != null;
				if (flag)
				{
					this.AddPoints(array);
				}
			}

			private void CutByPolyline(global::Snow.IPolyline2D polyline)
			{
				// A closed polyline starts at index 0 so the edge from the last vertex back to the
				// first is also checked, while an open one starts at 1. Each edge runs from vertex
				// i-1 to vertex i and uses the bulge of its first vertex: zero gives a straight
				// edge, anything else an arc, and an arc that CreatorArc cannot build is skipped.
				int num = (!polyline.Colsed) ? 1 : 0;
				for (int i = num; i < polyline.Count; i++)
				{
					int num2 = (i != 0) ? (i - 1) : (polyline.Count - 1);
					bool flag = polyline.GetBulge(num2) == 0.0;
					if (flag)
					{
						this.CutByLinear(new global::Grand.SegmentLine2d(polyline[num2], polyline[i]));
					}
					else
					{
						global::Grand.Arc2d? arc2d = global::Grand.Arc2d.CreatorArc(polyline[num2], polyline[i], polyline.GetBulge(num2));
						bool flag2 = arc2d != null;
						if (flag2)
						{
							this.CutByLinear(arc2d.Value);
						}
					}
				}
			}

			public override global::Snow.Entity[] BuildPieces(global::Grand.Bound2d selectionbb)
			{
				// Fewer than three points means only the two ends are stored, so the segment was
				// not cut.
				bool flag = this.crossPoints.Count < 3;
				global::Snow.Entity[] result;
				if (flag)
				{
					result = null;
				}
				else
				{
					// num counts the spans the selection box does not touch, and array marks the
					// touched ones.
					int num = this.crossPoints.Count - 1;
					bool[] array = new bool[this.crossPoints.Count - 1];
					int i;
					for (i = 1; i < this.crossPoints.Count; i++)
					{
						global::Grand.Point3d point3d = this.crossPoints[i - 1];
						bool flag2 = selectionbb.Intersect(point3d.To2d(), this.crossPoints[i].To2d());
						array[i - 1] = flag2;
						bool flag3 = flag2;
						if (flag3)
						{
							num--;
						}
					}
					// If no span is touched, null is returned.
					bool flag4 = num == this.crossPoints.Count - 1;
					if (flag4)
					{
						result = null;
					}
					else
					{
						// When every span is touched, one copy is returned. With three points it
						// runs from the inner point to the original end; otherwise it runs from
						// the second point to the second-last. Example: points 0, 30, 70 and 100
						// give a piece from 30 to 70.
						bool flag5 = num == 0;
						if (flag5)
						{
							global::Snow.Entity copy = this.sourceEntity.Copy();
							global::Snow.ISegment2D segment = copy as global::Snow.ISegment2D;
							if (this.crossPoints.Count == 3)
							{
								segment.Start = this.crossPoints[1].To2d();
							}
							else
							{
								segment.Start = this.crossPoints[1].To2d();
								segment.End = this.crossPoints[this.crossPoints.Count - 2].To2d();
							}
							result = new global::Snow.Entity[]
							{
								copy
							};
						}
						else
						{
							// Each run of untouched spans becomes one copy, and touched spans are
							// dropped. A copy starts at the start of its first span. Its End
							// advances as the run grows, or is set to the start of the next
							// touched span, and a run that starts on the last span keeps the
							// source's own end. Example: points 0, 30, 70 and 100 with only the
							// middle span touched give pieces from 0 to 30 and from 70 to 100.
							System.Collections.Generic.List<global::Snow.Entity> list = new System.Collections.Generic.List<global::Snow.Entity>();
							global::Snow.Entity entity = null;
							for (int j = 0; j < array.Length; j++)
							{
								bool flag6 = !array[j];
								if (flag6)
								{
									bool flag7 = entity != null;
									if (flag7)
									{
										(entity as global::Snow.ISegment2D).End = this.crossPoints[j + 1].To2d();
									}
									else
									{
										entity = this.sourceEntity.Copy();
										(entity as global::Snow.ISegment2D).Start = this.crossPoints[j].To2d();
									}
								}
								else
								{
									bool flag8 = entity != null;
									if (flag8)
									{
										(entity as global::Snow.ISegment2D).End = this.crossPoints[j].To2d();
										list.Add(entity);
										entity = null;
									}
								}
							}
							bool flag9 = entity != null;
							if (flag9)
							{
								list.Add(entity);
								entity = null;
							}
							bool flag10 = list.Count == 0;
							if (flag10)
							{
								result = null;
							}
							else
							{
								result = list.ToArray();
							}
						}
					}
				}
				return result;
			}

			private global::Grand.Line2d axis;
		}

		/// <summary>
		/// Used for picked entities that are not ISegment2D. It keeps the base BuildPieces, which
		/// returns null, so TrimSegments adds these entities back as plain copies.
		/// </summary>
		private class GenericTrimmer : global::Snow.Commands.Misc.TrimCommands.EntityTrimmer
		{
			public GenericTrimmer(global::Snow.Entity e) : base(e)
			{
			}

			public override void CollectCutters(global::Snow.Entity[] borders)
			{
				foreach (global::Snow.Entity entity in borders)
				{
					entity.Equals(this.sourceEntity);
				}
			}
		}
	}
}
