/*
 * Packs a grade, up to two diameters and a spacing into a one-byte and a four-byte field, and
 * converts the packed value to and from text. The low six bits of mJB hold the grade and its two
 * top bits hold the eighth bit of each diameter. mValue holds the spacing and the low seven bits
 * of both diameters. Every property reads or writes only its own bits through masks, so setters
 * can run in any order. Extract fills a fresh value through those setters, and the string
 * constructor, the implicit conversion and the type converter all parse through it.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Grand
{
  [TypeConverter(typeof (JB_2ZJ_JJConverter))]
  public struct JB_2ZJ_JJ
  {
    /// <summary>
    /// Bit 6 (64) holds the top bit of ZJ1 and bit 7 (128) the top bit of ZJ2, so diameter bytes up
    /// to 255 fit.
    /// </summary>
    private byte mJB;
    /// <summary>
    /// Bits 0–17 hold the spacing, bits 18–24 the low seven bits of ZJ1 and bits 25–31 those of
    /// ZJ2.
    /// </summary>
    private uint mValue;
    /// <summary>
    /// The grade, a 1-2 digit diameter, an optional second diameter after "-" and a 1-4 digit
    /// spacing after "@" (or the "・" the text is printed with), e.g. "C8@200", "C8-10・200".
    /// </summary>
    private static string JBZJ2JJ2_t = "(?<c>" + JB.Exp + ")(?<d>[0-9]{1,2})(-(?<f>[0-9]{1,2}))?[@・](?<g>[0-9]{1,4})";
    /// <summary>
    /// The pattern is not anchored, so Extract takes the first match found anywhere in a longer
    /// string.
    /// </summary>
    private static Regex JBZJ2JJ2_m = new Regex(JB_2ZJ_JJ.JBZJ2JJ2_t);

    /// <summary>
    /// Text that does not parse leaves both fields zero, which is the same as the default value.
    /// </summary>
    public JB_2ZJ_JJ(string txt)
    {
      JB_2ZJ_JJ? nullable = JB_2ZJ_JJ.Extract(ref txt, false);
      if (nullable.HasValue)
      {
        this.mJB = nullable.Value.mJB;
        this.mValue = nullable.Value.mValue;
      }
      else
      {
        this.mJB = (byte) 0;
        this.mValue = 0U;
      }
    }

    /// <summary>
    /// Masking the grade to six bits leaves the diameter top bits clear, so the ZJ1 and ZJ2 setters
    /// can set them.
    /// </summary>
    public JB_2ZJ_JJ(JB jb, ZJ zj1, ZJ zj2, int jj)
    {
      this.mJB = (byte) ((uint) jb.V & 63U);
      this.mValue = 0U;
      this.ZJ1 = zj1;
      this.ZJ2 = zj2;
      this.JJ = jj;
    }

    /// <summary>
    /// ZJ2 stays zero, which JBZJ2 and the string forms treat as having no second diameter.
    /// </summary>
    public JB_2ZJ_JJ(JB jb, ZJ zj1, int jj)
    {
      this.mJB = (byte) ((uint) jb.V & 63U);
      this.mValue = 0U;
      this.ZJ1 = zj1;
      this.JJ = jj;
    }

    /// <summary>
    /// Returns null for null, empty or non-matching text. With del set, the first match is cut from
    /// v, so a caller can take values out of one string in turn; otherwise v is unchanged.
    /// </summary>
    public static JB_2ZJ_JJ? Extract(ref string v, bool del = false)
    {
      JB_2ZJ_JJ? nullable1;
      if (v == null)
      {
        nullable1 = new JB_2ZJ_JJ?();
        return nullable1;
      }
      JB_2ZJ_JJ? nullable2;
      if (string.IsNullOrEmpty(v))
      {
        nullable2 = new JB_2ZJ_JJ?();
        return nullable2;
      }
      if (JB_2ZJ_JJ.JBZJ2JJ2_m.IsMatch(v))
      {
        Match match = JB_2ZJ_JJ.JBZJ2JJ2_m.Match(v);
        JB_2ZJ_JJ jb2ZjJj = new JB_2ZJ_JJ();
        jb2ZjJj.JB = (JB) match.Groups["c"].Value;
        jb2ZjJj.ZJ1 = (ZJ) float.Parse(match.Groups["d"].Value);
        // The second diameter is optional; when the group does not match its value is empty and
        // ZJ2 stays zero.
        if (match.Groups["f"].Value != "")
          jb2ZjJj.ZJ2 = (ZJ) float.Parse(match.Groups["f"].Value);
        jb2ZjJj.JJ = (int) Text.Val(match.Groups["g"].Value);
        if (del)
          v = JB_2ZJ_JJ.JBZJ2JJ2_m.Replace(v, "", 1);
        return new JB_2ZJ_JJ?(jb2ZjJj);
      }
      nullable2 = new JB_2ZJ_JJ?();
      return nullable2;
    }

    public JB_ZJ JBZJ1
    {
      get
      {
        return new JB_ZJ(this.JB, this.ZJ1);
      }
    }

    /// <summary>
    /// Falls back to ZJ1 when ZJ2 is zero, so a single-diameter value gives the same result as
    /// JBZJ1.
    /// </summary>
    public JB_ZJ JBZJ2
    {
      get
      {
        JB jb = this.JB;
        ZJ zj = this.ZJ2;
        ZJ zj1;
        if (!zj.IsZero)
          zj1 = this.ZJ2;
        else
          zj1 = this.ZJ1;
        return new JB_ZJ(jb, zj1);
      }
    }

    public JB JB
    {
      get
      {
        return (JB) ((int) this.mJB & 63);
      }
      set
      {
        // Keeps bits 6 and 7, which belong to the diameters, and replaces only the grade bits.
        this.mJB = (byte) ((uint) this.mJB & 192U | (uint) value.V & 63U);
      }
    }

    public ZJ ZJ1
    {
      get
      {
        // For example, a diameter byte of 200 is stored as 72 in bits 18–24 plus bit 6 of mJB;
        // this shifts 72 back out and ORs in 128 to give 200.
        int num = (int) this.mValue >> 18 & 127;
        if (((int) this.mJB & 64) > 0)
          num |= 128;
        ZJ zj = new ZJ();
        zj.V = (byte) num;
        return zj;
      }
      set
      {
        int num1 = (int) value.V;
        int num2;
        if ((num1 & 128) <= 0)
        {
          num2 = 0;
        }
        else
        {
          num2 = 64;
        }
        int num3 = num2;
        this.mJB = (byte) ((uint) this.mJB & 191U | (uint) num3);
        int num4 = num1 & 127;
        uint num5 = (uint) (num4 << 18);
        // The mask clears only bits 18–24, leaving the spacing and ZJ2 untouched.
        this.mValue = this.mValue & 4261675007U | num5;
      }
    }

    public ZJ ZJ2
    {
      get
      {
        int num = (int) this.mValue >> 25 & 127;
        if (((int) this.mJB & 128) > 0)
          num |= 128;
        ZJ zj = new ZJ();
        zj.V = (byte) num;
        return zj;
      }
      set
      {
        int num1 = (int) value.V;
        int num2;
        if ((num1 & 128) <= 0)
        {
          num2 = 0;
        }
        else
        {
          num2 = 128;
        }
        int num3 = num2;
        // sbyte.MaxValue (127) clears only bit 7 of mJB.
        this.mJB = (byte) ((uint) this.mJB & (uint) sbyte.MaxValue | (uint) num3);
        int num4 = num1 & 127;
        uint num5 = (uint) (num4 << 25);
        // The mask keeps bits 0–24, so only ZJ2's seven bits are replaced.
        this.mValue = this.mValue & 33554431U | num5;
      }
    }

    public int JJ
    {
      get
      {
        return (int) this.mValue & 262143;
      }
      // A negative spacing is made positive and anything over 9000 is capped. For example, -250
      // stores 250 and 12000 stores 9000.
      set
      {
        if (value < 0)
          value = -value;
        if (value > 9000)
          value = 9000;
        // The ulong mask clears only the low 18 bits; casting back to uint drops its upper half.
        this.mValue = (uint) (this.mValue & 18446744073709289472UL | (ulong) (uint) value);
      }
    }

    /// <summary>
    /// Uses the same grade for both diameters and passes ZJ2 as it is, even when zero; the spacing
    /// is dropped.
    /// </summary>
    public static explicit operator JB_2ZJ(JB_2ZJ_JJ j)
    {
      return new JB_2ZJ(j.JB, j.ZJ1, j.JB, j.ZJ2);
    }

    /// <summary>
    /// Returns an empty string when there is no first diameter, so a default value prints as an
    /// empty string.
    /// </summary>
    public override string ToString()
    {
      string str1 = this.JBZJString(true);
      if (str1 == "")
        return "";
      return str1 + this.JJString();
    }

    /// <summary>
    /// isABC selects the grade's ToString text and false selects its RepString form; "-" and the
    /// second diameter are added only when that diameter is non-zero.
    /// </summary>
    public string JBZJString(bool isABC)
    {
      JB jb = this.JB;
      ZJ zj1 = this.ZJ1;
      ZJ zj2 = this.ZJ2;
      if (zj1.IsZero)
        return "";
      string str1 = !isABC ? jb.RepString : jb.ToString();
      string str2 = str1 + zj1.ToString();
      if (!zj2.IsZero)
        str2 = str2 + "-" + zj2.ToString();
      return str2;
    }

    public string RepString
    {
      get
      {
        JB jb = this.JB;
        ZJ zj1 = this.ZJ1;
        ZJ zj2 = this.ZJ2;
        if (zj1.IsZero)
          return "";
        string str1 = jb.RepString + zj1.ToString();
        if (!zj2.IsZero)
          str1 = str1 + "-" + zj2.ToString();
        return str1 + this.JJString();
      }
    }

    /// <summary>
    /// Zero spacing gives an empty string; otherwise the spacing follows "・", which the parser also
    /// accepts.
    /// </summary>
    public string JJString()
    {
      int num = this.JJ;
      if (num == 0)
        return "";
      return "・" + num;
    }

    /// <summary>
    /// Byte 0 is mJB and bytes 1–4 are mValue in BitConverter's machine byte order; the byte-array
    /// constructor reads this layout back.
    /// </summary>
    public byte[] GetBytes()
    {
      byte[] numArray = new byte[5];
      numArray[0] = this.mJB;
      byte[] bytes = BitConverter.GetBytes(this.mValue);
      Array.Copy(bytes, 0, numArray, 1, bytes.Length);
      return numArray;
    }

    /// <summary>
    /// Needs at least five bytes; both fields are copied raw, with no range checks.
    /// </summary>
    public JB_2ZJ_JJ(byte[] bs)
    {
      this.mJB = bs[0];
      this.mValue = BitConverter.ToUInt32(bs, 1);
    }

    /// <summary>
    /// Text that does not parse converts to the default value instead of throwing.
    /// </summary>
    public static implicit operator JB_2ZJ_JJ(string v)
    {
      JB_2ZJ_JJ? nullable = JB_2ZJ_JJ.Extract(ref v, false);
      if (nullable.HasValue)
        return nullable.Value;
      return new JB_2ZJ_JJ();
    }

    /// <summary>
    /// Compares the packed fields, so values are equal only when the grade, both diameters and the
    /// spacing all match.
    /// </summary>
    public static bool operator ==(JB_2ZJ_JJ j1, JB_2ZJ_JJ j2)
    {
      if ((int) j1.mJB == (int) j2.mJB)
        return (int) j1.mValue == (int) j2.mValue;
      return false;
    }

    public static bool operator !=(JB_2ZJ_JJ j1, JB_2ZJ_JJ j2)
    {
      if ((int) j1.mJB == (int) j2.mJB)
        return (int) j1.mValue != (int) j2.mValue;
      return true;
    }

    public override bool Equals(object obj)
    {
      if (obj is JB_2ZJ_JJ)
        return this == (JB_2ZJ_JJ) obj;
      return false;
    }

    public override int GetHashCode()
    {
      return this.mJB.GetHashCode() ^ this.mValue.GetHashCode();
    }
  }
}
