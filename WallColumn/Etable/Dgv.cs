using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Etable
{
    /// <summary>
    /// 锚固长度表：基本锚固长度 lab（按钢筋种类、混凝土强度，单位 d）与抗震修正 ζaE
    /// </summary>
    public static class Dgv
    {
        /// <summary>
        /// The columns of each Lab row line up with these grades by index.
        /// </summary>
        static readonly int[] Concrete = { 20, 25, 30, 35, 40, 45, 50, 55, 60 };
        // HPB300, HRB335, HRB400, HRB500（C20 无 400/500 级，取 C25 的值）
        static readonly int[][] Lab =
        {
            new[] { 39, 34, 30, 28, 25, 24, 23, 22, 21 },
            new[] { 38, 33, 29, 27, 25, 23, 22, 21, 21 },
            new[] { 40, 40, 35, 32, 29, 28, 27, 26, 25 },
            new[] { 48, 48, 43, 39, 36, 34, 32, 31, 30 },
        };
        static int Col(string c)
        {
            Match m = Regex.Match(c ?? "", @"\d+");
            // Text with no digits is read as C30. The loop picks the highest listed grade not
            // above the value: C37 uses C35, C15 uses C20 and C80 uses C60.
            int v = m.Success ? int.Parse(m.Value) : 30;
            int i = 0;
            while (i < Concrete.Length - 1 && Concrete[i + 1] <= v) i++;
            return i;
        }
        /// <summary>钢筋种类：A/HPB 0，B/HRB335 1，C/HRB400 2，D/HRB500 3</summary>
        static int Row(string jb)
        {
            string s = (jb ?? "").Trim().ToUpperInvariant();
            // Text matching nothing, including empty text and HRB400, falls through to row 2.
            if (s.StartsWith("HPB") || s.StartsWith("A") || s.StartsWith("1级")) return 0;
            if (s.StartsWith("HRB335") || s.StartsWith("B") || s.StartsWith("2级")) return 1;
            if (s.StartsWith("HRB500") || s.StartsWith("D")) return 3;
            return 2;
        }
        /// <summary>抗震等级 1、2 取 1.15，3 取 1.05，其余 1.0</summary>
        static double Zeta(string kz)
        {
            Match m = Regex.Match(kz ?? "", @"\d");
            // Only the first digit is read. Text with no digit gives 1.0.
            int g = m.Success ? int.Parse(m.Value) : 4;
            return g == 1 || g == 2 ? 1.15 : g == 3 ? 1.05 : 1.0;
        }
        /// <summary>抗震锚固长度 laE（单位 d）乘系数 k，向上取整</summary>
        public static int GetLae_Lie(string kz, string concrete, string jb, float k)
        {
            // For HRB400, C30, grade 1 and k=1, the value is 35 × 1.15 = 40.25, which rounds up to
            // 41. Subtracting 1e-9 keeps a product that should be whole but carries rounding error
            // from rising by one.
            return (int)Math.Ceiling(Lab[Row(jb)][Col(concrete)] * Zeta(kz) * k - 1e-9);
        }
        /// <summary>HRB400 钢筋的 laE 文本，如 "40d"</summary>
        public static string GetLab(string kz, string concrete)
        {
            // In Row, "C" selects the HRB400 row.
            return GetLae_Lie(kz, concrete, "C", 1) + "d";
        }
    }
}
