/*
 * Holds a named set of matching values as an untyped object array, where slot 0 picks the kind: 1
 * for main-bar (Z_Bar) data and 2 for GuJinData. Text builds a display label from the array.
 * SetObject copies the stored values onto each matching Z_Bar or GuJinData of a QuaveroT. Every
 * slot is read with a hard cast, so the array must hold exactly the types each branch expects.
 */
using Enchor;

namespace WallColumn
{
    public class PiPei
    {
        public string Name;
        object[] Data;
       public PiPei(string n,object [] obj)
        {
            Name = ""; Data = null;
            Name = n; Data = obj;
        }
        public string Text
        {
            get
            {
                string t = Name;
                if (Data != null)
                {
                    // For kind 1, slot 9 says whether the JB_ZJ in slot 8 is part of the key, and
                    // slot 7 chooses between check bars and main bars.
                    if ((int)Data[0] == 1)
                    {
                        t += "  之字筋 ";
                        if ((bool)Data[9])
                        {
                            t += ((JB_ZJ)Data[8]).ToString();
                        }
                        t += (bool)Data[7] ? "检查钢筋" : "主筋";
                        
                    }
                    else if ((int)Data[0] == 2)
                    {
                        t += " 钢筋数据";
                        // For kind 2, slots 6 and 7 are shown only when slot 8 is set, and slot 7
                        // only when it is positive.
                        if ((bool)Data[8])
                        {
                            t += " " + Data[6].ToString();
                            if ((int)Data[7] > 0) t += " " + Data[7].ToString();
                        }
                    }
                   
                }
                return t;
            }
        }
        public void SetObject(QuaveroT dy)
        {
            // A null array, or a kind other than 1 or 2, leaves the column unchanged.
            if (Data == null) return;
            if((int)Data[0]==1)
            {
                for (int i = 0; i < dy.Arcs.Count; i++) 
                {
                    SetZuJing(dy.Arcs[i]);
                }
            }
            else if((int)Data[0]==2)
            {
                for (int i = 0; i < dy.GuJinDataS.Count; i++) 
                {
                    SetGuJing(dy.GuJinDataS[i]);
                }
            }
        }
        void SetZuJing(Z_Bar z)
        {
            // Only bars whose isC equals slot 7 change, and when slot 9 is set their JBZJ must
            // also equal slot 8. Slots 1 to 3 are long, slots 4 and 5 are int, and the Joint in
            // slot 6 is copied only if slot 10 is set.
            if ((bool)Data[7] != z.isC) return;
            if ((bool)Data[9])
            {
                if (z.JBZJ != (JB_ZJ)Data[8]) return;
            }
            z.SY =(long) Data[1];
            z.CY = (long)Data[2];
            z.EY = (long)Data[3];
            z.TWG = (int)Data[4];
            z.BWG = (int)Data[5];
            Joint j = (Joint)Data[6];
            if ((bool)Data[10]) { z.Joint = j; }
        }
        void SetGuJing(GuJinData g)
        {
            // When JJ1 and JJ2 both equal slots 6 and 7, all five values are copied. Otherwise, if
            // slot 8 is false, only TY, LY and BY are copied, and JiShan gets TY minus LY
            // truncated, or 0 if that is below 50, not above JJ1, or above TY minus BY. For
            // example, TY 3000, LY 2800, BY 100 and JJ1 150 give 200.
            if(g.JJ1==(int)Data[6]&&g.JJ2==(int)Data[7])
            {
                g.TY = (double)Data[1];
                g.LY = (double)Data[2];
                g.Jm1Y = (double)Data[3];
                g.Jm2Y = (double)Data[4];
                g.BY = (double)Data[5];
            }
            else if(!(bool)Data[8])
            {
                g.TY = (double)Data[1];
                g.LY = (double)Data[2];
                g.BY = (double)Data[5];
                int j = (int)(g.TY - g.LY);
                if (j < 50) j = 0;
                if (j <= g.JJ1) j = 0;
                if (j > g.TY - g.BY) j = 0;
                g.JiShan(j);
            }
        }
    }
}
