/*
 * Pairs a grade and one diameter, held as a JB_ZJ, with a 16-bit spacing, and parses text made of
 * a grade, a diameter, "@" or "・", and a spacing. Extract, the string constructor and the implicit
 * conversion all use the regex built in the static constructor. Write and Read keep the order
 * grade, diameter, spacing. The explicit conversion to JB_2ZJ_JJ repeats the diameter as the
 * second one.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Grand
{
  [TypeConverter(typeof (JB_ZJ_JJConverter))]
  public struct JB_ZJ_JJ : IFileObject
  {
    private JB_ZJ mJB;
    /// <summary>
    /// The regex allows at most four spacing digits, so any parsed spacing fits in 16 bits.
    /// </summary>
    private ushort mJJ;
    private static string JBZJJJ_t;
    private static Regex JBZJJJ_m;

    public void Write(IWriteObject f)
    {
      this.mJB.Write(f);
      f.WriteUInt16(this.mJJ);
    }

    /// <summary>
    /// Reads in the order Write uses: the JB_ZJ parts, then a UInt16 spacing.
    /// </summary>
    public void Read(IReadObject f)
    {
      this.mJB = new JB_ZJ();
      this.mJB.Read(f);
      this.mJJ = f.ReadUInt16();
    }

    public JB_ZJ_JJ(string txt)
    {
      JB_ZJ_JJ? nullable = JB_ZJ_JJ.Extract(ref txt, false);
      if (nullable.HasValue)
      {
        this.mJB = nullable.Value.mJB;
        this.mJJ = nullable.Value.mJJ;
      }
      else
      {
        this.mJB = new JB_ZJ();
        this.mJJ = (ushort) 0;
      }
    }

    /// <summary>
    /// Unlike JB_2ZJ_JJ, a grade and diameter without a spacing do not match and give null; del
    /// removes the first match from v.
    /// </summary>
    public static JB_ZJ_JJ? Extract(ref string v, bool del = false)
    {
      JB_ZJ_JJ? nullable1;
      if (string.IsNullOrEmpty(v))
      {
        nullable1 = new JB_ZJ_JJ?();
        return nullable1;
      }
      JB_ZJ_JJ? nullable2;
      if (JB_ZJ_JJ.JBZJJJ_m.IsMatch(v))
      {
        Match match = JB_ZJ_JJ.JBZJJJ_m.Match(v);
        JB_ZJ_JJ jbZj1 = new JB_ZJ_JJ();
        JB jb = (JB) match.Groups["c"].Value;
        ZJ zj = (ZJ) float.Parse(match.Groups["d"].Value);
        JB_ZJ jbZj2 = new JB_ZJ(jb, zj);
        jbZj1.mJB = jbZj2;
        // The group has at most four digits (up to 9999), so ushort.Parse cannot overflow here.
        jbZj1.mJJ = ushort.Parse(match.Groups["f"].Value);
        if (del)
          v = JB_ZJ_JJ.JBZJJJ_m.Replace(v, "", 1);
        return new JB_ZJ_JJ?(jbZj1);
      }
      nullable2 = new JB_ZJ_JJ?();
      return nullable2;
    }

    public JB_ZJ JBZJ
    {
      get
      {
        return this.mJB;
      }
    }

    public JB JB
    {
      get
      {
        return this.mJB.JB;
      }
      set
      {
        this.mJB.JB = value;
      }
    }

    public ZJ ZJ
    {
      get
      {
        return this.mJB.ZJ;
      }
      set
      {
        this.mJB.ZJ = value;
      }
    }

    public int JJ
    {
      get
      {
        return (int) this.mJJ;
      }
      // Unlike JB_2ZJ_JJ.JJ, nothing is clamped; the cast keeps only the low 16 bits.
      set
      {
        this.mJJ = (ushort) value;
      }
    }

    public static explicit operator JB_ZJ(JB_ZJ_JJ j)
    {
      return j.mJB;
    }

    /// <summary>
    /// Passes the diameter as both ZJ1 and ZJ2, so the result prints a second diameter equal to the
    /// first. Spacings over 9000 are capped by JB_2ZJ_JJ.JJ; for example, 9500 becomes 9000.
    /// </summary>
    public static explicit operator JB_2ZJ_JJ(JB_ZJ_JJ j)
    {
      return new JB_2ZJ_JJ(j.JB, j.ZJ, j.ZJ, j.JJ);
    }

    /// <summary>
    /// Returns empty when either the diameter or the spacing is zero, whereas RepString needs only
    /// a non-zero diameter.
    /// </summary>
    public override string ToString()
    {
      if ((int) this.mJB.ZJ == 0 || (int) this.mJJ == 0)
        return "";
      return this.mJB.ToString() + this.JJString();
    }

    public string RepString
    {
      get
      {
        JB jb = this.JB;
        ZJ zj = this.ZJ;
        if (zj.IsZero)
          return "";
        string str1 = jb.RepString + zj.ToString();
        return str1 + this.JJString();
      }
    }

    public string JJString()
    {
      int num = this.JJ;
      if (num == 0)
        return "";
      return "・" + num;
    }

    public static implicit operator JB_ZJ_JJ(string v)
    {
      JB_ZJ_JJ? nullable = JB_ZJ_JJ.Extract(ref v, false);
      if (nullable.HasValue)
        return nullable.Value;
      return new JB_ZJ_JJ();
    }

    /// <summary>
    /// Equal only when grade, diameter and spacing all match; the first two are compared with JB_ZJ
    /// equality.
    /// </summary>
    public static bool operator ==(JB_ZJ_JJ j1, JB_ZJ_JJ j2)
    {
      if (j1.mJB == j2.mJB)
        return (int) j1.mJJ == (int) j2.mJJ;
      return false;
    }

    public static bool operator !=(JB_ZJ_JJ j1, JB_ZJ_JJ j2)
    {
      if (!(j1.mJB != j2.mJB))
        return (int) j1.mJJ != (int) j2.mJJ;
      return true;
    }

    public override bool Equals(object obj)
    {
      if (obj is JB_ZJ_JJ)
        return this == (JB_ZJ_JJ) obj;
      return false;
    }

    public override int GetHashCode()
    {
      return this.mJB.GetHashCode() ^ this.mJJ.GetHashCode();
    }

    static JB_ZJ_JJ()
    {
      // Unlike JB_2ZJ_JJ, there is no second diameter and the spacing group is required.
      // The spacing follows "@" (or the "・" the text is printed with), e.g. "C14@150".
      JB_ZJ_JJ.JBZJJJ_t = "(?<c>" + JB.Exp + ")(?<d>[0-9]{1,2})([@・](?<f>[0-9]{1,4}))";
      JB_ZJ_JJ.JBZJJJ_m = new Regex(JB_ZJ_JJ.JBZJJJ_t);
    }
  }
}
