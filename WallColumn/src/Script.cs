/*
 * Evaluates formula text to numbers through Formula.Eval. For anchorage lengths, it first replaces
 * a token of the form LAE(a~b) with an integer looked up from Etable.Dgv, using a two-entry table
 * from the settings. The result is then evaluated with "Z" and jb.ZJ passed along and returned as
 * a truncated absolute value.
 */
using System;
using Enchor;
using System.Text.RegularExpressions;

namespace WallColumn
{
    /// <summary>
    /// 计算公式的脚本
    /// </summary>
    public static class Script
    {
        public static double Eval(string Txt,params object[] m)
        {
            // Text that does not parse as a double yields 0.
            string D = Formula.Eval(Txt, m);
            double d = 0;
            double.TryParse(D, out d);
            return d;
        }

        /// <summary>
        /// 计算锚固长度
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="jb"></param>
        /// <param name="floor"></param>
        /// <returns></returns>
        public static int CalLae(string txt, JB_ZJ jb, Floor floor)
        {
            // The project-wide table is used unless a floor is given whose Kz setting is
            // non-empty; in that case the floor's own table replaces it.
            string[] kzt = WallData.Engineering.Setting.getKZT();
            if (floor != null)
            {
                if (floor.Setting.Kz != "")
                {
                    kzt = floor.Setting.getKZT();
                }
            }
            string include = @"LAE\([0-9._]+~[0-9\.]+\)";
            if (Regex.IsMatch(txt, include))
            {
                string t = Regex.Match(txt, include).Value;
                // The first run of digits and dots in the token sets lay; for example, LAE(1.5~2)
                // gives 1.5.
                Match match = Regex.Match(t, @"[\.\d]+");
                float lay;
                if (match.Success)
                {
                    lay = float.Parse(match.Value);
                }
                else
                {
                    lay = 1;
                }
                int lae = Etable.Dgv.GetLae_Lie(kzt[0], kzt[1], jb.ToString(), lay);
                // Every occurrence of the matched token text is replaced by the looked-up integer
                // before evaluation.
                string txt_ = txt.Replace(t, lae + "");
                return (int)Math.Abs(Eval(txt_, "Z", jb.ZJ));
            }
            else
                return (int)Math.Abs(Eval(txt, "Z", jb.ZJ));
        }

        public static int CalLae_zm(string txt, JB_ZJ jb)
        {
            // Same steps as CalLae, but always with the get_zm_KZT table and no floor override.
            string[] kzt = WallData.Engineering.Setting.get_zm_KZT();
            string include = @"LAE\([0-9._]+~[0-9\.]+\)";
            if (Regex.IsMatch(txt, include))
            {
                string t = Regex.Match(txt, include).Value;
                Match match = Regex.Match(t, @"[\.\d]+");
                float lay;
                if (match.Success)
                {
                    lay = float.Parse(match.Value);
                }
                else
                {
                    lay = 1;
                }
                int lae = Etable.Dgv.GetLae_Lie(kzt[0], kzt[1], jb.ToString(), lay);
                string txt_ = txt.Replace(t, lae + "");
                return (int)Math.Abs(Eval(txt_, "Z", jb.ZJ));
            }
            else
                return (int)Math.Abs(Eval(txt, "Z", jb.ZJ));
        }
        
    }
}
