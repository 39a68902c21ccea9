/*
 * Lets the user pick a DWG or DXF drawing, then writes it back out as a DWG in the AC1021 format
 * next to the source under a name that does not collide with an existing file.
 * ConvertFileFromDialog reads the model, rejects locked inputs and drawings below AC1021, and
 * passes the model through FixTextStyle before DwgWriter saves it. FixTextStyle compares each text
 * style's shape-font file names against the hash table in shapefontNames and replaces any
 * unmatched ones with default fonts. The other helpers do plain string work on file names.
 */
using System;
using System.Linq;
using System.IO;
using WW.Cad.Model;
using WW.Cad.IO;
using WW.Cad.Model.Tables;
using System.Windows.Forms;

namespace CadConversion
{
    static class DxfDwgConverter
    {
        /// <summary>
        /// Hash codes of lower-cased shape font file names that are kept as they are; FixTextStyle
        /// compares against these values only, never against names.
        /// </summary>
        static private int[] shapefontNames = { 545446035, -1300532325, -397045106, 1333766988, 2001641648, -439061210, 1958002140, 115277477, -949552830, 1577357473, 306515887, 1984454816, 995073414, 1602195650, 1385066386, 844439536, -251696811, 60358669, 1579532142, -259596523, 1004611446, 1697127521, 430732168, 1061268949, 1415688412, 2062206511, -479918437, 247755677, 1495376089, 1673695556, 551302094, -1445175896, 1742057809, 1774563665, 350122037, 1092328201, 1612634434, -139863742, 1944377666, 2015667733, 1876915419, 930823610, 916078010, 1876915047, 930823270, 916077670, -523863475, 784122261, 2033865132, -500411671, 208894034, 1777020511, 1852983296, 1855014912, 1820477440, 1822509056, 2112710389, 1501264549, 2087330499, 737774335, -1066413677, 755468493, -1191248452, -974528177, -701280374, 90620851, 1571578817, -1580866242, 2084691131, 545446035, -2122400945, 380120959, -1075696421, -633707386, 799564934 };

        /// <summary>
        /// Each early exit shows a message box and writes nothing.
        /// </summary>
        static internal void ConvertFileFromDialog()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "dwg文件(*.dwg)|*.dwg|dxf文件(*.dxf)|*.dxf";
            ofd.Title = "输入dwg文件";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // Checked before reading so that a file held by another process is reported
                // instead of failing inside CadReader.
                if (Snow.Utility.FileOccupy(ofd.FileName))
                {
                    MessageBox.Show("输入dwg文件已被占用");
                    return;
                }
                DxfModel dxfModel = CadReader.Read(ofd.FileName);
                // Any drawing whose version is lower than AC1021 is refused.
                if (dxfModel.Header.AcadVersion < DxfVersion.AC1021)
                {
                    MessageBox.Show("版本过低，请转换到R2007及以上版本(AC1021)，再进行本操作");
                    return;
                }
                // The output path is chosen before the model is changed, and the source file
                // itself counts as existing.
                string toPrefix = dwgDatToFileName(ofd.FileName);
                ///将所有修改过字体的变成默认标准字体
                dxfModel.Header.AcadVersion = DxfVersion.AC1021;
                // Fonts must be fixed before writing, because DwgWriter saves the model exactly as
                // it is at that point.
                FixTextStyle(dxfModel);
                DwgWriter.Write(toPrefix, dxfModel);
                MessageBox.Show("转换完成" + "\n" + toPrefix);
            }
        }

        /// <summary>
        /// Example: for "C:\d\plan.dwg", "C:\d\plan.dwg" already exists, so "C:\d\plan_1.dwg" is
        /// returned if that name is free.
        /// </summary>
        static string dwgDatToFileName(string filename)
        {
            string prefix = RemoveExt(filename);
            string s = prefix + ".dwg";
            if (!System.IO.File.Exists(s))
                return s;
            int i;
            for (i = 1; i <= 100; i++)
            {
                s = prefix + "_" + i.ToString() + ".dwg";
                if (!System.IO.File.Exists(s))
                    return s;
            }
            // If every name from _1 to _100 exists, the _100 path is returned even though a file
            // is already there.
            return s;
        }

        /// <summary>
        /// Cuts at the last '.' in the whole string; the whole string comes back if there is no
        /// dot.
        /// </summary>
        static string RemoveExt(string filename)
        {
            //find ext
            int i;
            for (i = filename.Length - 1; i >= 0; --i)
                if (filename[i] == '.')
                    break;
            //now len[0..i) is len without ext
            if (i < 0)
                return filename;
            return filename.Substring(0, i);
        }

        static string GetExt(string filename)
        {
            //find ext
            int i;
            for (i = filename.Length - 1; i >= 0; --i)
                if (filename[i] == '.')
                    break;
            //now len[0..i) is len without ext
            if (i < 0)
                return "";
            // Skips the dot itself, so "a.SHX" yields "SHX" and "a." yields "".
            ++i;
            return filename.Substring(i, filename.Length - i);
        }

        static void FixTextStyle(DxfModel dxfModel)
        {
            foreach (DxfTextStyle textStyle in dxfModel.TextStyles)
            {
                string fileFilename = textStyle.FontFilename;
                // Empty names are left alone; only names with no extension or an .shx extension
                // are checked, so other font files such as .ttf stay unchanged.
                if (fileFilename != "")
                {
                    string fileExt = GetExt(fileFilename).ToLower();
                    if (fileExt == "" || fileExt == "shx")
                    {
                        // The ".shx" suffix is added only to the local copy used for hashing, so
                        // "romans" and "romans.shx" give the same hash; the stored name changes
                        // only when it is replaced.
                        if (fileExt == "")
                            fileFilename += ".shx";
                        //文件hashcode不是shapefontNames之内的，则需要转变为缺省字体
                        int hashCode = fileFilename.ToLower().GetHashCode();
                        if (!shapefontNames.Contains(hashCode))
                            textStyle.FontFilename = "txt.shx";
                    }
                }//End txt File

                // Big fonts follow the same rule as the main font but fall back to "hztxt.shx"
                // instead of "txt.shx".
                fileFilename = textStyle.BigFontFilename;
                if (fileFilename != "")
                {
                    string fileExt = GetExt(fileFilename).ToLower();
                    if (fileExt == "" || fileExt == "shx")
                    {
                        if (fileExt == "")
                            fileFilename += ".shx";
                        //文件hashcode不是shapefontNames之内的，则需要转变为缺省字体
                        int hashCode = fileFilename.ToLower().GetHashCode();
                        if (!shapefontNames.Contains(hashCode))
                            textStyle.BigFontFilename = "hztxt.shx";
                    }                    
                }
            }
        }
    }//End class
}//endnamespace
