/*
 * Defines two IFileObject structs and a TypeConverter that turn beam-ring values into display
 * text, parse them back out of text with a lazily built cached Regex, and write or read them field
 * by field. BeamRachel keeps one JB and one ZJ, while BeamRing wraps a JB_2ZJ and adds a byte
 * counter. Extract accepts text and returns null when nothing matches. The implicit string
 * conversion and BeamRingConverter both call BeamRing.Extract and fall back to a default BeamRing.
 */
using System;
using System.Windows.Forms;


namespace Grand
{
    #region ビームリング構造体
    public struct BeamRachel : IFileObject
    {
        public JB JB;
        public ZJ ZJ;
        public ushort JJ1;          //選択グループ
        public ushort JJ2;          //配置グループ

        public JB_ZJ JZ
        {
            get { return new JB_ZJ( JB, ZJ );  }
        }

        public string RepString
        {
            get
            {
                // Text is empty when either part is zero; otherwise JJ2 is shown only when
                // positive, after a literal "1", so JJ1=3 with JJ2=5 gives "◇315" and JJ2=0 gives
                // "◇3".
                if( ZJ == 0 || JB == 0 ) return "";
                else return "□" + JB.RepString + ZJ.ToString() + "◇" + JJ1 + ( JJ2 > 0 ? "1" + JJ2 : "" );
            }
        }

        #region コンストラクタ
        public BeamRachel( JB jb, ZJ zj, int jj )
        {
            JB = jb;
            ZJ = zj;
            // Both group fields get the same value, so jj=2 renders as "◇212" rather than "◇2".
            JJ2 = JJ1 = (ushort)jj;
        }

        public BeamRachel( JB jb, ZJ zj, int jj1, int jj2 )
        {
            JB = jb;
            ZJ = zj;
            JJ1 = (ushort)jj1;
            JJ2 = (ushort)jj2;
        }
        #endregion

        public override string ToString()
        {
            if( ZJ == 0 || JB == 0 ) return "";
            else return "□" + JB.ToString() + ZJ.ToString() + "◇" + JJ1 + ( JJ2 > 0 ? "1" + JJ2 : "" );
        }

        public static bool operator == ( BeamRachel j1 , BeamRachel j2 )
        {
            // Equality needs JZ, JJ1 and JJ2 all to match; != is its exact negation.
            return j1.JZ == j2.JZ && j1.JJ1 == j2.JJ1 && j1.JJ2 == j2.JJ2;
        }

        public static bool operator != ( BeamRachel j1 , BeamRachel j2 )
        {
            return j1.JZ != j2.JZ || j1.JJ1 != j2.JJ1 || j1.JJ2 != j2.JJ2;
        }

        internal static readonly string Exp = string.Format( Resources.StringTable.GetString(0x2206), Grand.JB.Exp, Grand.ZJ.Exp, Resources.StringTable.GetString(0x2268) );
        internal static System.Text.RegularExpressions.Regex ExpRegex = null;
        public static BeamRachel? Extract( ref string txt , bool del = false )
        {
            // The Regex is compiled on first use and then reused for every later call.
            if( ExpRegex == null ) ExpRegex = new System.Text.RegularExpressions.Regex( Exp );
            if( ExpRegex.IsMatch( txt ) )
            {
                System.Text.RegularExpressions.Match match_ = ExpRegex.Match( txt );
                // Groups are read by position: 1 and 2 hold the two parts, 4 holds JJ1, and 7 is
                // optional, giving JJ2 = 0 when empty.
                JB jb_ = (JB)match_.Groups[1].Value;
                ZJ zj_ = (ZJ)float.Parse( match_.Groups[2].Value );
                int jj_1 = int.Parse( match_.Groups[4].Value );
                int jj_2 = ( match_.Groups[7].Value == "" ? 0 : int.Parse( match_.Groups[7].Value ) );
                // With del set, only the first match is replaced, and txt is rewritten through the
                // ref parameter.
                if( del ) txt = ExpRegex.Replace( txt, Resources.StringTable.GetString(0x2200), 1 );
                return new BeamRachel( jb_ , zj_ , jj_1 , jj_2 );
            }
            else return null;
        }

        public void Write( IWriteObject f )
        {
            // Field order here must match Read exactly: JJ1, JJ2, JB, ZJ.
            f.WriteUInt16( JJ1 );
            f.WriteUInt16( JJ2 );
            JB.Write( f );
            ZJ.Write( f );
        }

        public void Read( IReadObject f )
        {
            JJ1 = f.ReadUInt16();
            JJ2 = f.ReadUInt16();
            JB = (JB)f.ReadObject<Grand.JB>();
            ZJ = (ZJ)f.ReadObject<Grand.ZJ>();
        }
    }

    [System.ComponentModel.TypeConverter(typeof(BeamRingConverter))]
    public struct BeamRing : IFileObject
    {
        internal JB_2ZJ mJbzj;
        internal ushort mJJ1;
        internal ushort mJJ2;
        internal byte mZI;

        /// <summary>
        /// Casting to ushort drops high bits in an unchecked context, so 70000 is stored as 4464.
        /// </summary>
        public int JJ1 { get { return mJJ1; } set { mJJ1 = (ushort)value; } }         //選択グループ
        public int JJ2 { get { return mJJ2; } set { mJJ2 = (ushort)value; } }         //配置グループ
        public JB_2ZJ JbZj { get { return mJbzj; } }
        public int Zhi { get { return mZI; } }

        public string RepString
        {
            get
            {
                string txt = mJbzj.RepString;
                // An empty JB_2ZJ text makes the whole result empty, so no group or counter text
                // is appended.
                if( txt == "" ) return txt;
                txt += "◇" + mJJ1;
                if( mJJ2 > 0 ) txt += "1" + mJJ2;
                // The counter is always appended here, even when it holds its Extract default of
                // 2.
                txt += "◆" + mZI + "ｽｷﾏ";
                return txt;
            }
        }

        internal static readonly string Exp = JB_2ZJ.Exp+Resources.StringTable.GetString(0x230A);
        internal static System.Text.RegularExpressions.Regex ExpRegex = null;
        public static BeamRing? Extract( ref string txt , bool del = false )
        {
            if( ExpRegex == null ) ExpRegex = new System.Text.RegularExpressions.Regex( Exp );
            if( ExpRegex.IsMatch( txt ) )
            {
                var ret = new BeamRing();
                System.Text.RegularExpressions.Match match_ = ExpRegex.Match( txt );
                JB jb_ = match_.Groups[Resources.StringTable.GetString(0x2292)].Value;
                ZJ zj_ = float.Parse( match_.Groups[Resources.StringTable.GetString(0x2298)].Value );
                // The second JB and ZJ start as copies of the first and are replaced only when
                // their optional groups matched.
                JB jb2_ = jb_;
                ZJ zj2_ = zj_;
                if( match_.Groups[Resources.StringTable.GetString(0x229E)].Value != "" )
                {
                    jb2_ = (JB)match_.Groups[Resources.StringTable.GetString(0x22A4)].Value;
                }
                if( match_.Groups[Resources.StringTable.GetString(0x22AA)].Value != "" )
                {
                    zj2_ = float.Parse( match_.Groups[Resources.StringTable.GetString(0x22B0)].Value );
                }
                ret.mJbzj = new JB_2ZJ( jb_ , zj_ , jb2_ , zj2_ );
                ret.mJJ1 = ushort.Parse( match_.Groups[Resources.StringTable.GetString(0x22B6)].Value );
                // Missing optional groups default JJ2 to 0 and mZI to 2.
                ret.mJJ2 = ( match_.Groups[Resources.StringTable.GetString(0x22BC)].Value != "" ? ushort.Parse( match_.Groups[Resources.StringTable.GetString(0x22C2)].Value ) : (ushort)0 );
                ret.mZI = ( match_.Groups[Resources.StringTable.GetString(0x22C8)].Value != "" ? byte.Parse( match_.Groups[Resources.StringTable.GetString(0x22CE)].Value ) : (byte)2 );
                // As in BeamRachel.Extract, del removes only the first match from txt.
                if( del ) txt = ExpRegex.Replace( txt, Resources.StringTable.GetString(0x22D4), 1 );
                return ret;
            }
            else return null;
        }

        public static implicit operator BeamRing ( string v )
        {
            // Text that does not match yields default(BeamRing), whose mZI is 0, not the 2 that
            // Extract supplies.
            var n = BeamRing.Extract( ref v );
            if( n.HasValue ) return n.Value;
            else return new BeamRing();
        }

        public override string ToString()
        {
            string txt = mJbzj.ToString();
            if( txt == "" ) return txt;
            txt += "◇" + mJJ1;
            if( mJJ2 > 0 ) txt += "1" + mJJ2;
            txt += "◆" + mZI + Resources.StringTable.GetString(0x22EC);
            return txt;
        }

        //z（〜表記）以外
        public string BZString()
        {
            // A zero JJ1 hides all of this text, whatever JJ2 and mZI hold.
            if( mJJ1 == 0 ) return "";
            string txt = "◇" + mJJ1;
            if( mJJ2 > 0 ) txt += "1" + mJJ2;
            // The counter appears only above 2, so the Extract default is left out: JJ1=4, JJ2=0,
            // mZI=3 gives "◇4◆3" plus the resource suffix.
            if( mZI > 2 ) txt += "◆" + mZI + Resources.StringTable.GetString(0x2304);
            return txt;
        }

        public void Write( IWriteObject f )
        {
            // Read must consume fields in this same order: JJ1, JJ2, mZI, then the JB_2ZJ.
            f.WriteUInt16( mJJ1 );
            f.WriteUInt16( mJJ2 );
            f.WriteByte( mZI );
            mJbzj.Write( f );
        }

        public void Read( IReadObject f )
        {
            mJJ1 = f.ReadUInt16();
            mJJ2 = f.ReadUInt16();
            mZI = (byte)f.ReadByte();
            mJbzj = (JB_2ZJ)f.ReadObject<Grand.JB_2ZJ>();
        }
    }

    public class BeamRingConverter : System.ComponentModel.TypeConverter
    {
        public BeamRingConverter()
        {
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Values that are not strings, and strings with no match, both produce
            // default(BeamRing) instead of an exception.
            if( value is string )
            {
                string txt = (string)value;
                var n = BeamRing.Extract( ref txt );
                if( n.HasValue ) return n.Value;
            }
            return new BeamRing();
        }
    }
    #endregion
}
