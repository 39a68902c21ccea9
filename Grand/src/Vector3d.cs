/*
 * Provides a 3D vector of doubles. * gives the dot product (also with a Point3d), % gives the
 * cross product, and / gives scaling or a component-ratio sum, with near-zero divisors giving 0.
 * Transform and Rotate hand the work to Matrax3d.
 */
using System;

namespace Grand
{
  public struct Vector3d
  {
    public double X, Y, Z;

    public static Vector3d ZERO, XAxis, YAxis, ZAxis;

    static Vector3d()
    {
      ZERO = new Vector3d(0,0,0);
      XAxis = new Vector3d(1,0,0);
      YAxis = new Vector3d(0,1,0);
      ZAxis = new Vector3d(0,0,1);
    }

    public Vector3d(double x,double y,double z)
    {
      X = x;
      Y = y;
      Z = z;
    }
    
    public static double operator *(Vector3d n,Vector3d v)
    {
      return n.X * v.X + n.Y * v.Y + n.Z * v.Z;
    }
    
    public static double operator *(Vector3d n,Point3d v)
    {
      return n.X * v.X + n.Y * v.Y + n.Z * v.Z;
    }
    
    public static Vector3d operator *(Vector3d n,double v)
    {
      return new Vector3d(n.X * v,n.Y * v,n.Z * v);
    }
    
    /// <summary>
    /// Sums the ratios and skips any whose divisor is within 1e-16 of zero. For example,
    /// (6,4,2)/(3,0,1) gives 2+0+2 = 4.
    /// </summary>
    public static double operator /(Vector3d n,Vector3d v)
    {
      double x,y,z;
      if(Math.Abs(v.X) <= 1e-16) x = 0; else x = n.X / v.X;
      if(Math.Abs(v.Y) <= 1e-16) y = 0; else y = n.Y / v.Y;
      if(Math.Abs(v.Z) <= 1e-16) z = 0; else z = n.Z / v.Z;
      return x + y + z;
    }
    
    /// <summary>
    /// A divisor within 1e-16 of zero gives the zero vector.
    /// </summary>
    public static Vector3d operator /(Vector3d n,double v)
    {
      double x,y,z;
      if(Math.Abs(v) <= 1e-16) z = 0; else z = n.Z / v;
      if(Math.Abs(v) <= 1e-16) y = 0; else y = n.Y / v;
      if(Math.Abs(v) <= 1e-16) x = 0; else x = n.X / v;
      return new Vector3d(x,y,z);
    }
    
    /// <summary>
    /// Right-handed cross product: XAxis % YAxis gives ZAxis.
    /// </summary>
    public static Vector3d operator %(Vector3d n,Vector3d v)
    {
      return new Vector3d(n.Y * v.Z - n.Z * v.Y,n.Z * v.X - n.X * v.Z,n.X * v.Y-n.Y * v.X);
    }
    
    public static Vector3d operator +(Vector3d n,Vector3d v)
    {
      return new Vector3d(n.X + v.X,n.Y + v.Y,n.Z + v.Z);
    }
    
    public static Vector3d operator -(Vector3d n,Vector3d v)
    {
      return new Vector3d(n.X - v.X,n.Y - v.Y,n.Z - v.Z);
    }
    
    public static bool operator ==(Vector3d n,Vector3d v)
    {
      return n.X == v.X ? n.Y == v.Y ? n.Z == v.Z : false ? true : false : false ? true : false;
    }
    
    public static bool operator !=(Vector3d n,Vector3d v)
    {
      return !(n == v);
    }
    
    public double Length()
    {
      return Math.Sqrt(X * X + Y * Y + Z * Z);
    }
    
    public double LengthSqrd()
    {
      return X * X + Y * Y + Z * Z;
    }
    
    public bool isZero()
    {
      return X == 0 ? Y == 0 ? Z == 0 : false : false ? true : false;
    }
    
    /// <summary>
    /// Components are divided by the largest magnitude before squaring, so very large or very small
    /// vectors neither overflow nor underflow. A zero vector stays zero.
    /// </summary>
    public Vector3d Normal()
    {
      double max = 0;
      if(Math.Abs(X) > max) max = Math.Abs(X);
      if(Math.Abs(Y) > max) max = Math.Abs(Y);
      if(Math.Abs(Z) > max) max = Math.Abs(Z);
      if(max == 0) return new Vector3d(0,0,0);
      double x = X / max;
      double y = Y / max;
      double z = Z / max;
      double den = Math.Sqrt(x * x + y * y + z * z);
      if(den == 0) return new Vector3d(0,0,0);
      den = 1 / den;
      return new Vector3d(x * den,y * den,z * den);
    }

    public double Angle(Vector3d v)
    {
      if(isZero() || v.isZero()) return 0;
      double len = Length() * v.Length();
      // Result in [0, π]; either vector zero gives 0. A cosine rounded past ±1 is clamped to that
      // range before Acos.
      return Math.Acos(Math.Max(-1.0,Math.Min(1.0,(X * v.X + Y * v.Y + Z * v.Z) / len)));
    }
    
    public Vector3d Transform(Matrax3d m)
    {
      return m * this;
    }

    /// <summary>
    /// Drops Z.
    /// </summary>
    public Vector2d To2d()
    {
      return new Vector2d(X, Y);
    }

    public Vector3d R()
    {
      return new Vector3d(-X,-Y,-Z);
    }
    
    public static Vector3d operator -(Vector3d v)
    {
      return new Vector3d(-v.X,-v.Y,-v.Z);
    }

    /// <summary>
    /// Builds a rotation matrix from v and a with Matrax3d.CreateRotate and applies it to this
    /// vector.
    /// </summary>
    public Vector3d Rotate(Vector3d v,double a)
    {
      return Matrax3d.CreateRotate(v,a) * this;
    }
  }
}
