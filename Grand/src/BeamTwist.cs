/*
 * Holds a beam twist annotation as a count, a flag byte and a JB_ZJ value in a packed struct.
 * Extract parses the first bracketed twist in a string into these fields and can also remove it
 * from the string. RepString and ToString build text from the same fields. Write and Read store
 * the fields in a fixed order, so the two must change together.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Grand
{
	/// <summary>
	/// Pack = 1 with Size = 8 fixes the struct's size at eight bytes whatever the fields add up to.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, Size = 8)]
	public struct BeamTwist : IFileObject
	{
        /// <summary>
        /// Flag bits: bit 0 is read by IsN and bit 1 by IsSL. Any other bits are cleared as soon as
        /// either flag is set to false.
        /// </summary>
        private byte mJJ;

        private UInt16 mSL;

        JB_ZJ mJB;

        /// <summary>
        /// The optional N may come before the JB text or after the optional ZJ part. Both positions
        /// use the group name N, so Extract only checks whether that group captured anything.
        /// </summary>
        internal readonly static string Exp1 = @"\[\s*(扭)?\s*(?<N>n|N)?\s*(?<JB>" + JB.Exp + @")\s*(?<ZJ>" + ZJ.Exp2 + @")?\s*(?<N>n|N)?\s*\]";

        /// <summary>
        /// Same as Exp1, but N is allowed only before the JB text.
        /// </summary>
        internal readonly static string Exp2 = @"\[\s*(扭)?\s*(?<N>n|N)?\s*(?<JB>" + JB.Exp + @")\s*(?<ZJ>" + ZJ.Exp2 + @")?\s*\]";

        internal readonly static string Exp = @"(" + Exp1 + "|" + Exp2 + ")";

        /// <summary>
        /// Built on the first Extract call and reused afterwards.
        /// </summary>
        internal static Regex ExpRegex = null;

		public JB_ZJ JZ
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mJB; }
        }

        public int SL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mSL; }
        }

        public string RepString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A zero count gives no text at all, whatever the flags and JB_ZJ hold.
                if (this.mSL == 0)
                {
                    return "";
                }
                string s = (!this.IsN) ? "[扭" : "[扭N";
                // With IsSL set, the count follows the prefix directly; otherwise it goes after
                // the JB_ZJ text as SL plus the count. For example, IsN true, IsSL false and count
                // 3 give "[扭N" + JB text + "SL3".
                if (this.IsSL)
                {
                    s = s + this.mSL.ToString();
                }
                s = s + this.mJB.RepString;
                if (!this.IsSL)
                {
                    s = s + "SL" + this.mSL;
                }
                return s;
            }
        }

        public bool IsN
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (this.mJJ & 0x1) > 0; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == true)
                {
                    this.mJJ = (byte)(this.mJJ | 0x1);
                }
                else
                {
                    // Keeps only bit 1, so turning N off leaves just the IsSL flag.
                    this.mJJ = (byte)(this.mJJ & 0x2);
                }
            }
        }

        public bool IsSL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (this.mJJ & 0x2) > 0; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == true)
                {
                    this.mJJ = (byte)(this.mJJ | 0x2);
                }
                else
                {
                    // Keeps only bit 0, so turning SL off leaves just the IsN flag.
                    this.mJJ = (byte)(this.mJJ & 0x1);
                }
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BeamTwist? Extract(ref string txt, bool del = false)
		{
			if (ExpRegex == null)
            {
                ExpRegex = new Regex(Exp);
            }
			// Returns null when nothing matches; otherwise only the first match is used.
			if (ExpRegex.IsMatch(txt))
			{
				BeamTwist tw = new BeamTwist();
				Match mt = ExpRegex.Match(txt);
				char c = mt.Groups["N"].Value.Length > 0 ? mt.Groups["N"].Value[0] : '\0';
				if (c == 'N' || c == 'n')
				{
					tw.IsN = true;
				}
				// An SL2 capture marks the count as written before the JB text and takes priority
				// over SL1. UInt16.Parse throws for values above 65535.
				if (mt.Groups["SL2"].Value != "")
                {
                    tw.IsSL = true;
                    tw.mSL = UInt16.Parse(mt.Groups["SL2"].Value);
                }
				Grand.JB jb = (Grand.JB)mt.Groups["JB"].Value;
				// JB comes from an explicit conversion of the captured string and ZJ from the
				// parsed float; a missing ZJ part becomes ZJ.NONE.
				Grand.ZJ zj = mt.Groups["ZJ"].Value != "" ? (Grand.ZJ)float.Parse(mt.Groups["ZJ"].Value) : Grand.ZJ.NONE;
				tw.mJB = new JB_ZJ(jb, zj);
				// SL1 supplies the count only when SL2 did not, and IsSL then stays false.
				if (!tw.IsSL && mt.Groups["SL1"].Value != "")
                {
                    tw.mSL = UInt16.Parse(mt.Groups["SL1"].Value);
                }
				if (del)
                {
                    // Removes only the first match, which is the one that was parsed.
                    txt = ExpRegex.Replace(txt, "", 1);
                }
				return tw;
			}
			return null;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
		{
            if (this.mSL == 0)
            {
                return "";
            }
            // Same layout as RepString but without the opening bracket, using JB_ZJ.ToString for
            // the middle.
            string s = (!this.IsN) ? "扭" : "扭N";
            if (this.IsSL)
            {
                s = s + this.mSL.ToString();
            }
            s = s + this.mJB.ToString();
            if (!this.IsSL)
            {
                s = s + "SL" + this.mSL;
            }
            return s;
		}

        #region IFileObject成员

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(IWriteObject f)
        {
            // Fields go out as count, flags, then JB_ZJ, and Read consumes them in this same
            // order.
            f.WriteUInt16(this.mSL);
            f.WriteByte(this.mJJ);
            this.mJB.Write(f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Read(IReadObject f)
        {
            this.mSL = f.ReadUInt16();
            this.mJJ = (byte)f.ReadByte();
            this.mJB = f.ReadObject<JB_ZJ>();
        }

        #endregion
    }
}
