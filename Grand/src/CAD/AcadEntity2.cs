/*
 * Wraps an entity known only by a 64-bit identifier, so its reads go through AcadApption2 instead
 * of the base wrapper's object. Most reads call Get_Objest_String_Property with the identifier as
 * an IntPtr and a key from the string table. A few members use a different exchange: they write
 * the identifier into a 255-byte MappedFileStream, rewind it, call AcadApption2.Send with a
 * request code and that size, and on a nonzero reply read results from offset 0 of the same
 * stream. Every setter and every edit operation throws an exception with a message from the string
 * table, and TextHeight and ScaleFactor return fixed values.
 */
using System;
using System.Collections.Generic;

namespace Grand.CAD
{
	internal class AcadEntity2 : AcadEntity
	{
		/// <summary>
		/// Goes into every request: as eight bytes at the start of each stream exchange, and as an
		/// IntPtr for property reads. It is set once in the constructor and never changed.
		/// </summary>
		private long Hwnd;

		/// <summary>
		/// The base receives null, so every member here works only from the identifier.
		/// </summary>
		internal AcadEntity2(long hd) : base(null)
		{
			Hwnd = hd;
		}

		public override string ObjectName
		{
			get
			{
				// Stays empty on a zero reply, so callers get "" rather than an exception when the
				// name can't be read.
				string name = "";
				using (MappedFileStream stream = MappedFileStream.Create(Resources.StringTable.GetString(3166), 255L))
				{
					stream.WriteInt64(Hwnd);
					// Rewinding here makes the read after Send start at offset 0, where the
					// request was written.
					stream.Position = 0;
					if (AcadApption2.Send(17, 255) != 0)
					{
						name = stream.ReadText();
					}
				}
				return name;
			}
		}

		public override string Handle
		{
			get { throw new Exception(Resources.StringTable.GetString(3184)); }
		}

		public override AcadDocument Document
		{
			get { throw new Exception(Resources.StringTable.GetString(3196)); }
		}

		public override int Color
		{
			// The type argument sets the result type; Layer, Rotation, TextString and the other
			// helper-backed reads differ only in that type and the key.
			get { return AcadApption2.Get_Objest_String_Property<int>(new IntPtr(Hwnd), Resources.StringTable.GetString(3208)); }
			set { throw new Exception(Resources.StringTable.GetString(3232)); }
		}

		public override System.Drawing.Color TrueColor
		{
			get { throw new Exception(Resources.StringTable.GetString(3244)); }
		}

		public override string Layer
		{
			get { return AcadApption2.Get_Objest_String_Property<string>(new IntPtr(Hwnd), Resources.StringTable.GetString(3256)); }
			set { throw new Exception(Resources.StringTable.GetString(3270)); }
		}

		public override bool Visible
		{
			get { throw new Exception(Resources.StringTable.GetString(3282)); }
			set { throw new Exception(Resources.StringTable.GetString(3294)); }
		}

		public override double Rotation
		{
			get { return AcadApption2.Get_Objest_String_Property<double>(new IntPtr(Hwnd), Resources.StringTable.GetString(3308)); }
			set { throw new Exception(Resources.StringTable.GetString(3328)); }
		}

		public override List<AcadEntity> Explode()
		{
			throw new Exception(Resources.StringTable.GetString(3342));
		}

		public override Bound2d GetBoundingBox()
		{
			// On a zero reply, X1, Y1, X2 and Y2 all stay zero, which looks the same as a real box
			// at the origin.
			Bound2d bound = default(Bound2d);
			using (MappedFileStream stream = MappedFileStream.Create(Resources.StringTable.GetString(3356), 255L))
			{
				stream.WriteInt64(Hwnd);
				stream.Position = 0;
				int result = AcadApption2.Send(20, 255);
				if (result != 0)
				{
					// The doubles are read in the order X1, Y1, X2, Y2, so the reply must be laid
					// out in that order.
					bound.X1 = stream.ReadDouble();
					bound.Y1 = stream.ReadDouble();
					bound.X2 = stream.ReadDouble();
					bound.Y2 = stream.ReadDouble();
				}
			}
			return bound;
		}

		public override void Move(Point2d pt1, Point2d pt2)
		{
			throw new Exception(Resources.StringTable.GetString(3374));
		}

		public override AcadEntity Offset(double distance)
		{
			throw new Exception(Resources.StringTable.GetString(3388));
		}

		public override AcadEntity Mirror(Point2d pt1, Point2d pt2)
		{
			throw new Exception(Resources.StringTable.GetString(3402));
		}

		public override void Rotate(Point2d pt1, double angle)
		{
			throw new Exception(Resources.StringTable.GetString(3416));
		}

		public override string TextString
		{
			get { return AcadApption2.Get_Objest_String_Property<string>(new IntPtr(Hwnd), Resources.StringTable.GetString(3430)); }
			set { throw new Exception(Resources.StringTable.GetString(3454)); }
		}

		public override string TextOverride
		{
			get { return AcadApption2.Get_Objest_String_Property<string>(new IntPtr(Hwnd), Resources.StringTable.GetString(3468)); }
			set { throw new Exception(Resources.StringTable.GetString(3498)); }
		}

		public override Point3d InsertionPoint
		{
			get { throw new Exception(Resources.StringTable.GetString(3512)); }
			set { throw new Exception(Resources.StringTable.GetString(3526)); }
		}

		public override Point2d TextAlignmentPoint
		{
			get { throw new Exception(Resources.StringTable.GetString(3540)); }
			set { throw new Exception(Resources.StringTable.GetString(3554)); }
		}

		public override int HorizontalAlignment
		{
			get { throw new Exception(Resources.StringTable.GetString(3568)); }
			set { throw new Exception(Resources.StringTable.GetString(3582)); }
		}

		public override int VerticalAlignment
		{
			get { throw new Exception(Resources.StringTable.GetString(3596)); }
			set { throw new Exception(Resources.StringTable.GetString(3610)); }
		}

		public override double Height
		{
			get { return AcadApption2.Get_Objest_String_Property<double>(new IntPtr(Hwnd), Resources.StringTable.GetString(3624)); }
			set { throw new Exception(Resources.StringTable.GetString(3640)); }
		}

		public override double TextHeight
		{
			// This is a constant, not read from the entity: every instance reports 200.
			get { return 200d; }
			set { throw new Exception(Resources.StringTable.GetString(3654)); }
		}

		public override double Angle
		{
			get { throw new Exception(Resources.StringTable.GetString(3668)); }
			set { throw new Exception(Resources.StringTable.GetString(3682)); }
		}

		public override double ScaleFactor
		{
			// This is a constant 0.7 for every instance, whatever the entity.
			get { return 0.7; }
			set { throw new Exception(Resources.StringTable.GetString(3696)); }
		}

		public override string StyleName
		{
			get { throw new Exception(Resources.StringTable.GetString(3710)); }
			set { throw new Exception(Resources.StringTable.GetString(3724)); }
		}

		public override Point2d StartPoint
		{
			get
			{
				// The point is read as a Point3d and passed through To2d; EndPoint works the same
				// way with its own key.
				Point3d point = AcadApption2.Get_Objest_String_Property<Point3d>(new IntPtr(Hwnd), Resources.StringTable.GetString(3738));
				return point.To2d();
			}
			set { throw new Exception(Resources.StringTable.GetString(3762)); }
		}

		public override Point2d EndPoint
		{
			get
			{
				Point3d point = AcadApption2.Get_Objest_String_Property<Point3d>(new IntPtr(Hwnd), Resources.StringTable.GetString(3776));
				return point.To2d();
			}
			set { throw new Exception(Resources.StringTable.GetString(3796)); }
		}

		public override double ConstantWidth
		{
			get { return AcadApption2.Get_Objest_String_Property<double>(new IntPtr(Hwnd), Resources.StringTable.GetString(3810)); }
			set { throw new Exception(Resources.StringTable.GetString(3840)); }
		}

		public override double Length
		{
			get { return AcadApption2.Get_Objest_String_Property<double>(new IntPtr(Hwnd), Resources.StringTable.GetString(3854)); }
		}

		public override double LinearScaleFactor
		{
			get { return AcadApption2.Get_Objest_String_Property<double>(new IntPtr(Hwnd), Resources.StringTable.GetString(3870)); }
			set { throw new Exception(Resources.StringTable.GetString(3888)); }
		}

		public override double Area
		{
			get { throw new Exception(Resources.StringTable.GetString(3902)); }
		}

		public override double Measurement
		{
			get { return AcadApption2.Get_Objest_String_Property<double>(new IntPtr(Hwnd), Resources.StringTable.GetString(3916)); }
		}

		public override Point2d Coordinate(int i)
		{
			throw new Exception(Resources.StringTable.GetString(3942));
		}

		public override Point2d[] Coordinates
		{
			get
			{
				using (MappedFileStream stream = MappedFileStream.Create(Resources.StringTable.GetString(3956), 255L))
				{
					stream.WriteInt64(Hwnd);
					stream.Position = 0;
					// Here the reply is the number of points, not only a success flag. For
					// example, a reply of 4 reads four Point2d values one after another from
					// offset 0.
					int count = AcadApption2.Send(18, 255);
					// Zero gives null rather than an empty array, so callers must check for null
					// before using the result.
					if (count == 0)
					{
						return null;
					}
					Point2d[] points = new Point2d[count];
					for (int i = 0; i < count; i++)
					{
						points[i] = stream.ReadPoint2d();
					}
					return points;
				}
			}
		}

		public override double[] CoordinatesDoubleArray
		{
			get { throw new Exception(Resources.StringTable.GetString(3974)); }
		}

		public override bool Closed
		{
			get { return AcadApption2.Get_Objest_String_Property<bool>(new IntPtr(Hwnd), Resources.StringTable.GetString(3988)); }
			set { throw new Exception(Resources.StringTable.GetString(4004)); }
		}

		public override void AddVertex(int index, Point2d point)
		{
			throw new Exception(Resources.StringTable.GetString(4018));
		}

		public override double GetBulge(int index)
		{
			using (MappedFileStream stream = MappedFileStream.Create(Resources.StringTable.GetString(4032), 255L))
			{
				// The request is the identifier followed by the vertex index as a 32-bit value, in
				// that order.
				stream.WriteInt64(Hwnd);
				stream.WriteInt32(index);
				stream.Position = 0;
				int result = AcadApption2.Send(19, 255);
				// A failed lookup returns 0, the same value a vertex with zero bulge gives, so
				// callers can't tell the two apart.
				if (result == 0)
				{
					return 0d;
				}
				return stream.ReadDouble();
			}
		}

		public override void SetBulge(int index, double value)
		{
			throw new Exception(Resources.StringTable.GetString(4050));
		}

		public override double ArcLength
		{
			get { throw new Exception(Resources.StringTable.GetString(4064)); }
		}

		public override Point2d Center
		{
			get { throw new Exception(Resources.StringTable.GetString(4078)); }
			set { throw new Exception(Resources.StringTable.GetString(4092)); }
		}

		public override double EndAngle
		{
			get { throw new Exception(Resources.StringTable.GetString(4106)); }
			set { throw new Exception(Resources.StringTable.GetString(4120)); }
		}

		public override double StartAngle
		{
			get { throw new Exception(Resources.StringTable.GetString(4134)); }
			set { throw new Exception(Resources.StringTable.GetString(4148)); }
		}

		public override double TotalAngle
		{
			get { throw new Exception(Resources.StringTable.GetString(4162)); }
		}

		public override double Radius
		{
			get { throw new Exception(Resources.StringTable.GetString(4176)); }
			set { throw new Exception(Resources.StringTable.GetString(4190)); }
		}

		public override int NumberOfLoops
		{
			get { throw new Exception(Resources.StringTable.GetString(4204)); }
		}

		public override AcadEntity Copy()
		{
			throw new Exception(Resources.StringTable.GetString(4218));
		}

		public override void Delete()
		{
			throw new Exception(Resources.StringTable.GetString(4232));
		}

		public override void Update()
		{
			throw new Exception(Resources.StringTable.GetString(4246));
		}

		public override Point2d[] DimPoint()
		{
			// The array is allocated before the exchange, so a failed reply still returns three
			// default points and never null.
			Point2d[] points = new Point2d[3];
			using (MappedFileStream stream = MappedFileStream.Create(Resources.StringTable.GetString(4260), 255L))
			{
				stream.WriteInt64(Hwnd);
				stream.Position = 0;
				// A zero reply means the lookup failed, so the three points stay at their defaults
				// rather than reading stale request bytes.
				if (AcadApption2.Send(21, 255) != 0)
				{
					points[0] = stream.ReadPoint2d();
					points[1] = stream.ReadPoint2d();
					points[2] = stream.ReadPoint2d();
				}
			}
			return points;
		}

		public override double DimRotation()
		{
			return AcadApption2.Get_Objest_String_Property<double>(new IntPtr(Hwnd), Resources.StringTable.GetString(4278));
		}

		public override void SetWidth(int segmentIndex, double startWidth, double endWidth)
		{
			throw new Exception(Resources.StringTable.GetString(4298));
		}
	}
}
