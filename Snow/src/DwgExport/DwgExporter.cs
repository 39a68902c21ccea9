/*
 * Turns drawing calls received through the Geometry overrides into entities of a WW.Cad DxfModel,
 * which the save methods then write as a DWG file. A current matrix, saved and restored with a
 * stack, maps each incoming point before an entity is built. AddEntity stamps the current color
 * and layer onto each entity. DrawEntity sets that color and layer from a Snow entity and then
 * lets the entity draw itself back through these overrides. Each public override that emits an
 * entity first returns early when Mode carries the NotDWG flag. Layers and dimension styles are
 * created on first request by name and reused afterwards.
 */
using Grand;
using Grand.CAD;
using Resources;
using Snow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace DwgExport
{
	internal class DwgExporter : Geometry
	{
		/// <summary>
		/// Current transform for every exported point. Initialize sets it to Matrax3d.Normal, and
		/// Rotated, Scaled and Translated multiply new transforms onto it.
		/// </summary>
		private Matrax3d matrix;

		/// <summary>
		/// Holds matrices saved by PushMatrix for PopMatrix to restore.
		/// </summary>
		private Stack<Matrax3d> matrixStack;

		/// <summary>
		/// Collects every entity, layer, text style and dimension style until a save method writes
		/// it.
		/// </summary>
		private DxfModel model;

		/// <summary>
		/// Color that AddEntity applies. It starts as index 7 and is replaced by each SetColor
		/// call.
		/// </summary>
		private EntityColor color;

		/// <summary>
		/// The single text style registered in Initialize, shared by text entities and dimension
		/// styles.
		/// </summary>
		private DxfTextStyle textStyle;

		/// <summary>
		/// Layer that DrawEntity chose. While it is null, AddEntity leaves an entity's layer
		/// untouched.
		/// </summary>
		private DxfLayer layer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsNotDwg()
		{
			// True only when every bit of GMode.NotDWG is set in Mode.
			return (Mode & GMode.NotDWG) == GMode.NotDWG;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DwgExporter()
			: base(null)
		{
			matrixStack = new Stack<Matrax3d>();
			// Initialize runs after the stack and default color exist and sets up the matrix,
			// model and text style.
			color = EntityColor.CreateFromRgb(ColorType.ByColorIndex, 7);
			Initialize();
		}

		internal DwgExporter(SnowDraw draw)
			: this()
		{
			// Copies the named dimension types so GetDimensionStyle can look them up. Without this
			// overload, GetDimensionStyle falls back to defaults when DimS is null.
			DimS = draw.DimTypeS;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Reset()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Initialize()
		{
			matrix = Matrax3d.Normal;
			model = new DxfModel(DxfVersion.Dxf21);
			// The style is built from string-table entries and added to the model so both text and
			// dimension styles can reference it.
			textStyle = new DxfTextStyle(StringTable.GetString(640), StringTable.GetString(658));
			textStyle.BigFontFilename = StringTable.GetString(684);
			model.TextStyles.Add(textStyle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SaveWithExtents(string path, Point3d min, Point3d max)
		{
			// When the model has no entities nothing is written, so no file is created or replaced
			// at path.
			if (model.Entities.Count == 0)
			{
				return;
			}
			WW.Cad.IO.DwgWriter.Write(path, model);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SaveToFile(string path)
		{
			// Same empty-model guard as SaveWithExtents.
			if (model.Entities.Count == 0)
			{
				return;
			}
			WW.Cad.IO.DwgWriter.Write(path, model);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void DrawEntity(Snow.Entity entity)
		{
			// Color and layer are set before Draw because every callback that emits an entity
			// reads them in AddEntity. A blank layer name resets layer to null, so the previous
			// entity's layer does not carry over.
			SetColor(entity.Color);
			layer = GetLayer(entity.Layer);
			entity.Draw(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private DxfDimensionStyle GetDimensionStyle(string name)
		{
			// A style already in the model is returned as is, so later DimS changes do not affect
			// it.
			if (model.DimensionStyles.Contains(name))
			{
				return model.DimensionStyles[name];
			}
			// A default DimType is used when DimS is null or lacks the name, so every name still
			// yields a style.
			DimType dimType = ((DimS == null) ? new DimType() : ((!DimS.ContainsKey(name)) ? new DimType() : DimS[name]));
			DxfDimensionStyle dxfDimensionStyle = new DxfDimensionStyle(model);
			dxfDimensionStyle.Name = name;
			dxfDimensionStyle.ExtensionLineOffset = dimType.StartOff;
			dxfDimensionStyle.LinearScaleFactor = dimType.Proportion;
			dxfDimensionStyle.ArrowSize = dimType.ArrowSize;
			dxfDimensionStyle.ExtensionLineExtension = dimType.BorderLen;
			dxfDimensionStyle.DimensionLineExtension = dimType.LineLen;
			dxfDimensionStyle.TextStyle = textStyle;
			dxfDimensionStyle.TextHeight = dimType.TextHeight;
			dxfDimensionStyle.DimensionLineGap = dimType.TextOff;
			// Registering the style makes the next request for the same name hit the lookup above.
			model.DimensionStyles.Add(dxfDimensionStyle);
			return dxfDimensionStyle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private DxfLayer GetLayer(string name)
		{
			// A null, empty or whitespace name yields null, which keeps AddEntity from assigning
			// any layer.
			if (string.IsNullOrWhiteSpace(name))
			{
				return null;
			}
			if (model.Layers.Contains(name))
			{
				return model.Layers[name];
			}
			DxfLayer dxfLayer = new DxfLayer(name);
			model.Layers.Add(dxfLayer);
			return dxfLayer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddEntity(DxfEntity entity)
		{
			// Color is always overwritten. Layer is assigned only when one is current.
			entity.Color = color;
			if (layer != null)
			{
				entity.Layer = layer;
			}
			model.Entities.Add(entity);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawRotatedDim(DbRotatedDim dim)
		{
			// The three points go through the matrix, but Angle and Text are passed on unchanged.
			Point2d start = matrix * dim.StartPoint;
			Point2d end = matrix * dim.EndPoint;
			Point2d location = matrix * dim.FangPoint;
			DxfDimension.Linear linear = new DxfDimension.Linear(GetDimensionStyle(dim.TypeName));
			((DxfDimension.Aligned)linear).ExtensionLine1StartPoint = new Point3D(start.X, start.Y, 0.0);
			((DxfDimension.Aligned)linear).ExtensionLine2StartPoint = new Point3D(end.X, end.Y, 0.0);
			((DxfDimension.Aligned)linear).DimensionLineLocation = new Point3D(location.X, location.Y, 0.0);
			linear.Rotation = dim.Angle;
			((DxfDimension)linear).Text = dim.Text;
			// Added straight to the model rather than through AddEntity, so it does not receive
			// the current color or layer.
			model.Entities.Add(linear);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(double x1, double y1, double x2, double y2)
		{
			if (IsNotDwg())
			{
				return;
			}
			// Forwards to the Point2d overload, which applies the matrix.
			DrawLine(new Point2d(x1, y1), new Point2d(x2, y2));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point2d start, Point2d end)
		{
			if (IsNotDwg())
			{
				return;
			}
			// Both ends are mapped by the current matrix before the line is built.
			start = matrix * start;
			end = matrix * end;
			DxfLine line = new DxfLine(new WW.Math.Point2D(start.X, start.Y), new WW.Math.Point2D(end.X, end.Y));
			AddEntity(line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point2d start, Point2d end, double startWidth, double endWidth)
		{
			if (IsNotDwg())
			{
				return;
			}
			start = matrix * start;
			end = matrix * end;
			DxfLwPolyline dxfLwPolyline = new DxfLwPolyline();
			// The start vertex carries the start and end widths of the only segment, and the end
			// vertex just closes it.
			DxfLwPolyline.Vertex[] vertices = new WW.Cad.Model.Entities.DxfLwPolyline.Vertex[2]
			{
				new DxfLwPolyline.Vertex(new WW.Math.Point2D(start.X, start.Y), startWidth, endWidth),
				new DxfLwPolyline.Vertex(new WW.Math.Point2D(end.X, end.Y), 0.0)
			};
			dxfLwPolyline.Vertices.AddRange(vertices);
			dxfLwPolyline.Closed = false;
			AddEntity(dxfLwPolyline);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point3d start, Point3d end)
		{
			if (IsNotDwg())
			{
				return;
			}
			start = matrix * start;
			end = matrix * end;
			// The 3D overload keeps the transformed Z values.
			DxfLine line = new DxfLine(new WW.Math.Point3D(start.X, start.Y, start.Z), new WW.Math.Point3D(end.X, end.Y, end.Z));
			AddEntity(line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point2d> ps, bool closed)
		{
			if (!IsNotDwg())
			{
				DxfLwPolyline dxfLwPolyline = new DxfLwPolyline();
				// Points are transformed in order. An empty list still adds a polyline with no
				// vertices.
				DxfLwPolyline.Vertex[] vertices = new WW.Cad.Model.Entities.DxfLwPolyline.Vertex[ps.Count];
				for (int i = 0; i < ps.Count; i++)
				{
					Point2d point2d = matrix * ps[i];
					vertices[i] = new DxfLwPolyline.Vertex(point2d.X, point2d.Y);
				}
				dxfLwPolyline.Vertices.AddRange(vertices);
				// This overload always uses width 1.0, whereas the width overloads take it from
				// the caller.
				dxfLwPolyline.ConstantWidth = 1.0;
				dxfLwPolyline.Closed = closed;
				AddEntity(dxfLwPolyline);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point2d> ps, double width, bool closed)
		{
			if (!IsNotDwg())
			{
				DxfLwPolyline dxfLwPolyline = new DxfLwPolyline();
				DxfLwPolyline.Vertex[] vertices = new WW.Cad.Model.Entities.DxfLwPolyline.Vertex[ps.Count];
				for (int i = 0; i < ps.Count; i++)
				{
					Point2d point2d = matrix * ps[i];
					vertices[i] = new DxfLwPolyline.Vertex(point2d.X, point2d.Y);
				}
				dxfLwPolyline.Vertices.AddRange(vertices);
				dxfLwPolyline.ConstantWidth = width;
				dxfLwPolyline.Closed = closed;
				AddEntity(dxfLwPolyline);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point3d> ps, bool closed)
		{
			if (!IsNotDwg())
			{
				DxfLwPolyline dxfLwPolyline = new DxfLwPolyline();
				DxfLwPolyline.Vertex[] vertices = new WW.Cad.Model.Entities.DxfLwPolyline.Vertex[ps.Count];
				for (int i = 0; i < ps.Count; i++)
				{
					Point3d point3d = matrix * ps[i];
					// After the transform, Z is dropped because the lightweight polyline holds
					// only X and Y.
					vertices[i] = new DxfLwPolyline.Vertex(point3d.X, point3d.Y);
				}
				dxfLwPolyline.Vertices.AddRange(vertices);
				dxfLwPolyline.ConstantWidth = 1.0;
				dxfLwPolyline.Closed = closed;
				AddEntity(dxfLwPolyline);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<PolyPoint> ps, double width, bool closed)
		{
			if (!IsNotDwg())
			{
				DxfLwPolyline dxfLwPolyline = new DxfLwPolyline();
				DxfLwPolyline.Vertex[] vertices = new WW.Cad.Model.Entities.DxfLwPolyline.Vertex[ps.Count];
				for (int i = 0; i < ps.Count; i++)
				{
					Point2d point2d = matrix * ps[i].To2d();
					// Each vertex's bulge is copied unchanged after its point is transformed.
					vertices[i] = new DxfLwPolyline.Vertex(new WW.Math.Point2D(point2d.X, point2d.Y), ps[i].Bulge);
				}
				dxfLwPolyline.Vertices.AddRange(vertices);
				dxfLwPolyline.ConstantWidth = width;
				dxfLwPolyline.Closed = closed;
				AddEntity(dxfLwPolyline);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolygon(Snow.Polygon polygon, int mode)
		{
			IsNotDwg();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolygonList(PolygonList polygons, int mode)
		{
			IsNotDwg();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawString(string text, Point3d point, double height, double angle, double xScale, int alignment)
		{
			if (IsNotDwg())
			{
				return;
			}
			// The point is transformed before the empty-text check, but only the transformed point
			// is used afterwards. Height and angle follow the matrix as the point does.
			point = matrix * point;
			// Height is scaled by the matrix zoom, and the angle is mapped by the matrix like the
			// point.
			height *= matrix.Zoom();
			angle = matrix.TAngle(angle);
			if (string.IsNullOrWhiteSpace(text))
			{
				return;
			}
			DxfText dxfText = new DxfText(text, new WW.Math.Point3D(point.X, point.Y, point.Z), height);
			dxfText.Thickness = 0.4;
			dxfText.WidthFactor = xScale;
			dxfText.Rotation = angle;
			dxfText.Style = textStyle;
			// Bit 1 shifts by half the text width and bit 2 by the full width, with 1 taking
			// precedence. Bit 4 shifts by half the height and bit 8 by the full height, with 4
			// taking precedence. For example, with alignment 5, height 4, angle 0 and a
			// GetStringWidth result of 10, the offsets are 5 along the text direction and 2 across
			// it. AlignmentPoint1 then becomes the point minus that vector, while the insertion
			// point stays at point.
			if (alignment != 0)
			{
				double num = 0.0;
				double num2 = 0.0;
				if ((alignment & 1) > 0)
				{
					num = GetStringWidth(text, height, xScale) / 2.0;
				}
				else if ((alignment & 2) > 0)
				{
					num = GetStringWidth(text, height, xScale);
				}
				if ((alignment & 4) > 0)
				{
					num2 = height / 2.0;
				}
				else if ((alignment & 8) > 0)
				{
					num2 = height;
				}
				Vector2d direction = new Vector2d(Math.Cos(angle), Math.Sin(angle));
				Vector2d vector2d = direction * num + direction.Rotate90() * num2;
				dxfText.AlignmentPoint1 = new WW.Math.Point3D(point.X - vector2d.X, point.Y - vector2d.Y, point.Z);
			}
			AddEntity(dxfText);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawMString(string text, Point3d point, double height, double angle, double xScale, int alignment)
		{
			if (IsNotDwg())
			{
				return;
			}
			// The multiline text is exploded into single-line pieces. Each piece goes through
			// DrawString, which applies the matrix, so the point here is left untransformed.
			DbMText dbMText = new DbMText(point, text, height, alignment, angle, xScale);
			List<Snow.Entity> list = new List<Snow.Entity>();
			if (!dbMText.Explode(list))
			{
				// When Explode returns false, no text is emitted.
				return;
			}
			// Cast expects every exploded piece to be a DbText and throws on any other type.
			foreach (DbText item in list.Cast<DbText>())
			{
				DrawString(item.Text, item.Point, item.Height, item.Angle, item.XScale, item.Alignment);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawCircle(Point3d center, double radius)
		{
			if (IsNotDwg())
			{
				return;
			}
			center = matrix * center;
			// The radius is scaled by the matrix zoom so the circle follows the mapped center.
			DxfCircle circle = new DxfCircle(new WW.Math.Point3D(center.X, center.Y, center.Z), radius * matrix.Zoom());
			AddEntity(circle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Point2d start, Point2d end, double bulge)
		{
			if (IsNotDwg())
			{
				return;
			}
			start = matrix * start;
			end = matrix * end;
			// The arc is derived from the already-transformed ends, so its center, radius and
			// angles are in output space with Z set to 0. A null result adds nothing.
			object obj = Arc2d.CreatorArc(start, end, bulge);
			if (obj != null)
			{
				Arc2d arc2d = (Arc2d)obj;
				DxfArc arc = new DxfArc(new WW.Math.Point3D(arc2d.Circle.X, arc2d.Circle.Y, 0.0), arc2d.Radius, arc2d.StartAngle, arc2d.EndAngle);
				AddEntity(arc);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Point2d start, Point2d end, double bulge, double width)
		{
			if (!IsNotDwg())
			{
				// The bulge sits on the start vertex so the single segment curves. DrawPolyline
				// applies the matrix to the points.
				IList<PolyPoint> ps = new PolyPoint[2]
				{
					new PolyPoint(start.X, start.Y, bulge),
					new PolyPoint(end.X, end.Y, 0.0)
				};
				// The width overload emits a polyline, so width and the bulge-defined arc share
				// one entity.
				DrawPolyline(ps, width, false);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Point3d center, double radius, double startAngle, double endAngle, double scale = 1.0)
		{
			if (IsNotDwg())
			{
				return;
			}
			center = matrix * center;
			// The angles turn with the matrix; a mirror reverses the sweep, so they swap.
			double sa = matrix.TAngle(startAngle), ea = matrix.TAngle(endAngle);
			if (matrix.IsMirror()) Overt.Swap(ref sa, ref ea);
			DxfArc arc = new DxfArc(new WW.Math.Point3D(center.X, center.Y, center.Z), radius * matrix.Zoom(), sa, ea);
			AddEntity(arc);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawCylinder(Point3d start, Point3d end, double radius, double height)
		{
			IsNotDwg();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillCircle(Point3d center, double radius)
		{
			IsNotDwg();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Point2d> ps)
		{
			IsNotDwg();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Point2d> ps, int mode, double width)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Point2d> ps, double width, bool closed)
		{
			IsNotDwg();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void EditText(object text)
		{
			IsNotDwg();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void StartName(object name)
		{
			IsNotDwg();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void EndName()
		{
			IsNotDwg();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void PopMatrix()
		{
			// Popping an empty stack is ignored and the current matrix is kept.
			if (matrixStack.Count != 0)
			{
				matrix = matrixStack.Pop();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void PushMatrix()
		{
			// Pair with PopMatrix to restore the transform after nested drawing.
			matrixStack.Push(matrix);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Rotated(Vector3d axis, double angle)
		{
			// A zero angle leaves the matrix as it is.
			if (angle != 0.0)
			{
				matrix *= Matrax3d.CreateRotate(axis, angle);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Scaled(double x, double y, double z)
		{
			// Compounds onto the current matrix. Only PopMatrix to an earlier saved state removes
			// it.
			matrix *= Matrax3d.CreateScaled(x, y, z);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Translated(Point3d offset)
		{
			matrix *= Matrax3d.CreateTranslated(new Vector3d(offset.X, offset.Y, offset.Z));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetColor(byte r, byte g, byte b)
		{
			// Pure black becomes white, so (0,0,0) turns into (255,255,255). Every other color
			// passes through.
			if (r == 0 && g == 0 && b == 0)
			{
				r = (g = (b = 255));
			}
			// AcadUtility.GetTrueColor packs the three channels into one integer, which becomes
			// the current color.
			int num = AcadUtility.GetTrueColor(r, g, b);
			color = EntityColor.CreateFromRgb(ColorType.ByColorIndex, num);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetColor(byte r, byte g, byte b, byte alpha)
		{
			// Same black-to-white substitution as the three-channel overload.
			if (r == 0 && g == 0 && b == 0)
			{
				r = (g = (b = 255));
			}
			int num = AcadUtility.GetTrueColor(r, g, b);
			color = EntityColor.CreateFromRgb(ColorType.ByColorIndex, num);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetColor(System.Drawing.Color value)
		{
			// Only the R, G and B components are passed on.
			SetColor(value.R, value.G, value.B);
		}
	}
}
