/*
 * Provides value types for 2D and 3D vectors in double precision. Operators give the dot product
 * (*), the cross product (%), scaling, and a component-ratio sum (/). Division by anything within
 * 1e-16 of zero gives 0 instead of infinity. A 2D vector can be read from text through an implicit
 * string cast or through the TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Grand
{
  [TypeConverter(typeof(Vector2dConverter))]
  public struct Vector2d
  {
    public double X, Y;

    public static Vector2d ZERO, XAxis, YAxis, Angle45, Angle135;

    static Vector2d()
    {
      ZERO = new Vector2d(0,0);
      XAxis = new Vector2d(1,0);
      YAxis = new Vector2d(0,1);
      Angle45 = new Vector2d(Math.PI / 4);
      // This is Angle45 turned 90° counterclockwise, so it is (−√½, √½).
      Angle135 = new Vector2d(-Angle45.Y,Angle45.X);
    }

    public Vector2d(double x,double y)
    {
      X = x;
      Y = y;
    }
    
    public Vector2d(double a)
    {
      X = Math.Cos(a);
      Y = Math.Sin(a);
    }
    
    public static double operator *(Vector2d n,Vector2d v)
    {
      return n.X * v.X + n.Y * v.Y;
    }

    public static Vector2d operator *(Vector2d n,double v)
    {
      return new Vector2d(n.X * v,n.Y * v);
    }

    public static Vector2d operator *(double v,Vector2d n)
    {
      return new Vector2d(n.X * v,n.Y * v);
    }
    
    /// <summary>
    /// Sums the component ratios and drops any ratio whose divisor is near zero. For example,
    /// (6,4)/(3,0) gives 2+0 = 2, and (6,4)/(3,2) gives 2+2 = 4.
    /// </summary>
    public static double operator /(Vector2d n,Vector2d v)
    {
      double x,y;
      if(Math.Abs(v.X) <= 1e-16) x = 0; else x = n.X / v.X;
      if(Math.Abs(v.Y) <= 1e-16) y = 0; else y = n.Y / v.Y;
      return x+y;
    }
    
    /// <summary>
    /// A near-zero divisor gives the zero vector, not infinities.
    /// </summary>
    public static Vector2d operator /(Vector2d n,double v)
    {
      double x,y;
      if(Math.Abs(v) <= 1e-16) y = 0; else y = n.Y / v;
      if(Math.Abs(v) <= 1e-16) x = 0; else x = n.X / v;
      return new Vector2d(x,y);
    }
    
    public Point2d ToPoint()
    {
      return new Point2d(X,Y);
    }
    
    /// <summary>
    /// Returns the z part of the 3D cross product. It is positive when v lies counterclockwise of
    /// n.
    /// </summary>
    public static double operator %(Vector2d n,Vector2d v)
    {
      return n.X * v.Y - n.Y * v.X;
    }

    /// <summary>
    /// The Z component of the 3D operand is ignored.
    /// </summary>
    public static Vector2d operator +(Vector2d n,Vector3d v)
    {
      return new Vector2d(n.X + v.X,n.Y + v.Y);
    }
    public static Vector2d operator +(Vector2d n,Vector2d v)
    {
      return new Vector2d(n.X + v.X,n.Y + v.Y);
    }

    public static Vector2d operator -(Vector2d n,Vector3d v)
    {
      return new Vector2d(n.X - v.X,n.Y - v.Y);
    }
    
    public static Vector2d operator -(Vector2d n,Vector2d v)
    {
      return new Vector2d(n.X - v.X,n.Y - v.Y);
    }
    
    public static bool operator ==(Vector2d n,Vector2d v)
    {
      return n.X == v.X ? n.Y == v.Y : false ? true : false;
    }
    
    public static bool operator !=(Vector2d n,Vector2d v)
    {
      return !(n == v);
    }
    
    public double Length()
    {
      return Math.Sqrt(X * X + Y * Y);
    }
    
    public double LengthSqrd()
    {
      return X * X + Y * Y;
    }
    
    public bool isZero()
    {
      return X == 0 ? Y == 0 : false ? true : false;
    }
    
    /// <summary>
    /// Components are first divided by the largest magnitude so that squaring cannot overflow. For
    /// example, (3e200, 4e200) becomes (0.75, 1), den is 1.25, and the result is (0.6, 0.8).
    /// </summary>
    public Vector2d Normal()
    {
      double max = 0;
      if(Math.Abs(X) > max) max = Math.Abs((double)X);
      if(Math.Abs(Y) > max) max = Math.Abs((double)Y);
      if(max == 0) return new Vector2d(0,0);
      double x = X/max;
      double y = Y/max;
      double tX = x, tY = y,den = tX * tX + tY * tY;
      den = Math.Sqrt(den);
      if(den == 0) return new Vector2d(0,0);
      den = 1/den;
      return new Vector2d(x * den,y * den);
    }

    public Vector2d R()
    {
      return new Vector2d(-X,-Y);
    }
    
    public static Vector2d operator -(Vector2d v)
    {
      return new Vector2d(-v.X,-v.Y);
    }
    
    public double Angle()
    {
      return Math.Atan2(Y,X);
    }
    
    public double Angle(Vector2d v)
    {
      if(isZero() || v.isZero()) return 0;
      double len = Length() * v.Length();
      // Unsigned angle in [0, π]; either vector zero gives 0. Rounding can push the cosine just
      // past ±1, so it is clamped to that range before Acos.
      return Math.Acos(Math.Max(-1.0,Math.Min(1.0,(X * v.X + Y * v.Y) / len)));
    }

    /// <summary>
    /// Same as Angle(v), but negative when v lies clockwise of this vector, giving a range of [−π,
    /// π]. Collinear vectors count as positive.
    /// </summary>
    public double SAngle(Vector2d v)
    {
      if(isZero() || v.isZero()) return 0;
      double len = Length() * v.Length();
      int s;
      if(X * v.Y - Y * v.X >= 0) s = 1; else s = -1;
      return Math.Acos(Math.Max(-1.0,Math.Min(1.0,(X * v.X + Y * v.Y) / len))) * s;
    }

    public Vector2d Rotate(double angle)
    {
      double co = Math.Cos(angle);
      double si = Math.Sin(angle);
      return new Vector2d(X * co - Y * si,X * si + Y * co);
    }
    
    public Vector2d Rotate(double co,double si)
    {
      return new Vector2d(X * co - Y * si,X * si + Y * co);
    }
    
    public Vector2d Rotate90()
    {
      return new Vector2d(-Y,X);
    }
    
    public Vector2d Rotate45()
    {
      // This is a 45° counterclockwise turn: cos and sin of 45° both equal √0.5.
      return new Vector2d(X - Y,X + Y) * Math.Sqrt(0.5);
    }

    /// <summary>
    /// Only the matrix entries V0, V1, V4 and V5 are used, so the other entries have no effect on
    /// the result.
    /// </summary>
    public Vector2d Transform(Matrax3d m)
    {
      return new Vector2d(X * m.V0+Y * m.V4,X * m.V1 + Y * m.V5);
    }

    public Vector3d To3d()
    {
      return new Vector3d(X, Y,0);
    }

    /// <summary>
    /// Keeps vectors with X &gt; 0 and flips the rest, except near-vertical ones (|Y| &gt; 0.9986),
    /// which are turned to point up. For example, (−1,0) becomes (1,0) and (0.05,−0.9987) becomes
    /// (−0.05,0.9987).
    /// </summary>
    public Vector2d Reading()
    {
      if(X > 0) {
        if(Y < 0 && Y < -.9986) return new Vector2d(-X,-Y);
          return new Vector2d(X,Y);
      }
      if(Y > 0 && Y > .9986) return new Vector2d(X,Y);
      return new Vector2d(-X,-Y);
    }
    
    public int Position(Vector2d v)
    {
      double cross = X * v.Y - Y * v.X;
      // A cross product within ±1e-15 counts as collinear (0). Otherwise 1 means v is
      // counterclockwise of this vector and −1 means clockwise.
      if(cross >= -1e-15 && cross <= 1e-15) return 0;
      if(cross > 0) return 1;
      return -1;
    }
    
    /// <summary>
    /// Scales v1+v2 so that its dot product with v1 turned clockwise, (v1.Y,−v1.X), equals 1. For
    /// example, v1=(1,0) and v2=(0,1) give a sum of (1,1) and a dot of −1, so the result is
    /// (−1,−1). When the dot is below 1e-8 it falls back to v1 turned 90° counterclockwise.
    /// </summary>
    public static Vector2d OffSet(Vector2d v1,Vector2d v2)
    {
      Vector2d v = v1 + v2;
      double co = new Vector2d(v1.Y,-v1.X) * v;
      if(Math.Abs(co) < 1e-8) return v1.Rotate90();
      co = 1/co;
      return v * co;
    }

    /// <summary>
    /// Returns 1 where the instance Reading keeps the vector and −1 where it flips it.
    /// </summary>
    public static int Reading(Vector2d n)
    {
      if(n.X > 0) {
        if(n.Y < 0 && n.Y < -.9986) return -1;
          return 1;
      }
      if(n.Y > 0 && n.Y > .9986) return 1;
      return -1;
    }
    
    public static implicit operator Vector2d(string txt)
    {
      Regex r = Point2d.GetExpRegex();
      if(r.IsMatch(txt)) {
        Match match = r.Match(txt);
        // double.Parse uses the current culture. A string that does not match the pattern gives
        // the zero vector.
        double x = double.Parse(match.Groups["x"].Value);
        double y = double.Parse(match.Groups["y"].Value);
        return new Vector2d(x,y);
      }
      return new Vector2d();
    }

    public static explicit operator Vectorf(Vector2d p)
    {
      return new Vectorf((float)p.X,(float)p.Y);
    }

    public static explicit operator Vector2d(Vectorf p)
    {
      return new Vector2d((double)p.X,(double)p.Y);
    }
    
    public override String ToString()
    {
      return X + "," + Y;
    }
  }

  public class Vector2dConverter : TypeConverter
  {
    public Vector2dConverter()
    {
    }
    public override bool CanConvertFrom(ITypeDescriptorContext context,Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context,sourceType);
    }
    public override object ConvertFrom(ITypeDescriptorContext context,System.Globalization.CultureInfo culture,object value)
    {
      if(value is string) {
        List<double> l = Text.ToDoubleS((string)value);
        if(l.Count > 1) return new Vector2d(l[0],l[1]);
      }
      return new Vector2d(0,0);
    }
  }
}
