/*
 * Pairs a grade with one diameter, parsed from text by a pattern built from JB.Exp and ZJ.Exp. It
 * is stored either through IFileObject reads and writes or as two raw bytes. The regex is built on
 * the first Extract call. Write and Read must use the same grade-then-diameter order.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Grand
{
  [TypeConverter(typeof (JB_ZJConverter))]
  public struct JB_ZJ : IFileObject
  {
    /// <summary>
    /// Set once in the static constructor, with both sub-patterns wrapped in the named group tag.
    /// </summary>
    internal static readonly string Exp;
    internal static Regex ExpRegex;
    public JB JB;
    public ZJ ZJ;

    public JB_ZJ(JB jb, ZJ zj)
    {
      this.JB = jb;
      this.ZJ = zj;
    }

    public JB_ZJ(string txt)
    {
      JB_ZJ? nullable = JB_ZJ.Extract(ref txt, false);
      if (nullable.HasValue)
      {
        this.JB = nullable.Value.JB;
        this.ZJ = nullable.Value.ZJ;
      }
      else
      {
        this.JB = (JB) 0;
        this.ZJ = (ZJ) 0;
      }
    }

    public static JB_ZJ? Extract(ref string txt, bool del = false)
    {
      JB_ZJ? nullable1;
      if (txt == null)
      {
        nullable1 = new JB_ZJ?();
        return nullable1;
      }
      // Built lazily from Exp on first use and reused afterwards.
      if (JB_ZJ.ExpRegex == null)
        JB_ZJ.ExpRegex = new Regex(JB_ZJ.Exp);
      if (JB_ZJ.ExpRegex.IsMatch(txt))
      {
        Match match = JB_ZJ.ExpRegex.Match(txt);
        // Groups 1 and 2 are read by number as grade and diameter text, so they depend on how the
        // capture groups in JB.Exp and ZJ.Exp are numbered.
        JB jb = (JB) match.Groups[1].Value;
        ZJ zj = (ZJ) float.Parse(match.Groups[2].Value);
        // del removes only the first match from txt.
        if (del)
          txt = JB_ZJ.ExpRegex.Replace(txt, "", 1);
        return new JB_ZJ?(new JB_ZJ(jb, zj));
      }
      return new JB_ZJ?();
    }

    public static implicit operator JB_ZJ(string v)
    {
      JB_ZJ? nullable = JB_ZJ.Extract(ref v, false);
      if (nullable.HasValue)
        return nullable.Value;
      return new JB_ZJ();
    }

    public string RepString
    {
      get
      {
        return this.JB.RepString + this.ZJ.ToString();
      }
    }

    public override string ToString()
    {
      return this.JB.ToString() + this.ZJ.ToString();
    }

    public static bool operator ==(JB_ZJ j1, JB_ZJ j2)
    {
      if (j1.JB == j2.JB)
        return j1.ZJ == j2.ZJ;
      return false;
    }

    public static bool operator !=(JB_ZJ j1, JB_ZJ j2)
    {
      if (j1.JB == j2.JB)
        return j1.ZJ != j2.ZJ;
      return true;
    }

    public override bool Equals(object obj)
    {
      if (obj is JB_ZJ)
        return (JB_ZJ) obj == this;
      return false;
    }

    public override int GetHashCode()
    {
      return this.JB.GetHashCode() ^ this.ZJ.GetHashCode();
    }

    /// <summary>
    /// A value counts as empty when its diameter is not positive, whatever its grade.
    /// </summary>
    public bool IsEmpty
    {
      get
      {
        return (int) this.ZJ <= 0;
      }
    }

    /// <summary>
    /// Read takes the two parts back in this same order.
    /// </summary>
    public void Write(IWriteObject f)
    {
      this.JB.Write(f);
      this.ZJ.Write(f);
    }

    public void Read(IReadObject f)
    {
      this.JB = f.ReadObject<JB>();
      this.ZJ = f.ReadObject<ZJ>();
    }

    /// <summary>
    /// Stores the raw grade and diameter bytes; To reverses this.
    /// </summary>
    public byte[] GetBytes()
    {
      byte[] numArray = new byte[2];
      numArray[0] = this.JB.V;
      int index = 1;
      int num = (int) this.ZJ.V;
      numArray[index] = (byte) num;
      return numArray;
    }

    /// <summary>
    /// A null array or one shorter than two bytes yields the default value; bytes past the second
    /// are ignored.
    /// </summary>
    public static JB_ZJ To(byte[] bs)
    {
      JB_ZJ jbZj = new JB_ZJ();
      if (bs != null && bs.Length > 1)
      {
        jbZj.JB.V = bs[0];
        jbZj.ZJ.V = bs[1];
      }
      return jbZj;
    }

    static JB_ZJ()
    {
      JB_ZJ.Exp = string.Format("(?<tag>{0}{1})", JB.Exp, ZJ.Exp);
      JB_ZJ.ExpRegex = null;
    }
  }
}
