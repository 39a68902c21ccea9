/*
 * Models a linear dimension as a base point on the dimension line, a rotation, a signed length
 * along that line and the perpendicular offsets of the two measured points, and derives drawn
 * points, grips and text placement from these values. The style is looked up by name in the owning
 * SnowDraw's DimTypeS and cached until the name changes; drawing and text fall back to
 * DimType.Default. Grip editing, Transform and file I/O convert between this representation and
 * absolute points. Two static commands collect points through the editor, with nested jigs that
 * preview the result and choose horizontal, vertical or aligned measurement from the cursor
 * position.
 */
namespace Snow {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Text;
	using System.Text.RegularExpressions;
	
	using Grand;
	
	/// <summary>
	/// 线性标注
	/// </summary>
	public class AcDimLinear : Entity {
		/// <summary>
		/// Start of the dimension line, the foot of the first measured point on it; the line ends
		/// at basePoint plus the unit direction times length.
		/// </summary>
		Point2d basePoint;
		/// <summary>
		/// 角度
		/// </summary>
		float rotation;
		/// <summary>
		/// Signed distance from basePoint to the second measured point along the rotation
		/// direction; negative when that point lies behind basePoint.
		/// </summary>
		double length;
		/// <summary>
		/// This and endOffset are the signed distances of the first and second measured points from
		/// the dimension line, along its normal.
		/// </summary>
		double startOffset;
		double endOffset;
		
		[MethodImpl]
		public AcDimLinear() {
		}
		
		/// <summary>
		/// Projects sp onto the line through pos with the given angle to get basePoint, then takes
		/// length and offsets as dot products against it. Example: angle 0, sp (0,0), ep (10,5),
		/// pos (3,8): shift -3, basePoint (0,8), length 10, and with the normal (0,1) that the
		/// Start getter uses, startOffset -8 and endOffset -3.
		/// </summary>
		[MethodImpl]
		public AcDimLinear(double angle, Point2d sp, Point2d ep, Point2d pos) {
			Point2d first = sp;
			Point2d second = ep;
			Point2d location = pos;
			rotation =(float)angle;
			Vector2d dir = new Vector2d(Math.Cos(rotation), Math.Sin(rotation));
			Vector2d normal = dir.Rotate90();
			double shift = dir * (first - location);
			basePoint = location + dir * shift;
			length = dir * (second - basePoint);
			startOffset = normal * (first - basePoint);
			endOffset = normal * (second - basePoint);
		}
		
		[DisplayName("文字替代")]
		[Category("图形")]
		public string Text {
			[MethodImpl]
			get {
				return overrideText != null ? overrideText : "";
			}
			[MethodImpl]
			set {
				// Whitespace-only input clears the override; other text is stored trimmed.
				overrideText = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
			}
		}
		string overrideText;
		
		[Browsable(false)]
		public Point2d Start {
			[MethodImpl]
			get {
				// Rebuilds the first measured point as basePoint plus startOffset along (-sin,
				// cos).
				return basePoint + new Vector2d(-Math.Sin(rotation), Math.Cos(rotation)) * startOffset;
			}
			[MethodImpl]
			set {
				// Both components are measured against the old basePoint; moving basePoint along
				// the line by shift and shortening length by the same amount leaves the line end
				// where it was.
				Vector2d dir = new Vector2d(Math.Cos(rotation), Math.Sin(rotation));
				Vector2d normal = dir.Rotate90();
				startOffset = normal * (value - basePoint);
				double shift = dir * (value - basePoint);
				basePoint += dir * shift;
				length -= shift;
			}
		}
		
		[Browsable(false)]
		public Point2d End {
			[MethodImpl]
			get {
				Vector2d dir = new Vector2d(Math.Cos(rotation), Math.Sin(rotation));
				Point2d endBase = basePoint + dir * length;
				dir = dir.Rotate90();
				return endBase + dir * endOffset;
			}
			[MethodImpl]
			set {
				// basePoint and startOffset stay, so the line start and the first measured point
				// do not move.
				Vector2d dir = new Vector2d(Math.Cos(rotation), Math.Sin(rotation));
				Vector2d normal = dir.Rotate90();
				endOffset = normal * (value - basePoint);
				length = dir * (value - basePoint);
			}
		}
		
		[Browsable(false)]
		public Point2d Position {
			[MethodImpl]
			get {
				return basePoint;
			}
		}
		
		[Browsable(false)]
		public double Angle {
			[MethodImpl]
			get {
				return rotation;
			}
		}

		[DisplayName("角度")]
		[Category("图形")]
		public double Measurement {
			[MethodImpl]
			get {
				// Signed like length; Draw and ToText show the absolute value instead.
				return length * Proportion;
			}
		}
		
		/// <summary>
		/// 标注类型名
		/// </summary>
		[DisplayName("样式")]
		[Entity(Matching = true)]
		[TypeConverter(typeof(DimTypeConverters.DimTypeNameConverter))]
		[Browsable(true)]
		[Category("图形")]
		public string DimTypeName {
			[MethodImpl]
			get {
				return dimTypeKey != null ? dimTypeKey : "";
			}
			[MethodImpl]
			set {
				// A value whose first char is 130, the marker on the converter's none entry,
				// clears the key just as a blank value does; resetting the cache makes the next
				// DimType read look the name up again.
				bool empty = string.IsNullOrWhiteSpace(value);
				dimTypeKey = empty ? null : value;
				if (!empty && dimTypeKey[0] == 130) {
					dimTypeKey = null;
				}
				cachedDimType = null;
			}
		}
		internal string dimTypeKey;
		
		internal DimType cachedDimType;
		
		[Browsable(false)]
		public DimType DimType {
			[MethodImpl]
			get {
				// Only a successful lookup is cached; a missing key or a non-SnowDraw owner
				// returns null and is retried on the next read.
				if (cachedDimType != null) {
					return cachedDimType;
				}
				if (dimTypeKey == null) {
					return null;
				}
				if (Owner != null && Owner is SnowDraw) {
					SnowDraw drawing = Owner as SnowDraw;
					if (drawing.DimTypeS.ContainsKey(dimTypeKey)) {
						cachedDimType = drawing.DimTypeS[dimTypeKey];
						return cachedDimType;
					}
				}
				return null;
			}
		}
		
		
		[DisplayName("比例")]
		[Category("图形")]
		public double Proportion {
			[MethodImpl]
			get {
				DimType style = DimType;
				return style != null ? style.Proportion : Snow.DimType.Default.Proportion;
			}
		}
		
		[MethodImpl]
		public override void Draw(Geometry g) {
			DimType style = DimType;
			if (style == null) style = Snow.DimType.Default;
			Vector2d dir = new Vector2d(Math.Cos(rotation), Math.Sin(rotation));
			Vector2d normal = dir.Rotate90();
			Point2d endBase = basePoint + dir * length;
			// Extends the dimension line by LineLen past both ends; the sign follows length so the
			// extension points outward from the measured span.
			Vector2d extension = dir * (style.LineLen * (length < 0.0 ? -1 : 1));
			g.DrawLine(basePoint - extension, endBase + extension);
			// Each extension line starts StartOff short of its measured point toward the dimension
			// line, or on the line when the point is closer than StartOff, and runs BorderLen past
			// the line on the far side.
			Point2d startFrom = Math.Abs(startOffset) <= style.StartOff ? basePoint : basePoint + normal * (startOffset + (startOffset < 0.0 ? style.StartOff : -style.StartOff));
			Point2d startTo = basePoint + normal * (startOffset < 0.0 ? style.BorderLen : -style.BorderLen);
			g.DrawLine(startFrom, startTo);
			Point2d endFrom = Math.Abs(endOffset) <= style.StartOff ? endBase : endBase + normal * (endOffset + (endOffset < 0.0 ? style.StartOff : -style.StartOff));
			Point2d endTo = endBase + normal * (endOffset < 0.0 ? style.BorderLen : -style.BorderLen);
			g.DrawLine(endFrom, endTo);
			// Arrow color covers only the two ticks, after which the entity's Color is set back;
			// an empty color leaves the current one.
			if (style.ArrowColor.IsEmpty) {
			} else {
				g.SetColor(style.ArrowColor);
			}
			// Each line end gets a short diagonal stroke along dir plus normal, scaled by
			// ArrowSize and centred on that end.
			Vector2d tick = (dir + normal) * 0.7 * style.ArrowSize;
			g.DrawLine(basePoint - tick, basePoint + tick, 20.0, 20.0);
			g.DrawLine(endBase - tick, endBase + tick, 20.0, 20.0);
			if (style.ArrowColor.IsEmpty) {
			} else {
				g.SetColor(Color);
			}
			if (style.TextColor.IsEmpty) {
			} else {
				g.SetColor(style.TextColor);
			}
			Point2d textPos = basePoint + dir * (length * 0.5);
			double textAngle = rotation;
			// Text sits at the midpoint of the line, TextOff along the normal; for rotations
			// strictly between the two bounds the angle is turned back by pi and the text moves to
			// the other side. ToText repeats this rule.
			if (textAngle > 1.6022122533307945 && textAngle < 4.743804906920587) {
				textAngle -= 3.141592653589793;
				textPos -= normal * style.TextOff;
			} else {
				textPos += normal * style.TextOff;
			}
			// Rounded absolute length times the style proportion; with an override, each match in
			// it of the pattern from string table entry 3724 is replaced by this number.
			string text = Math.Round(Math.Abs(length) * style.Proportion).ToString();
			if (overrideText == null) {
			} else {
				text = new Regex(Resources.StringTable.GetString(3724)).Replace(overrideText, text);
			}
			g.DrawString(text, textPos.To3d(), style.TextHeight, textAngle, style.Xz, 1);
		}
		
		[MethodImpl]
		public override void WriteFiele(SnowFile f) {
			base.WriteFiele(f);
			f.WriteByte(1);
			f.WritePoint2d(basePoint);
			f.WriteFloat(rotation);
			f.WriteDouble(length);
			f.WriteDouble(startOffset);
			f.WriteDouble(endOffset);
			f.WriteText(overrideText, Encoding.UTF8);
			f.WriteText(dimTypeKey, Encoding.UTF8);
		}
		
		[MethodImpl]
		public override void ReadFiele(SnowFile f) {
			base.ReadFiele(f);
			// Version 0 data carries no style name; then, and for an empty stored name, the entity
			// has no style key.
			int version = f.ReadByte();
			basePoint = f.ReadPoint2d();
			rotation = f.ReadFloat();
			length = f.ReadDouble();
			startOffset = f.ReadDouble();
			endOffset = f.ReadDouble();
			// Goes through the Text setter, so blank stored text becomes null and other text is
			// trimmed.
			Text = f.ReadText(Encoding.UTF8);
			dimTypeKey = null;
			if (version > 0) {
				string typeName = f.ReadText(Encoding.UTF8);
				if (typeName == "") {
				} else {
					dimTypeKey = typeName;
				}
			}
		}
		
		[MethodImpl]
		public override void GetGripPoints(List<Grip> gs) {
			Vector2d dir = new Vector2d(Math.Cos(rotation), Math.Sin(rotation));
			Vector2d normal = dir.Rotate90();
			Point2d endBase = basePoint + dir * length;
			Point2d startPoint = basePoint + normal * startOffset;
			Point2d endPoint = endBase + normal * endOffset;
			gs.Add(new Grip(basePoint, 0));
			gs.Add(new Grip(endBase, 1));
			gs.Add(new Grip(startPoint, 2));
			gs.Add(new Grip(endPoint, 3));
		}
		
		[MethodImpl]
		public override void MoveGripPoints(Grip gp, Vector3d offset) {
			// gp.MovedPosition is added to the dragged grip's point as a displacement.
			int index = (int)gp.Data;
			Vector2d dir = new Vector2d(Math.Cos(rotation), Math.Sin(rotation));
			Vector2d normal = dir.Rotate90();
			Point2d startPoint = basePoint + normal * startOffset;
			Point2d endBase = basePoint + dir * length;
			Point2d endPoint = endBase + normal * endOffset;
			if (index == 0) {
				// Only the perpendicular part of the drag counts: basePoint stays on the normal
				// through the first measured point, and both offsets are recomputed so the
				// measured points stay put.
				Point2d moved = basePoint + gp.MovedPosition;
				double startShift = normal * (moved - startPoint);
				basePoint = startPoint + normal * startShift;
				startOffset = -startShift;
				endOffset = normal * (endPoint - (basePoint + dir * length));
			} else if (index == 1) {
				// Dragging the line end likewise slides the whole line sideways by the normal part
				// of the move, keeping length and rotation.
				endBase = endBase + gp.MovedPosition;
				double lineShift = normal * (endBase - basePoint);
				basePoint += normal * lineShift;
				startOffset -= lineShift;
				endOffset = normal * (endPoint - (basePoint + dir * length));
			} else if (index == 2) {
				// Matches the Start setter: basePoint also shifts along the line and length
				// shrinks so the line end stays fixed.
				startPoint = startPoint + gp.MovedPosition;
				startOffset = normal * (startPoint - basePoint);
				double alongShift = dir * (startPoint - basePoint);
				basePoint += dir * alongShift;
				length -= alongShift;
			} else if (index == 3) {
				endPoint = endPoint + gp.MovedPosition;
				endOffset = normal * (endPoint - basePoint);
				double newLength = dir * (endPoint - basePoint);
				length = newLength;
			}
		}
		
		[MethodImpl]
		public override void Transform(Matrax3d matrix) {
			// Turns the fields into four absolute points, transforms them and rebuilds the fields,
			// with the new direction taken from basePoint toward the line end.
			Vector2d dir = new Vector2d(Math.Cos(rotation), Math.Sin(rotation));
			Vector2d normal = dir.Rotate90();
			Point2d endBase = basePoint + dir * length;
			Point2d startPoint = basePoint + normal * startOffset;
			Point2d endPoint = endBase + normal * endOffset;
			basePoint = matrix * basePoint;
			endBase = matrix * endBase;
			startPoint = matrix * startPoint;
			endPoint = matrix * endPoint;
			dir = (endBase - basePoint).Normal();
			normal = dir.Rotate90();
			// Since dir points from basePoint toward endBase, a negative length comes back
			// positive with the direction reversed.
			length = dir * (endBase - basePoint);
			startOffset = normal * (startPoint - basePoint);
			endOffset = normal * (endPoint - basePoint);
			rotation = (float)(Arc2d.NormalizeAngle(dir.Angle()));
		}
		
		[MethodImpl]
		public AcText ToText() {
			DimType style = DimType;
			if (style == null) style = Snow.DimType.Default;
			Vector2d dir = new Vector2d(Math.Cos(rotation), Math.Sin(rotation));
			Vector2d normal = dir.Rotate90();
			Point2d textPos = basePoint + dir * (length * 0.5);
			double textAngle = rotation;
			if (textAngle > 1.6022122533307945 && textAngle < 4.743804906920587) {
				textAngle -= 3.141592653589793;
				textPos -= normal * style.TextOff;
			} else {
				textPos += normal * style.TextOff;
			}
			string text = overrideText == null ? Math.Round(Math.Abs(length) * style.Proportion).ToString() : overrideText;
			return new AcText(text, textPos.To3d(), style.TextHeight) { Alignment = 1, Xscale = style.Xz, Angle = textAngle };
		}
		
		[MethodImpl]
		internal static void PlaceLinearDimension(Editor editor) {
			PromptPointResult first = editor.GetPoint(Resources.StringTable.GetString(3732));
			if (first.Status != PromptStatus.OK) {
				return;
			}
			editor.StartRecord();
			
			PromptPointResult second = editor.GetPoint(Resources.StringTable.GetString(3744), new RubberLineJig(null, first.Value));
			if (second.Status != PromptStatus.OK) {
				editor.EndRecord();
				return;
			}
			
			DimLinePlacementJig jig = new DimLinePlacementJig(first.Value.To2d(), second.Value.To2d());
			
			PromptPointResult third = editor.GetPoint(Resources.StringTable.GetString(3756), jig);
			if (third.Status != PromptStatus.OK) {
				editor.EndRecord();
				return;
			}
			
			// The alignDirection left by the jig's last WorldDraw call decides whether the result
			// is horizontal or vertical.
			AcDimLinear dimension = jig.BuildLinearDimension(first.Value.To2d(), second.Value.To2d(), third.Value.To2d());
			editor.AddEntity(dimension, true);
			editor.EndRecord();
		}
		
		class DimLinePlacementJig : DrawJig {
			internal Point2d startPoint;
			internal Point2d endPoint;
			internal Vector2d alignDirection;
			internal Bound2d bounds;
			
			[MethodImpl]
			public DimLinePlacementJig(Point2d start, Point2d end) {
				alignDirection = new Vector2d(1.0, 0.0);
				bounds = default(Bound2d);
				startPoint = start;
				endPoint = end;
				// Points whose X values lie within 1.0 of each other start vertical, otherwise
				// horizontal.
				if (Math.Abs(start.X - end.X) <= 1.0) {
					alignDirection = new Vector2d(0.0, 1.0);
				}
				bounds = new Bound2d(start, end);
			}
			
			[MethodImpl]
			public override void WorldDraw(Point3d cursor, Geometry g) {
				// A cursor above or below the box within its X span picks horizontal, left or
				// right within its Y span picks vertical; inside the box or in a corner the
				// earlier choice stays. Example: points (0,0) and (10,5), cursor (5,20) measures
				// horizontally, giving 10.
				if (cursor.X >= bounds.X1 && cursor.X <= bounds.X2) {
					if (cursor.Y < bounds.Y1 || cursor.Y > bounds.Y2) {
						alignDirection = new Vector2d(1.0, 0.0);
					}
				}
				if (cursor.Y >= bounds.Y1 && cursor.Y <= bounds.Y2) {
					if (cursor.X < bounds.X1 || cursor.X > bounds.X2) {
						alignDirection = new Vector2d(0.0, 1.0);
					}
				}
				g.SetColor(System.Drawing.Color.White);
				AcDimLinear preview = BuildLinearDimension(startPoint, endPoint, cursor.To2d());
				preview.Draw(g);
			}
			
			[MethodImpl]
			internal AcDimLinear BuildLinearDimension(Point2d start, Point2d end, Point2d location) {
				return new AcDimLinear(alignDirection.Angle(), start, end, location);
			}
		}
		
		/// <summary>
		/// Keeps no direction between calls, so a typed point is judged exactly as the cursor is.
		/// </summary>
		class DimLinePreviewJig : DrawJig {
			internal Point2d startPoint;
			internal Point2d endPoint;
			
			[MethodImpl]
			public DimLinePreviewJig(Point2d start, Point2d end) {
				startPoint = start;
				endPoint = end;
			}
			
			[MethodImpl]
			public override void WorldDraw(Point3d cursor, Geometry g) {
				Entity preview = BuildDimensionEntity(startPoint, endPoint, cursor.To2d());
				g.SetColor(preview.Color);
				preview.Draw(g);
			}
			
			[MethodImpl]
			internal Entity BuildDimensionEntity(Point2d start, Point2d end, Point2d location) {
				Bound2d box = new Bound2d(start, end);
				// A location inside the box yields an aligned dimension; outside, the same
				// horizontal and vertical rules apply, with corners falling back to the 1.0
				// X-distance test.
				if (box.Contain(location)) {
					return new AcDimAligned(start, end, location);
				}
				Vector2d direction = new Vector2d(1.0, 0.0);
				if (Math.Abs(start.X - end.X) <= 1.0) {
					direction = new Vector2d(0.0, 1.0);
				}
				if (location.X >= box.X1 && location.X <= box.X2) {
					if (location.Y < box.Y1 || location.Y > box.Y2) {
						direction = new Vector2d(1.0, 0.0);
					}
				}
				if (location.Y >= box.Y1 && location.Y <= box.Y2) {
					if (location.X < box.X1 || location.X > box.X2) {
						direction = new Vector2d(0.0, 1.0);
					}
				}
				return new AcDimLinear(direction.Angle(), start, end, location);
			}
		}
		
		[MethodImpl]
		internal static void PlaceAutoDimension(Editor editor) {
			PromptPointResult first = editor.GetPoint(Resources.StringTable.GetString(3774));
			if (first.Status != PromptStatus.OK) {
				return;
			}
			editor.StartRecord();
			
			Point2d second = first.Value.To2d();
			PromptPointResult secondResult = editor.GetPoint(Resources.StringTable.GetString(3786), new RubberLineJig(null, first.Value));
			if (secondResult.Status == PromptStatus.Keyword) {
				// Two numbers give an offset from the first point; any other count moves that far
				// from the first point toward the point editor.GetLastPoint returns. Unparsable
				// input ends the command.
				double[] input = Utility.CoordinateFormat(secondResult.StringResult);
				if (input != null) {
					if (input.Length == 2) {
						second += new Vector2d(input[0], input[1]);
					} else {
						second += (editor.GetLastPoint().To2d() - second).Normal() * input[0];
					}
				} else {
					editor.EndRecord();
					return;
				}
			} else if (secondResult.Status == PromptStatus.OK) {
				second = secondResult.Value.To2d();
			} else {
				editor.EndRecord();
				return;
			}
			Point2d third = second;
			DimLinePreviewJig jig = new DimLinePreviewJig(first.Value.To2d(), second);
			
			PromptPointResult thirdResult = editor.GetPoint(Resources.StringTable.GetString(3798), jig);
			if (thirdResult.Status == PromptStatus.Keyword) {
				double[] offsetInput = Utility.CoordinateFormat(thirdResult.StringResult);
				if (offsetInput != null) {
					if (offsetInput.Length == 2) {
						third += new Vector2d(offsetInput[0], offsetInput[1]);
					} else {
						// A single number measures from the second point toward the last point.
						third += (editor.GetLastPoint().To2d() - second).Normal() * offsetInput[0];
					}
				} else {
					editor.EndRecord();
					return;
				}
			} else if (thirdResult.Status == PromptStatus.OK) {
				third = thirdResult.Value.To2d();
			} else {
				editor.EndRecord();
				return;
			}
			Entity dimension = jig.BuildDimensionEntity(first.Value.To2d(), second, third);
			editor.AddEntity(dimension, true);
			editor.EndRecord();
		}
	}
}
