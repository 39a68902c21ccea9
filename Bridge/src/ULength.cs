/*
 * Holds a whole-number length or a range of two, where a zero in either half means only the other
 * is set. Arithmetic fills a zero half from its partner, works pair by pair and folds equal halves
 * back to one value.
 */
using System;
using System.Text.RegularExpressions;
using Grand;
using static System.Math;

namespace Bridge
{
	struct ULength : IFileObject
	{
		private uint mLen1;
		private uint mLen2;

		internal ULength(int v1, int v2)
		{
			mLen1 = (uint)v1;
			mLen2 = (uint)v2;
		}

		internal ULength(int v)
		{
			mLen1 = (uint)v;
			mLen2 = 0;
		}

		public bool IsZero => mLen1 == 0 && mLen2 == 0;

		/// <summary>
		/// True for a single length: equal halves or either half zero, so a zero value counts too.
		/// </summary>
		public bool IsOne => (mLen1 == mLen2 || mLen1 == 0) || mLen2 == 0;

		internal int this[int i]
		{
			get { return (int)(i == 0 ? mLen1 : mLen2); }
		}

		internal int Max => (int)Math.Max(mLen1 ,mLen2);

		/// <summary>
		/// A zero half means a single length, so Min falls back to Max instead of returning 0.
		/// </summary>
		internal int Min => mLen1 == 0 || mLen2 == 0 ? Max : (int)Math.Min(mLen1, mLen2);

		
		public static ULength ZERO;

		public static implicit operator ULength(int v)
		{
			return new ULength(v);
		}
		/// <summary>
		/// Drops the second half: the range (120,150) converts to 120.
		/// </summary>
		public static implicit operator int(ULength v)
		{
			return (int)(v.mLen1);
		}

		public static explicit operator ULength(double v)
		{
			return new ULength((int)v);
		}

		public static explicit operator double(ULength v)
		{
			return v.mLen1;
		}

		public static bool operator ==(ULength j1, ULength j2)
		{
			return j1.mLen1 == j2.mLen1 && j1.mLen2 == j2.mLen2;
		}

		public static bool operator !=(ULength j1, ULength j2)
		{
			return j1.mLen1 != j2.mLen1 || j1.mLen2 != j2.mLen2;
		}

		public override bool Equals(object obj)
		{
			if(!(obj is ULength))
			{
				return false;
			}
			var Q = (ULength)obj;
			return Q == this;
		}

		public override int GetHashCode()
		{
			return mLen1.GetHashCode() ^ mLen2.GetHashCode();
		}

		/// <summary>
		/// Example: (100,0) + (10,20) fills a to 100,100 and gives (110,120); (100,0) + (50,0)
		/// gives 150,150, which folds to (150,0).
		/// </summary>
		public static ULength operator +(ULength a, ULength b)
		{
			var a1 = (int)(a.mLen1 == 0 ? a.mLen2 : a.mLen1);
			var a2 = (int)(a.mLen2 == 0 ? a.mLen1 : a.mLen2);
			var b1 = (int)(b.mLen1 == 0 ? b.mLen2 : b.mLen1);
			var b2 = (int)(b.mLen2 == 0 ? b.mLen1 : b.mLen2);
			a1 += b1;
			a2 += b2;
			if(a1 == a2)
			{
				a2 = 0;
			}
			return new ULength(a1, a2);
		}

		public static ULength operator -(ULength a, ULength b)
		{
			var a1 = (int)(a.mLen1 == 0 ? a.mLen2 : a.mLen1);
			var a2 = (int)(a.mLen2 == 0 ? a.mLen1 : a.mLen2);
			var b1 = (int)(b.mLen1 == 0 ? b.mLen2 : b.mLen1);
			var b2 = (int)(b.mLen2 == 0 ? b.mLen1 : b.mLen2);
			a1 -= b1;
			a2 -= b2;
			if(a1 == a2)
			{
				a2 = 0;
			}
			return new ULength(a1, a2);
		}

		public static ULength operator +(ULength a, int b)
		{
			return a + (ULength)b;
		}

		public static ULength operator -(ULength a, int b)
		{
			return a - (ULength)b;
		}

		/// <summary>
		/// Scales each half separately and truncates toward zero, so (15,25) * 0.5 gives (7,12).
		/// </summary>
		public static ULength operator *(ULength a, double b)
		{
			return new ULength((int)(a.mLen1 * b), (int)(a.mLen2 * b));
		}

		public static ULength operator /(ULength a, double b)
		{
			return new ULength((int)(a.mLen1 / b), (int)(a.mLen2 / b));
		}

		/// <summary>
		/// Writes mLen1 then mLen2; Read takes them back in the same order.
		/// </summary>
		public void Write(IWriteObject f)
		{
			f.WriteUInt32(mLen1);
			f.WriteUInt32(mLen2);
		}

		public void Read(IReadObject f)
		{
			mLen1 = f.ReadUInt32();
			mLen2 = f.ReadUInt32();
		}


		public static ULength? Extract(string txt, int unit = 0)
		{
			if(string.IsNullOrEmpty(txt)) return null;
			// Takes the first run of digits, an optional -, + or ~, then optional digits; the
			// separator is not kept, so the second number is the upper half whichever sign came
			// between.
			var Q = new Regex(@"([0-9]+)([-+~]?)([0-9]*)");
			if(!Q.IsMatch(txt)) return null;
			var M = Q.Match(txt);
			var v1 = Text.Val(M.Groups[1].Value);
			var v2 = Text.Val(M.Groups[3].Value);
			// Unit 0 keeps values as typed; any other unit multiplies by unit*10, so "12~15" with
			// unit 1 becomes (120,150).
			var u = unit == 0 ? 1 : unit * 10;
			var l1 = (int)Round(v1 * u);
			var l2 = (int)Round(v2 * u);
			var L = new ULength(l1, l2);
			if(L.IsZero) return null;
			return L;
		}

		public string ToString(int unit)
		{
			var l1 = (int)(mLen1 < 0 ? 0 : mLen1);
			var l2 = (int)(mLen2 < 0 ? 0 : mLen2);
			if(l1 == 0 && l2 == 0)
			{
				return "";
			}
			else if(l1 == l2 || l2 == 0)
			{
				return Text.ToUnitString(l1 + "", unit);
			}
			else if(l1 == 0)
			{
				return Text.ToUnitString(l2 + "", unit);
			}
			return Text.ToUnitString(l1 + "", unit) + "~" + Text.ToUnitString(l2 + "", unit);
		}

		public override string ToString()
		{
			var l1 = (int)(mLen1 < 0 ? 0 : mLen1);
			var l2 = (int)(mLen2 < 0 ? 0 : mLen2);
			// Empty for zero, one number when the halves match or one is zero, else "a~b", so
			// (120,150) gives "120~150".
			if(l1 == 0 && l2 == 0)
			{
				return "";
			}
			else if(l1 == l2 || l2 == 0)
			{
				return l1 + "";
			}
			else if(l1 == 0)
			{
				return l2 + "";
			}
			return l1 + "~" + l2;
		}
	}
}
