/*
 * Drives point picking, entity selection and color lookup for the CAD application over two
 * channels. Desk and AcadUtility2 talk to a separate window through a named memory-mapped buffer.
 * Each call writes its inputs, rewinds Position to 0, and sends a message whose last argument is
 * the buffer size. On a non-zero reply it reads the results from offset 0 of the same buffer.
 * AcadUtility instead makes late-bound calls on the wrapped object and on a selection object made
 * by its document. Desk calls return null until Connect has stored a live window handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Grand.CAD
{
	/// <summary>
	/// Static channel to the window found by FindCAD. Every member shares the one Handle field.
	/// </summary>
	public static class Desk
	{
		/// <summary>
		/// Re-runs the window search on each call and overwrites Handle, so a call that finds
		/// nothing also clears an earlier connection.
		/// </summary>
		public static bool Connect()
		{
			Desk.Handle = Desk.FindCAD();
			return Desk.Handle != IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "EnumWindows")]
		private static extern bool EnumWindows(Desk.WNDENUMPROC lpEnumFunc, int lParam);

		[DllImport("user32.dll", EntryPoint = "GetClassNameW")]
		private static extern int GetClassNameW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpString, int nMaxCount);

		/// <summary>
		/// The API.IsWindow check makes a stored handle stop counting once that window is gone.
		/// Callers then get null until Connect is run again.
		/// </summary>
		private static bool IsHandle
		{
			get
			{
				return Desk.Handle != IntPtr.Zero && API.IsWindow(Desk.Handle);
			}
		}

		/// <summary>
		/// The 50-byte buffer holds two zero doubles (16 bytes), which take the slot the base-point
		/// overload fills with its point, followed by the prompt text.
		/// </summary>
		public static Point2d? GetPoint(string txt)
		{
			if (!Desk.IsHandle)
			{
				return null;
			}
			Point2d? result;
			using (MappedFileStream mappedFileStream = MappedFileStream.Create(".GetPoint类型-x0", 50L))
			{
				mappedFileStream.WriteDouble(0.0);
				mappedFileStream.WriteDouble(0.0);
				mappedFileStream.WriteText(txt);
				// Rewinding before the send makes the later ReadPoint2d start at offset 0, where
				// the inputs were written.
				mappedFileStream.Position = 0;
				// All four Desk requests use message 1029 and differ only in wParam (1 to 4). A
				// zero reply gives null.
				IntPtr intPtr = API.SendMessage(Desk.Handle, 1029, 1, 50);
				if (intPtr == IntPtr.Zero)
				{
					result = null;
				}
				else
				{
					result = new Point2d?(mappedFileStream.ReadPoint2d());
				}
			}
			return result;
		}

		/// <summary>
		/// Same exchange as GetPoint(string) but with wParam 2; the leading point slot carries pf
		/// instead of zeros.
		/// </summary>
		public static Point2d? GetPoint(Point2d pf, string txt)
		{
			if (!Desk.IsHandle)
			{
				return null;
			}
			Point2d? result;
			using (MappedFileStream mappedFileStream = MappedFileStream.Create(".GetPointBase-x0", 50L))
			{
				mappedFileStream.WritePoint2d(pf);
				mappedFileStream.WriteText(txt);
				mappedFileStream.Position = 0;
				IntPtr intPtr = API.SendMessage(Desk.Handle, 1029, 2, 50);
				if (intPtr == IntPtr.Zero)
				{
					result = null;
				}
				else
				{
					result = new Point2d?(mappedFileStream.ReadPoint2d());
				}
			}
			return result;
		}

		/// <summary>
		/// Request layout is one count byte (0 when values is null or empty), then for each filter
		/// its Int32 type code and its text. Reply layout is an Int32 count n followed by n Int64
		/// handles. Returns null when not connected, on a zero reply, or when n is 0 or negative,
		/// so it never returns an empty array.
		/// </summary>
		public static IntPtr[] SelectEntityS(AcadTypeValue[] values)
		{
			if (!Desk.IsHandle)
			{
				return null;
			}
			IntPtr[] array = null;
			// The buffer size is also passed as lParam. A reply of n handles uses 4 + 8n bytes;
			// for example, 100 handles take 804 bytes.
			using (MappedFileStream mappedFileStream = MappedFileStream.Create(".SelectValue-x0", 65535L))
			{
				if (values == null || values.Length == 0)
				{
					mappedFileStream.WriteByte(0);
				}
				else
				{
					mappedFileStream.WriteByte((byte)values.Length);
					for (int num = 0; num < values.Length; num = checked(num + 1))
					{
						mappedFileStream.WriteInt32(values[num].TypeCode);
						mappedFileStream.WriteText(values[num].Value);
					}
				}
				mappedFileStream.Position = 0;
				IntPtr intPtr = API.SendMessage(Desk.Handle, 1029, 3, 65535);
				if (intPtr != IntPtr.Zero)
				{
					int num2 = mappedFileStream.ReadInt32();
					if (num2 > 0)
					{
						array = new IntPtr[num2];
						int num3 = 0;
						while (num3 < num2)
						{
							// Each handle arrives as 64 bits; in a 32-bit process, new
							// IntPtr(long) throws for a value that does not fit.
							long num4 = mappedFileStream.ReadInt64();
							array[num3] = new IntPtr(num4);
							num3 = checked(num3 + 1);
						}
					}
				}
			}
			return array;
		}

		/// <summary>
		/// Sends the entity handle as an Int64 with wParam 4 and reads text back from the start of
		/// the 255-byte buffer. Returns null when not connected but an empty string on a zero
		/// reply, so callers can tell the two cases apart.
		/// </summary>
		public static string GetTextString(IntPtr e)
		{
			if (!Desk.IsHandle)
			{
				return null;
			}
			string result = "";
			using (MappedFileStream mappedFileStream = MappedFileStream.Create(".GetTextString-x0", 255L))
			{
				mappedFileStream.WriteInt64(e.ToInt64());
				mappedFileStream.Position = 0;
				IntPtr intPtr = API.SendMessage(Desk.Handle, 1029, 4, 255);
				if (intPtr != IntPtr.Zero)
				{
					result = mappedFileStream.ReadText();
				}
			}
			return result;
		}

		/// <summary>
		/// Walks the top-level windows with EnumWindows and stops at the first one whose class name
		/// starts with "AfxWnd", because the callback returns false there. Returns IntPtr.Zero when
		/// no window matches.
		/// </summary>
		internal static IntPtr FindCAD()
		{
			IntPtr ptr = IntPtr.Zero;
			StringBuilder sb = new StringBuilder(256);
			Desk.EnumWindows(delegate(IntPtr hWnd, int lParam)
			{
				// The one 256-character buffer is reused for every window, and each GetClassNameW
				// call replaces its contents before the prefix test.
				Desk.GetClassNameW(hWnd, sb, sb.Capacity);
				if (sb.ToString().StartsWith("AfxWnd"))
				{
					ptr = hWnd;
					return false;
				}
				return true;
			}, 0);
			return ptr;
		}

		/// <summary>
		/// Zero until Connect finds a window. IsHandle reads it, and every SendMessage uses it as
		/// the target.
		/// </summary>
		private static IntPtr Handle = IntPtr.Zero;

		private delegate bool WNDENUMPROC(IntPtr hWnd, int lParam);
	}

	/// <summary>
	/// Late-bound wrapper over the utility object. Its virtual members are the ones AcadUtility2
	/// replaces with buffer exchanges.
	/// </summary>
	public class AcadUtility : AcadObject
	{
		/// <summary>
		/// doc supplies the DeleteSele and CreateSelection calls that SelectEntityS and
		/// SelectByPolygon make.
		/// </summary>
		internal AcadUtility(AcadDocument doc, object obj) : base(obj)
		{
			this.Document = doc;
		}

		/// <summary>
		/// Passes Type.Missing as the base-point argument, so the late-bound GetPoint runs without
		/// one. Elements 0 to 2 of the result become X, Y and Z. A null result, or any exception
		/// (including one from indexing or conversion), gives null.
		/// </summary>
		public virtual Point3d? GetPoint(string Txt)
		{
			Point3d? result;
			try
			{
				object[] array = new object[]
				{
					Type.Missing,
					Txt
				};
				object value = this.GetObjectValue("GetPoint", array);
				if (value == null)
				{
					result = default(Point3d?);
				}
				else
				{
					Point3d value2 = default(Point3d);
					value2.X = Conversions.ToDouble(LateIndexGet(value, 0));
					value2.Y = Conversions.ToDouble(LateIndexGet(value, 1));
					value2.Z = Conversions.ToDouble(LateIndexGet(value, 2));
					result = new Point3d?(value2);
				}
			}
			catch
			{
				result = default(Point3d?);
			}
			return result;
		}

		/// <summary>
		/// Sends pf as a three-element double array for the base point. Otherwise it behaves like
		/// GetPoint(string), including turning every exception into null.
		/// </summary>
		public virtual Point3d? GetPoint(Point3d pf, string Txt)
		{
			Point3d? result;
			try
			{
				object obj = new double[]
				{
					pf.X,
					pf.Y,
					pf.Z
				};
				object[] array = new object[]
				{
					RuntimeHelpers.GetObjectValue(obj),
					Txt
				};
				object value = this.GetObjectValue("GetPoint", array);
				if (value == null)
				{
					result = default(Point3d?);
				}
				else
				{
					Point3d value2 = default(Point3d);
					value2.X = Conversions.ToDouble(LateIndexGet(value, 0));
					value2.Y = Conversions.ToDouble(LateIndexGet(value, 1));
					value2.Z = Conversions.ToDouble(LateIndexGet(value, 2));
					result = new Point3d?(value2);
				}
			}
			catch
			{
				result = default(Point3d?);
			}
			return result;
		}

		/// <summary>
		/// Collects points until a pick returns null. The first prompt has no base point, and each
		/// later one uses the previous point as its base. Because GetPoint is virtual, an override
		/// changes how each pick is made. If the first pick returns null, the list is empty.
		/// </summary>
		public virtual List<Point3d> GetPointS()
		{
			List<Point3d> list = new List<Point3d>();
			for (Point3d? point3d = this.GetPoint("提取多点"); point3d != null; point3d = this.GetPoint(point3d.Value, "指定下一点"))
			{
				list.Add(point3d.Value);
			}
			return list;
		}

		/// <summary>
		/// Returns 5 when the late-bound call hands back a picked entity, else 0.
		/// </summary>
		public virtual int GetEntity()
		{
			object obj = null;
			double[] parameter = new double[3];
			object obj2 = "提取对象";
			object[] array = new object[]
			{
				obj,
				parameter,
				obj2
			};
			bool[] array2 = new bool[]
			{
				true,
				true,
				false
			};
			// The flag array marks the first two arguments as by-ref, so the late-bound call may
			// write back into array[0] and array[1]; they are copied back to the locals.
			NewLateBinding.LateCall(this.cadObj, null, "GetEntity", array, null, null, array2, true);
			int num = 0;
			if (array2[0])
			{
				obj = RuntimeHelpers.GetObjectValue(array[0]);
			}
			if (array2[1])
			{
				parameter = (double[])Conversions.ChangeType(RuntimeHelpers.GetObjectValue(array[1]), typeof(double[]));
			}
			if (array2[2])
			{
				obj2 = RuntimeHelpers.GetObjectValue(array[2]);
			}
			if (obj != null)
			{
				num |= 5;
			}
			return num;
		}

		/// <summary>
		/// Calls Document.DeleteSele and then Document.CreateSelection, then calls SelectEntityS on
		/// the new object. The filters are split into parallel arrays, with short type codes and
		/// object values at matching indexes. A null values makes the call with no arguments; an
		/// empty array still passes two empty arrays.
		/// </summary>
		public virtual AcadSelectionSet SelectEntityS(AcadTypeValue[] values)
		{
			this.Document.DeleteSele();
			object value = this.Document.CreateSelection();
			if (values != null)
			{
				short[] array = new short[values.Length];
				object[] array2 = new object[values.Length];
				int num = 0;
				while (num < values.Length)
				{
					array[num] = values[num].TypeCode;
					array2[num] = values[num].Value;
					checked { ++num; }
				}
				object[] ptr = new object[]
				{
					array,
					array2
				};
				// The late-bound call's return value is discarded. The returned wrapper holds the
				// selection object the call was made on.
				NewLateBinding.LateCall(value, null, "SelectEntityS", ptr, null, null, null, true);
			}
			else
			{
				NewLateBinding.LateCall(value, null, "SelectEntityS", null, null, null, null, true);
			}
			return new AcadSelectionSet(value);
		}

		/// <summary>
		/// Uses the same document steps and filter arrays as SelectEntityS. mod is passed through
		/// unchanged as the first argument. When values is null, only mod and the point array are
		/// sent. A null pts throws at pts.Count, which runs after DeleteSele and CreateSelection.
		/// </summary>
		public virtual AcadSelectionSet SelectByPolygon(int mod, IList<Point2d> pts, AcadTypeValue[] values)
		{
			this.Document.DeleteSele();
			object value = this.Document.CreateSelection();
			// Each 2D point becomes an x, y, 0 triple, so n points need 3n slots; for example,
			// (1,2) and (3,4) give [1,2,0,3,4,0].
			double[] parameter = new double[pts.Count * 3];
			int num = 0;
			int num2 = 0;
			while (num2 < pts.Count)
			{
				parameter[num++] = pts[num2].X;
				parameter[num++] = pts[num2].Y;
				parameter[num++] = 0.0;
				checked { ++num2; }
			}
			if (values != null)
			{
				short[] array = new short[values.Length];
				object[] array2 = new object[values.Length];
				int num3 = 0;
				while (num3 < values.Length)
				{
					array[num3] = values[num3].TypeCode;
					array2[num3] = values[num3].Value;
					checked { ++num3; }
				}
				object[] ptr = new object[]
				{
					mod,
					parameter,
					array,
					array2
				};
				NewLateBinding.LateCall(value, null, "SelectByPolygon", ptr, null, null, null, true);
			}
			else
			{
				object[] array3 = new object[]
				{
					mod,
					parameter
				};
				NewLateBinding.LateCall(value, null, "SelectByPolygon", array3, null, null, null, true);
			}
			return new AcadSelectionSet(value);
		}

		/// <summary>
		/// Returns one more than the index of the IndexColors row nearest to the given color. Five
		/// exact colors return fixed numbers first, with black and white both giving 7; all other
		/// colors go through the distance search.
		/// </summary>
		public static int GetTrueColor(byte R, byte G, byte B)
		{
			if (R == 0 && G == 0 && B == 0)
			{
				return 7;
			}
			if (R == 255 && G == 255 && B == 255)
			{
				return 7;
			}
			if (R == 255 && G == 0 && B == 0)
			{
				return 1;
			}
			if (R == 0 && G == 255 && B == 0)
			{
				return 3;
			}
			if (R == 0 && G == 0 && B == 255)
			{
				return 5;
			}
			// Row 0 sets the starting best distance. Rows 1 to 254 are then compared, and an exact
			// match (distance 0) returns at once. Only a strictly smaller distance replaces the
			// best, so ties keep the earlier row, and rows past index 254 are never compared.
			int color = AcadUtility.getColor(0, R, G, B);
			int num = 0;
			int num2 = 1;
			while (num2 < 255)
			{
				int color2 = AcadUtility.getColor(num2, R, G, B);
				if (color2 == 0)
				{
					return checked(num2 + 1);
				}
				if (color2 < color)
				{
					color = color2;
					num = num2;
				}
				checked { ++num2; }
			}
			// If row 0 stays best the result is 1; a best row of 40 gives 41. Every path returns a
			// value from 1 to 255.
			return checked(num + 1);
		}

		/// <summary>
		/// Uses only R, G and B, so the alpha of color has no effect.
		/// </summary>
		public static int GetTrueColor(Color color)
		{
			return AcadUtility.GetTrueColor(color.R, color.G, color.B);
		}

		/// <summary>
		/// Squared Euclidean distance between row i and the given color. The byte subtractions
		/// happen in int and can be negative before squaring; for example, differences of 2, -8 and
		/// 0 give 4 + 64 + 0 = 68. The largest possible value, 3 × 255² = 195075, fits in int.
		/// </summary>
		private static int getColor(int i, byte R, byte G, byte B)
		{
			int num = (int)(AcadUtility.IndexColors[i, 0] - R);
			int num2 = (int)(AcadUtility.IndexColors[i, 1] - G);
			int num3 = (int)(AcadUtility.IndexColors[i, 2] - B);
			return num * num + num2 * num2 + num3 * num3;
		}

		/// <summary>
		/// Set by the constructor and null in AcadUtility2, whose overrides do not read it.
		/// </summary>
		private AcadDocument Document;

		/// <summary>
		/// Each row holds R, G and B bytes in that column order, as getColor reads them.
		/// GetTrueColor returns a row index plus one.
		/// </summary>
		private static byte[,] IndexColors = new byte[,]
		{
				{
					byte.MaxValue,
					0,
					0
				},
				{
					byte.MaxValue,
					byte.MaxValue,
					0
				},
				{
					0,
					byte.MaxValue,
					0
				},
				{
					0,
					byte.MaxValue,
					byte.MaxValue
				},
				{
					0,
					0,
					byte.MaxValue
				},
				{
					byte.MaxValue,
					0,
					byte.MaxValue
				},
				{
					byte.MaxValue,
					byte.MaxValue,
					byte.MaxValue
				},
				{
					128,
					128,
					128
				},
				{
					192,
					192,
					192
				},
				{
					byte.MaxValue,
					0,
					0
				},
				{
					byte.MaxValue,
					127,
					127
				},
				{
					204,
					0,
					0
				},
				{
					204,
					102,
					102
				},
				{
					153,
					0,
					0
				},
				{
					153,
					76,
					76
				},
				{
					127,
					0,
					0
				},
				{
					127,
					63,
					63
				},
				{
					76,
					0,
					0
				},
				{
					76,
					38,
					38
				},
				{
					byte.MaxValue,
					63,
					0
				},
				{
					byte.MaxValue,
					159,
					127
				},
				{
					204,
					51,
					0
				},
				{
					204,
					127,
					102
				},
				{
					153,
					38,
					0
				},
				{
					153,
					95,
					76
				},
				{
					127,
					31,
					0
				},
				{
					127,
					79,
					63
				},
				{
					76,
					19,
					0
				},
				{
					76,
					47,
					38
				},
				{
					byte.MaxValue,
					127,
					0
				},
				{
					byte.MaxValue,
					191,
					127
				},
				{
					204,
					102,
					0
				},
				{
					204,
					153,
					102
				},
				{
					153,
					76,
					0
				},
				{
					153,
					114,
					76
				},
				{
					127,
					63,
					0
				},
				{
					127,
					95,
					63
				},
				{
					76,
					38,
					0
				},
				{
					76,
					57,
					38
				},
				{
					byte.MaxValue,
					191,
					0
				},
				{
					byte.MaxValue,
					223,
					127
				},
				{
					204,
					153,
					0
				},
				{
					204,
					178,
					102
				},
				{
					153,
					114,
					0
				},
				{
					153,
					133,
					76
				},
				{
					127,
					95,
					0
				},
				{
					127,
					111,
					63
				},
				{
					76,
					57,
					0
				},
				{
					76,
					66,
					38
				},
				{
					byte.MaxValue,
					byte.MaxValue,
					0
				},
				{
					byte.MaxValue,
					byte.MaxValue,
					127
				},
				{
					204,
					204,
					0
				},
				{
					204,
					204,
					102
				},
				{
					153,
					153,
					0
				},
				{
					153,
					153,
					76
				},
				{
					127,
					127,
					0
				},
				{
					127,
					127,
					63
				},
				{
					76,
					76,
					0
				},
				{
					76,
					76,
					38
				},
				{
					191,
					byte.MaxValue,
					0
				},
				{
					223,
					byte.MaxValue,
					127
				},
				{
					153,
					204,
					0
				},
				{
					178,
					204,
					102
				},
				{
					114,
					153,
					0
				},
				{
					133,
					153,
					76
				},
				{
					95,
					127,
					0
				},
				{
					111,
					127,
					63
				},
				{
					57,
					76,
					0
				},
				{
					66,
					76,
					38
				},
				{
					127,
					byte.MaxValue,
					0
				},
				{
					191,
					byte.MaxValue,
					127
				},
				{
					102,
					204,
					0
				},
				{
					153,
					204,
					102
				},
				{
					76,
					153,
					0
				},
				{
					114,
					153,
					76
				},
				{
					63,
					127,
					0
				},
				{
					95,
					127,
					63
				},
				{
					38,
					76,
					0
				},
				{
					57,
					76,
					38
				},
				{
					63,
					byte.MaxValue,
					0
				},
				{
					159,
					byte.MaxValue,
					127
				},
				{
					51,
					204,
					0
				},
				{
					127,
					204,
					102
				},
				{
					38,
					153,
					0
				},
				{
					95,
					153,
					76
				},
				{
					31,
					127,
					0
				},
				{
					79,
					127,
					63
				},
				{
					19,
					76,
					0
				},
				{
					47,
					76,
					38
				},
				{
					0,
					byte.MaxValue,
					0
				},
				{
					127,
					byte.MaxValue,
					127
				},
				{
					0,
					204,
					0
				},
				{
					102,
					204,
					102
				},
				{
					0,
					153,
					0
				},
				{
					76,
					153,
					76
				},
				{
					0,
					127,
					0
				},
				{
					63,
					127,
					63
				},
				{
					0,
					76,
					0
				},
				{
					38,
					76,
					38
				},
				{
					0,
					byte.MaxValue,
					63
				},
				{
					127,
					byte.MaxValue,
					159
				},
				{
					0,
					204,
					51
				},
				{
					102,
					204,
					127
				},
				{
					0,
					153,
					38
				},
				{
					76,
					153,
					95
				},
				{
					0,
					127,
					31
				},
				{
					63,
					127,
					79
				},
				{
					0,
					76,
					19
				},
				{
					38,
					76,
					47
				},
				{
					0,
					byte.MaxValue,
					127
				},
				{
					127,
					byte.MaxValue,
					191
				},
				{
					0,
					204,
					102
				},
				{
					102,
					204,
					153
				},
				{
					0,
					153,
					76
				},
				{
					76,
					153,
					114
				},
				{
					0,
					127,
					63
				},
				{
					63,
					127,
					95
				},
				{
					0,
					76,
					38
				},
				{
					38,
					76,
					57
				},
				{
					0,
					byte.MaxValue,
					191
				},
				{
					127,
					byte.MaxValue,
					223
				},
				{
					0,
					204,
					153
				},
				{
					102,
					204,
					178
				},
				{
					0,
					153,
					114
				},
				{
					76,
					153,
					133
				},
				{
					0,
					127,
					95
				},
				{
					63,
					127,
					111
				},
				{
					0,
					76,
					57
				},
				{
					38,
					76,
					66
				},
				{
					0,
					byte.MaxValue,
					byte.MaxValue
				},
				{
					127,
					byte.MaxValue,
					byte.MaxValue
				},
				{
					0,
					204,
					204
				},
				{
					102,
					204,
					204
				},
				{
					0,
					153,
					153
				},
				{
					76,
					153,
					153
				},
				{
					0,
					127,
					127
				},
				{
					63,
					127,
					127
				},
				{
					0,
					76,
					76
				},
				{
					38,
					76,
					76
				},
				{
					0,
					191,
					byte.MaxValue
				},
				{
					127,
					223,
					byte.MaxValue
				},
				{
					0,
					153,
					204
				},
				{
					102,
					178,
					204
				},
				{
					0,
					114,
					153
				},
				{
					76,
					133,
					153
				},
				{
					0,
					95,
					127
				},
				{
					63,
					111,
					127
				},
				{
					0,
					57,
					76
				},
				{
					38,
					66,
					76
				},
				{
					0,
					127,
					byte.MaxValue
				},
				{
					127,
					191,
					byte.MaxValue
				},
				{
					0,
					102,
					204
				},
				{
					102,
					153,
					204
				},
				{
					0,
					76,
					153
				},
				{
					76,
					114,
					153
				},
				{
					0,
					63,
					127
				},
				{
					63,
					95,
					127
				},
				{
					0,
					38,
					76
				},
				{
					38,
					57,
					76
				},
				{
					0,
					63,
					byte.MaxValue
				},
				{
					127,
					159,
					byte.MaxValue
				},
				{
					0,
					51,
					204
				},
				{
					102,
					127,
					204
				},
				{
					0,
					38,
					153
				},
				{
					76,
					95,
					153
				},
				{
					0,
					31,
					127
				},
				{
					63,
					79,
					127
				},
				{
					0,
					19,
					76
				},
				{
					38,
					47,
					76
				},
				{
					0,
					0,
					byte.MaxValue
				},
				{
					127,
					127,
					byte.MaxValue
				},
				{
					0,
					0,
					204
				},
				{
					102,
					102,
					204
				},
				{
					0,
					0,
					153
				},
				{
					76,
					76,
					153
				},
				{
					0,
					0,
					127
				},
				{
					63,
					63,
					127
				},
				{
					0,
					0,
					76
				},
				{
					38,
					38,
					76
				},
				{
					63,
					0,
					byte.MaxValue
				},
				{
					159,
					127,
					byte.MaxValue
				},
				{
					51,
					0,
					204
				},
				{
					127,
					102,
					204
				},
				{
					38,
					0,
					153
				},
				{
					95,
					76,
					153
				},
				{
					31,
					0,
					127
				},
				{
					79,
					63,
					127
				},
				{
					19,
					0,
					76
				},
				{
					47,
					38,
					76
				},
				{
					127,
					0,
					byte.MaxValue
				},
				{
					191,
					127,
					byte.MaxValue
				},
				{
					102,
					0,
					204
				},
				{
					153,
					102,
					204
				},
				{
					76,
					0,
					153
				},
				{
					114,
					76,
					153
				},
				{
					63,
					0,
					127
				},
				{
					95,
					63,
					127
				},
				{
					38,
					0,
					76
				},
				{
					57,
					38,
					76
				},
				{
					191,
					0,
					byte.MaxValue
				},
				{
					223,
					127,
					byte.MaxValue
				},
				{
					153,
					0,
					204
				},
				{
					178,
					102,
					204
				},
				{
					114,
					0,
					153
				},
				{
					133,
					76,
					153
				},
				{
					95,
					0,
					127
				},
				{
					111,
					63,
					127
				},
				{
					57,
					0,
					76
				},
				{
					66,
					38,
					76
				},
				{
					byte.MaxValue,
					0,
					byte.MaxValue
				},
				{
					byte.MaxValue,
					127,
					byte.MaxValue
				},
				{
					204,
					0,
					204
				},
				{
					204,
					102,
					204
				},
				{
					153,
					0,
					153
				},
				{
					153,
					76,
					153
				},
				{
					127,
					0,
					127
				},
				{
					127,
					63,
					127
				},
				{
					76,
					0,
					76
				},
				{
					76,
					38,
					76
				},
				{
					byte.MaxValue,
					0,
					191
				},
				{
					byte.MaxValue,
					127,
					223
				},
				{
					204,
					0,
					153
				},
				{
					204,
					102,
					178
				},
				{
					153,
					0,
					114
				},
				{
					153,
					76,
					133
				},
				{
					127,
					0,
					95
				},
				{
					127,
					63,
					111
				},
				{
					76,
					0,
					57
				},
				{
					76,
					38,
					66
				},
				{
					byte.MaxValue,
					0,
					127
				},
				{
					byte.MaxValue,
					127,
					191
				},
				{
					204,
					0,
					102
				},
				{
					204,
					102,
					153
				},
				{
					153,
					0,
					76
				},
				{
					153,
					76,
					114
				},
				{
					127,
					0,
					63
				},
				{
					127,
					63,
					95
				},
				{
					76,
					0,
					38
				},
				{
					76,
					38,
					57
				},
				{
					byte.MaxValue,
					0,
					63
				},
				{
					byte.MaxValue,
					127,
					159
				},
				{
					204,
					0,
					51
				},
				{
					204,
					102,
					127
				},
				{
					153,
					0,
					38
				},
				{
					153,
					76,
					95
				},
				{
					127,
					0,
					31
				},
				{
					127,
					63,
					79
				},
				{
					76,
					0,
					19
				},
				{
					76,
					38,
					47
				},
				{
					51,
					51,
					51
				},
				{
					91,
					91,
					91
				},
				{
					132,
					132,
					132
				},
				{
					173,
					173,
					173
				},
				{
					214,
					214,
					214
				},
				{
					byte.MaxValue,
					byte.MaxValue,
					byte.MaxValue
				}
		};
	}

	/// <summary>
	/// Routes picks and selection through AcadApption2.Send and named mapped buffers instead of
	/// late binding. The base is built with a null document and a null object, so any base member
	/// not overridden here works on those nulls.
	/// </summary>
	public class AcadUtility2 : AcadUtility
	{
		internal AcadUtility2(AcadDocument2 doc) : base(null, null)
		{
			this.Doc = doc;
		}

		/// <summary>
		/// Writes a (0, 0) placeholder point and the prompt, then calls Send(14, 255). A non-zero
		/// reply means a 2D point is read from offset 0 and widened with To3d; otherwise the result
		/// is null.
		/// </summary>
		public override Point3d? GetPoint(string Txt)
		{
			using (MappedFileStream mappedFileStream = MappedFileStream.Create(".2GetPoint", 255L))
			{
				mappedFileStream.WritePoint2d(new Point2d(0.0, 0.0));
				mappedFileStream.WriteText(Txt);
				mappedFileStream.Position = 0;
				if (AcadApption2.Send(14, 255) != 0)
				{
					return new Point3d?(mappedFileStream.ReadPoint2d().To3d());
				}
			}
			return null;
		}

		/// <summary>
		/// pf goes through To2d, so only a Point2d reaches the buffer. The reply is handled as in
		/// GetPoint(string), using Send(15, 255).
		/// </summary>
		public override Point3d? GetPoint(Point3d pf, string Txt)
		{
			using (MappedFileStream mappedFileStream = MappedFileStream.Create(".2GetPointBase", 255L))
			{
				mappedFileStream.WritePoint2d(pf.To2d());
				mappedFileStream.WriteText(Txt);
				mappedFileStream.Position = 0;
				if (AcadApption2.Send(15, 255) != 0)
				{
					return new Point3d?(mappedFileStream.ReadPoint2d().To3d());
				}
			}
			return null;
		}

		/// <summary>
		/// Same loop as the base GetPointS with a different first prompt. Each pick goes through
		/// this class's buffer-based GetPoint overloads.
		/// </summary>
		public override List<Point3d> GetPointS()
		{
			List<Point3d> list = new List<Point3d>();
			for (Point3d? point3d = this.GetPoint("提取多个点"); point3d != null; point3d = this.GetPoint(point3d.Value, "指定下一点"))
			{
				list.Add(point3d.Value);
			}
			return list;
		}

		/// <summary>
		/// Always throws, and the message names SelectEntityS as the method to use instead.
		/// </summary>
		public override int GetEntity()
		{
			throw new Exception("无法获取对象，请使用SelectEntityS方法替代。");
		}

		/// <summary>
		/// The request layout matches Desk.SelectEntityS: a count byte, then for each filter an
		/// Int32 type code and its text; an empty array also writes a zero count. Unlike Desk, the
		/// handle count is the return value of Send(16, 255) rather than a field in the buffer, and
		/// the handles are read from offset 0. A zero reply gives a set built from null rather than
		/// null.
		/// </summary>
		public override AcadSelectionSet SelectEntityS(AcadTypeValue[] values)
		{
			AcadSelectionSet2 acadSelectionSet = new AcadSelectionSet2(null);
			using (MappedFileStream mappedFileStream = MappedFileStream.Create(".SelectEntityS-2x0", 255L))
			{
				if (values == null)
				{
					mappedFileStream.WriteByte(0);
				}
				else
				{
					mappedFileStream.WriteByte((byte)values.Length);
					for (int i = 0; i < values.Length; i = checked(i + 1))
					{
						mappedFileStream.WriteInt32(values[i].TypeCode);
						mappedFileStream.WriteText(values[i].Value);
					}
				}
				mappedFileStream.Position = 0;
				int num = AcadApption2.Send(16, 255);
				if (num != 0)
				{
					// The 255-byte buffer has room for 31 eight-byte handles (248 bytes).
					long[] array = new long[num];
					int num2 = 0;
					while (num2 < num)
					{
						array[num2] = mappedFileStream.ReadInt64();
						num2 = checked(num2 + 1);
					}
					acadSelectionSet = new AcadSelectionSet2(array);
				}
			}
			return acadSelectionSet;
		}

		/// <summary>
		/// Always throws, so this class offers no polygon selection.
		/// </summary>
		public override AcadSelectionSet SelectByPolygon(int mod, IList<Point2d> pts, AcadTypeValue[] values)
		{
			throw new Exception("SelectByPolygon不支持AutoCAD7.0以下版本。");
		}

		private AcadDocument2 Doc;
	}
}
