/*
 * Holds a declared type with a value, writes it as one parenthesized text record under a key, and
 * compares it with another type and value. Tag and numeric code come from the TypeCode: Boolean
 * and the numeric types up to Double give "isv", String gives "ist" with quoting, and a list of
 * such elements gives "isl". A null value, an empty list or any other type writes nothing.
 */
using System;
using System.Collections;
using System.Text;
using Microsoft.VisualBasic.CompilerServices;

namespace Grand
{
  internal class SettingsValue
  {
    internal Type PType;
    internal Object Value;
    
    public SettingsValue(Type t,object v)
    {
      PType = t;
      // Boolean settings go through the Visual Basic conversion, so a string or number given for
      // them is stored as a bool and is later written and compared as one.
      if(Type.GetTypeCode(t) == TypeCode.Boolean) v = Conversions.ToBoolean(v);
      Value = v;
    }
    
    /// <summary>
    /// Writes one element after a separating space. t is a TypeCode number: 3 to 14 (Boolean
    /// through Double) use ToString, and 18 (String) is quoted. Any other code leaves only the
    /// space.
    /// </summary>
    private void InString(int t,StringBuilder bf,object v)
    {
      bf.Append(' ');
      if(t >= 3 && t <= 14) {
        bf.Append(v.ToString());
        return;
      }
      if(t == 18) {
        bf.Append('"');
        String txt = v.ToString();
        if(txt != "") {
          for(int i = 0;i < txt.Length;i++) {
            // Embedded quotes are escaped with a backslash, and so is each backslash of a run
            // that comes before a quote or ends the text; other backslashes are not escaped.
            int j = i;
            while(j < txt.Length && txt[j] == '\\') j++;
            if(txt[i] == '"' || (j > i && (j == txt.Length || txt[j] == '"'))) bf.Append('\\');
            bf.Append(txt[i]);
          }
        }
        bf.Append('"');
        return;
      }
    }
    
    public void InString(string key,StringBuilder bf)
    {
      if(Value == null) return;
      byte tip = (byte)Type.GetTypeCode(PType);
      if(tip >= 3 && tip <= 14) {
        bf.Append("(isv ");
        bf.Append(key);
        bf.Append(' ');
        bf.Append(tip);
        bf.Append(' ');
        bf.Append(Value.ToString());
        bf.Append(')');
        return;
      }
      if(tip == 18) {
        bf.Append("(ist ");
        bf.Append(key);
        bf.Append(' ');
        bf.Append(tip);
        InString(tip,bf,Value);
        bf.Append(')');
        return;
      }
      // The list's code comes from the first element's runtime type, and every element is written
      // with that code. For example, a list of Int32 (code 9) is tagged 29.
      if(tip == 1 && Value is IList) {
        IList l = (IList)Value;
        if(l.Count > 0) {
          tip = (byte)Type.GetTypeCode(l[0].GetType());
          if((tip > 2 && tip < 15) || tip == 18) {
            bf.Append("(isl ");
            bf.Append(key);
            bf.Append(' ');
            bf.Append(tip + 20);
            foreach(object v in l) {
              InString(tip,bf,v);
            }
            bf.Append(')');
          }
        }
      }
    }
    public bool Alike(Type tp,object v)
    {
      // The declared types must be the same Type, so an Int32 value never matches an Int64 setting
      // even when the numbers are equal.
      if(tp != PType) return false;
      byte tip = (byte)Type.GetTypeCode(PType);
      if((tip >= 3 && tip <= 14) || tip == 18) return Value.Equals(v);
      if(tip == 1 && Value is IList && v is IList) {
        IList l = (IList)Value;
        IList lv = (IList)v;
        if(l.Count == lv.Count) {
          int i;
          for(i = 0;i < l.Count;i++) {
            if(!l[i].Equals(lv[i])) return false;
          }
          return true;
        }
      }
      return false;
    }
  }
}
