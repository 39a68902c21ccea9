/*
 * Block gathers the fields of one entry, adds lengths and markers through a MiddleExplain it
 * creates on demand, and turns itself into a Hashtable of short keys through GetData. GetData
 * consumes the transient parts it reports: the tips, BH and the two end points are cleared once
 * added, so each is reported by only one call. TypePoint holds a type string with optional integer
 * lengths and flattens them into the string arrays stored under pt1 and pt2.
 */
using System;
using System.Collections.Generic;

namespace Grand
{
    class Block
    {
        internal string GJM;
        internal string BZ;
        internal string BH;
        internal JB_2ZJ JBZJ;
        internal int SL;
        internal int JSL;
        internal TypePoint SPoint;
        internal TypePoint EPoint;
        internal int Length;
        internal MiddleExplain Points;
        internal string ExtraData;
        internal List<string> Texts;
        internal string TypeString;
        /// <summary>
        /// Returns null when isErr finds the block incomplete; otherwise only non-empty string
        /// fields are added, while jbh and sl are always present.
        /// </summary>
        internal System.Collections.Hashtable GetData()
        {
            if (isErr())
            {
                return null;
            }
            var ret = new System.Collections.Hashtable();
            if (ExtraData != "")
            {
                ret.Add("cd", ExtraData);
            }
            if (GJM != "")
            {
                ret.Add("gjm", GJM);
            }
            if (TypeString != "")
            {
                ret.Add("typ", TypeString);
            }
            ret.Add("jbh", JBZJ.ToString());
            // SL is followed by a full-width parenthesis and JSL only when JSL exceeds 1, so SL=3,
            // JSL=2 gives "3（2" while JSL=1 gives "3".
            ret.Add("sl", SL + (JSL <= 1 ? "" : "（" + JSL));
            if (BZ != "")
            {
                ret.Add("bz", BZ);
            }
            if (Texts.Count > 0)
            {
                ret.Add("tips", Texts.ToArray());
                Texts.Clear();
            }
            // With BH set, Points gets a throwaway local for both refs, so this method adds no pt1
            // or pt2 and SPoint and EPoint keep their values for a later call.
            if (BH != "")
            {
                ret.Add("bh", BH);
                BH = "";
                TypePoint p = null;
                Points.GetData(ret, ref p, ref p);
                return ret;
            }
            Points.GetData(ret, ref SPoint, ref EPoint);
            if (SPoint!=null)
            {
                ret.Add("pt1", SPoint.Data);
                SPoint = null;
            }
            if (EPoint != null)
            {
                ret.Add("pt2", EPoint.Data);
                EPoint = null;
            }
            return ret;
        }
        private bool isErr()
        {
            // A block counts as incomplete with an empty JBZJ, a zero SL, or neither Points nor a
            // BH.
            if (JBZJ.IsEmpty || SL == 0 || (Points == null && BH == ""))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Both overloads recreate Points if it was set to null, since the constructor already
        /// creates one.
        /// </summary>
        internal void AddLength(Tuple<int, int> len)
        {
            if (Points == null)
            {
                Points = new MiddleExplain();
            }
            Points.AddLength(len);
        }
        internal void AddLength(int len1, int len2)
        {
            if (Points == null)
            {
                Points = new MiddleExplain();
            }
            Points.AddLength(new Tuple<int, int>(len1, len2));
        }
        internal void AddJentou(string typ, int len)
        {
            if (Points == null)
            {
                Points = new MiddleExplain();
            }
            Points.AddJentou(typ, len);
        }
        internal void AddText(string txt)
        {
            if (string.IsNullOrWhiteSpace(txt))
            {
                return;
            }
            Texts.Add(txt);
        }
        public Block()
        {
            GJM = "";
            BZ = "";
            BH = "";
            Points = new MiddleExplain();
            ExtraData = "";
            Texts = new List<string>(1);
            TypeString = "";
        }
    }
    class TypePoint
    {
        private string m_type;
        private int[] m_lens;
        internal string Types
        {
            get { return m_type; }
        }
        internal TypePoint(string t, params int[] ls)
        {
            m_type = t;
            if (ls != null && ls.Length > 0)
            {
                m_lens = ls;
            }
        }
        internal string[] Data
        {
            get
            {
                // A point built without lengths yields just its type, e.g. new TypePoint("丝")
                // gives ["丝"], while ("A", 5, 10) gives ["A","5","10"].
                if (m_lens == null || m_lens.Length == 0)
                {
                    return new string[1] { m_type };
                }
                var ret = new string[m_lens.Length + 1];
                ret[0] = m_type;
                for (int i = 0; i < m_lens.Length; i++)
                {
                    ret[i + 1] = m_lens[i].ToString();
                }
                return ret;
            }
        }
        internal bool IsShi()
        {
            // An empty type is compared with "" before the first character is checked.
            return m_type == "" || m_type[0] == '套' || m_type[0] == '丝' || m_type == "比例";
        }
    }
}
