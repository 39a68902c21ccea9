/*
 * Places number labels beside selected text entities in the drawing and supports a few related
 * text, scale and block tasks. Liangbianhao_tongji sorts matching texts into two tables by
 * rotation, then passes a table to LiangBianhao. LiangBianhao groups the rows by label, numbers
 * the groups in coordinate order from a caller-supplied id and draws a "号线" label and a "(n回)"
 * count beside each text. It returns the next unused id, so successive calls continue one
 * sequence. Zhubianhao numbers texts consecutively from a prompted start value, and GetScale
 * derives a scale factor from one selected entity. Every method here overwrites the shared c_Text
 * member as it walks a selection.
 */
using System;
using System.Data;
using ToCAD;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
namespace Publics
{
    /// <summary>
    /// 联接变电线编号
    /// </summary>
    public partial class Acad : Methods
    {
        #region 联接变电线编号
         /// <summary>
         /// Returns id unchanged when the selection is null or no table is numbered; otherwise it
         /// returns the id that follows the last group numbered.
         /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)]
        public int Liangbianhao_tongji(string xdzf, string bhsx, int id, int bzzg)
       {
           BoFang("正在联接编号、统计，请稍等...");
           ToCAD.SelectionSet ssget1 = mySelectionSets("CgDtPaDc_5_5_5_5_iK*", "");
           if (ssget1 != null)
           {
               string bs = "CgF0qU0E_5_5";
               // With "T" both the marker and the exclusion string change together; the exclusion
               // string begins with the new marker, so texts carrying only the marker pass and
               // texts carrying the longer form are dropped.
               if (xdzf == "T")
               {
                   xdzf = "#LgwA_4_2_6_4_3_5";
                  bs ="#LgwA_4_2_6_4_3_5#LgwA_4_2_6_4_3_5O";
               }
               TextTypy("Standard", 0.8f);
               // Columns hold the label, x, y, rotation, x and y divided by 1000 and truncated
               // (12345.6 gives 12), an id slot starting at 0 and a group count starting at 1.
               DataTable dtZBH = new DataTable();
               dtZBH.Columns.Add("aa", typeof(string));
               dtZBH.Columns.Add("bb", typeof(double));
               dtZBH.Columns.Add("cc", typeof(double));
               dtZBH.Columns.Add("dd", typeof(double));
               dtZBH.Columns.Add("ee", typeof(double));
               dtZBH.Columns.Add("ff", typeof(double));
               dtZBH.Columns.Add("gg", typeof(int));
               dtZBH.Columns.Add("hh", typeof(int));
               // Clone copies only the columns, so both tables share one schema and the second
               // starts empty.
               DataTable dtHBH=dtZBH.Clone();
               double fontH=0;
               for (int i = 0; i < ssget1.Count; i++)
               {
                   c_Text = ssget1[i];
                   string bh=c_Text.TextString.Trim();
                   // Only the first space-separated token serves as the label; a text with no
                   // space yields the whole string.
                   string[] arrbh=bh.Split(' ');
                   if (arrbh[0].Contains(xdzf)&&!arrbh[0].Contains(bs))
                   {
                       // 0.7854 is about π/4, so rotations below it or above 5.5 radians (close to
                       // 0 or to 2π) go to dtZBH, and rotations between them, inclusive, go to
                       // dtHBH.
                       if ((bhsx == "@QDWQD4" || bhsx == "@QDWQD9") && (c_Text.Rotation < 0.7854 || c_Text.Rotation > 5.5))
                       {
                           DataRow row = dtZBH.NewRow();
                           row[0] =arrbh[0].Trim();
                           double[] dbPoint=c_Text.InsertionPoint;
                           row[1] = dbPoint[0];
                           row[2] =  dbPoint[1];
                           row[3] = c_Text.Rotation;
                           row[4] = (int)(dbPoint[0] / 1000);
                           row[5] = (int)(dbPoint[1] / 1000);
                           row[6] = 0;
                           row[7] = 1;
                           dtZBH.Rows.Add(row);
                           // The label height comes from the first accepted text alone; later
                           // texts with other heights do not change it.
                           if (fontH == 0) fontH = c_Text.Height;
                       }
                       else if ((bhsx == "@SDMVe" || bhsx == "@SDMVhn") && (c_Text.Rotation >= 0.7854 && c_Text.Rotation <= 5.5))
                       {
                           DataRow row = dtHBH.NewRow();
                           row[0] = arrbh[0].Trim();
                           double[] dbPoint = c_Text.InsertionPoint;
                           row[1] = dbPoint[0];
                           row[2] = dbPoint[1];
                           row[3] = c_Text.Rotation;
                           row[4] = (int)(dbPoint[0] / 1000);
                           row[5] = (int)(dbPoint[1] / 1000);
                           row[6] = 0;
                           row[7] = 1;
                           dtHBH.Rows.Add(row);
                           if (fontH == 0) fontH = c_Text.Height;
                       }
                   }
               }
               // The mode string picks which table is numbered. In the "@QDWQD4" case the second
               // call starts from the id the first call returns, so both tables share one running
               // sequence.
               if (bhsx == "@Qtpk")
               {
                   if (dtZBH.Rows.Count > 0) id = LiangBianhao(dtZBH, "@Y", id, bzzg, fontH);

               }
               else if (bhsx == "@MnHXKlTl")
               {
                   if (dtHBH.Rows.Count > 0) id =LiangBianhao(dtHBH, "@ClBAJlTNQR", id, bzzg, fontH);
               }
               else if (bhsx == "@QDWQD4")
               {
                   if (dtZBH.Rows.Count > 0) id = LiangBianhao(dtZBH, "@Abp5Z", id, bzzg, fontH);
                   if (dtHBH.Rows.Count > 0) id = LiangBianhao(dtHBH, "@fRDlwg==", id, bzzg, fontH);
               }
              
           }
           return id;
       }
        #endregion

        #region 计数并编号
        /// <summary>
        /// Works in three sorts. It sorts by label to find the groups and their sizes, sorts by
        /// coordinates to give each group head an id in spatial order, then sorts by label again to
        /// copy each head's id onto the rest of its group before drawing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       private int LiangBianhao(DataTable dt, string bhsx,int id, int bzzg,double fontH)
       {
           AddLayer("4	位置调整信息", 4);
           // Rows are ordered by x then y, unless the mode is "@QDWQD4", which swaps the order to
           // y then x.
           string orderA = "bb"; string orderB = "cc";
           if (bhsx == "@QDWQD4")
           {
               AddLayer("6	编号", 1);
               orderA = "cc"; orderB = "bb";
           }
               dt.DefaultView.Sort = "aa," + orderA + "," + orderB;
               DataTable dt1 = dt.DefaultView.ToTable();
               //计数
               string s1 = dt1.Rows[0][0].ToString();
               // 10000 is a placeholder marking the first row of a label group; the later loop
               // swaps it for a real id.
               dt1.Rows[0][6] = 10000;
               dt1.Rows[0][7] = 1;
               int a1 = 1;
               // Within a run of equal labels each row takes the running count and clears the
               // previous row's count. For labels A, A, A, hh becomes 0, 0, 3, and only the first
               // row is marked 10000.
               for (int i = 1; i < dt1.Rows.Count; i++)
               {
                   if (s1.Equals(dt1.Rows[i][0].ToString()))
                   {
                       a1++;
                       dt1.Rows[i][7] = a1;
                       dt1.Rows[i - 1][7] = 0;
                   }
                   else
                   {
                       s1 = dt1.Rows[i][0].ToString();
                       dt1.Rows[i][6] = 10000;
                       a1 = 1;
                   }
               }
               // Walking backwards copies each group's final count onto its zeroed rows, so 0, 0,
               // 3 becomes 3, 3, 3. A single-row group keeps its initial 1.
               for (int i = dt1.Rows.Count - 1; i >= 0; i--)
               {
                   if ((int)dt1.Rows[i]["hh"] > 0)
                   {
                       a1 = (int)dt1.Rows[i]["hh"];
                   }
                   else
                   {
                       dt1.Rows[i]["hh"] = a1;
                   }
               }
               // Sorting by coordinates alone lets ids follow position across groups rather than
               // label order.
               dt1.DefaultView.Sort = orderA + "," + orderB;
               DataTable dt2 = dt1.DefaultView.ToTable();

               for (int i = 0; i < dt2.Rows.Count; i++)
               {
                   // Group heads take consecutive ids. Starting at 5, with group B's head before
                   // group A's, B gets 5, A gets 6, and id ends at 7.
                   if ((int)dt2.Rows[i][6] == 10000)
                   {
                       dt2.Rows[i][6] = id;
                       id++;
                   }
               }
               // The next free id is kept here, because the drawing loop below reuses id for each
               // group's own number.
               int id1 = id;
               // Sorting by label, then gg descending, puts each numbered group head ahead of
               // the rows of its label that still hold 0.
               dt2.DefaultView.Sort = "aa,gg desc," + orderA + "," + orderB;
               DataTable dt3 = dt2.DefaultView.ToTable();
               double[] p = new double[3];
               for (int i = 0; i < dt3.Rows.Count; i++)
               {
                   // Reads the current row of dt3, so a nonzero gg marks a numbered group head
                   // whose id the following rows of its label take.
                   if ((int)dt3.Rows[i][6] > 0)
                   {
                       id = (int)dt3.Rows[i]["gg"];
                   }
                   else
                   {
                       dt3.Rows[i]["gg"] = id;
                   }
                   // id at this point is the number of the row's group, for heads and followers
                   // alike.
                   double x = (double)dt3.Rows[i][1];
                   double y = (double)dt3.Rows[i][2];
                   double angle = (double)dt3.Rows[i][3];
                   double angle1 = angle;
                   // angle1 points perpendicular to the text. Rotations past π/2 (with 0.01 of
                   // slack) up to 3π/2 are first turned by π, so the label sits on the same visual
                   // side. Rotation 0 gives π/2 and rotation π gives 0 + π/2, so both labels are
                   // placed fontH above the insertion point.
                   if (angle - 0.01 > Math.PI / 2 && angle<=Math.PI/2*3) { angle1 -= Math.PI; }
                   angle1 += Math.PI / 2;
                   p[0] = x + Math.Cos(angle1) * fontH;
                   p[1] = y + Math.Sin(angle1) * fontH;
                   c_Text = Document.AddText(id + "号线" , p, bzzg);
                   c_Text.Rotation = angle;
                   // The count text is shifted along the text direction by one step per digit plus
                   // one. For id 12 and bzzg 500, int(500/1.7) is 294, so the shift is 3 × 294 =
                   // 882.
                   int space = (id.ToString().Length + 1) * (int)(bzzg/1.7);
                   p[0]+=Math.Cos(angle)*space;
                   p[1] += Math.Sin(angle) * space;
                   c_Text = Document.AddText("(" + dt3.Rows[i][7].ToString() + "回)", p, bzzg);
                   c_Text.Rotation = angle;
                   c_Text.Color = 6;
               }
               // The caller receives the saved next-free id, not the last group's id held in id.
               return id1;
       }
        #endregion

        #region 导地线编号
         /// <summary>
         /// Splits the prompt answer on '+'. The first part is the label filter, the second the
         /// start number (default 1) and the third the text height (default 500), so "X+3+400"
         /// gives filter "X", start 3 and height 400. Texts whose first token contains the filter
         /// and not the exclusion string are numbered.
         /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)]
         public void Zhubianhao()
        {
            DataTable dtAll = new DataTable();
            dtAll.Columns.Add("aa", typeof(string));
            dtAll.Columns.Add("bb", typeof(double));
            dtAll.Columns.Add("cc", typeof(double));
            dtAll.Columns.Add("dd", typeof(double));
            dtAll.Columns.Add("ee", typeof(double));
            dtAll.Columns.Add("ff", typeof(double));
            // Here ff and gg are declared double, unlike in the other tables, and hold x and y
            // divided by 1000 and truncated.
            dtAll.Columns.Add("gg", typeof(double));
            BoFang("正在顺序编号，请稍等...");
            ToCAD.SelectionSet ssget1 = mySelectionSets("BaicgD", "");
            if (ssget1 != null)
            {
                string bhqz = PromptInputString("输入编号前缀(不输入，直接点确定)：", "QZen+hI+eR");
                string bhqz1 = bhqz;
                string[] arrQZ = bhqz.Split('+');
                bhqz = arrQZ[0];
                string bhjz = "dXBCG";
                if (bhqz == "-")
                {
                    bhqz = "UNtuYF";
                    bhjz = "UNtuYFnwA_6";
                }
                else if (bhqz == "LINE")
                {
                    bhqz = "Umcoi";
                    bhjz = "clhH";
                }
                int bh0 = 1; int bzzg = 500;
                if (arrQZ.Length > 1) bh0 = IsNumeric(arrQZ[1]);
                if (arrQZ.Length > 2) bzzg = IsNumeric(arrQZ[2]);
                
                AddLayer("3	编号", 3);//新建画布 层 颜色 线性
                //采集坐标文本
                int n = ssget1.Count;
                for (int i = 0; i < n; i++)
                {
                    c_Text = ssget1[i];

                    string aa = c_Text.TextString.Trim();
                    string[] bb = aa.Split(' ');
                    if (bb[0].Contains(bhqz) && !bb[0].Contains(bhjz))
                    {
                        DataRow dr = dtAll.NewRow();
                        dr["aa"] = bb[0].Trim();
                        double[] dbPoint = c_Text.InsertionPoint;
                        dr["bb"] = dbPoint[0];
                        dr["cc"] = dbPoint[1];
                        dr["dd"] = c_Text.Rotation;
                        dr["ee"] = c_Text.Height;
                        dr["ff"] = (int)(dbPoint[0] / 1000);
                        dr["gg"] = (int)(dbPoint[1] / 1000);
                        dtAll.Rows.Add(dr);
                    }

                }
                // Texts are ordered by rotation, then by x bucket ascending, then by y bucket
                // descending. At equal rotation, (1500, 8000) and (1800, 3000) share x bucket 1,
                // so y bucket 8 comes before 3.
                dtAll.DefaultView.Sort = "dd,ff,gg  desc";
                DataTable dtZ = dtAll.DefaultView.ToTable();
                double[] p = new double[3];
                TextTypy("Standard", 0.8f);
                for (int i = 0; i < dtZ.Rows.Count; i++)
                {
                    double x0 = (double)dtZ.Rows[i]["bb"];
                    double y0 = (double)dtZ.Rows[i]["cc"];
                    double angle = (double)dtZ.Rows[i]["dd"];
                    // Every label's offset uses the height of the first row in sorted order.
                    double fontH = (double)dtZ.Rows[0]["ee"];
                  
                    double angle1 = angle;

                    if (angle - 0.01 > Math.PI / 2 && angle <= Math.PI / 2 * 3) { angle1 -= Math.PI; }
                    angle1 += Math.PI / 2;
                    // The label is pushed 1.3 text heights perpendicular to the text, with the
                    // same flip rule as in LiangBianhao.
                    p[0] = x0 + Math.Cos(angle1) * fontH*1.3;
                    p[1] = y0 + Math.Sin(angle1) * fontH * 1.3;
                   
                    // bh0 + i is added as integers before "号" is appended, so bh0 3 and i 0 give
                    // "3号", not "30号".
                    c_Text = Document.AddText(bh0 + i + "号", p, bzzg);
                    c_Text.Rotation = (double)dtZ.Rows[i]["dd"];
                    c_Text.Color = 6;
                }
            }
        }
         [MethodImpl(MethodImplOptions.NoInlining)]
         public void CadDataTableToExcel()
         {
         }
        #endregion
         #region 获取当前画布文字与实际文字之间的比例
         /// <summary>
         /// Only the first selected entity is read. Dimensions give their linear scale factor
         /// directly. A line or multileader gives its value from GetNumeric divided by
         /// MeasuringLength1, so 2000 over 1000 yields 2. Any exception, including an empty or null
         /// selection, leaves the result at 1.
         /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetScale()
        {
            float f = 1f;
            try
            {
                SelectionSet ssget1 = mySelectionSets("UV2VA9YP5cPB+V//4coMXrTmVN", "");
                if (ssget1[0].ObjectName == "AcDbRotatedDimension")
                {
                    Entity ent = ssget1[0];
                    f = (float)ent.LinearScaleFactor;
                }
                else if (ssget1[0].ObjectName == "AcDbAlignedDimension")
                {
                    Entity ent = ssget1[0];
                    f = (float)ent.LinearScaleFactor;
                }
                else if (ssget1[0].ObjectName == "AcDbLine" ||
                    ssget1[0].ObjectName == "AcDbMLeader")
                {
                    float f1 = GetNumeric(ssget1[0]);
                    // A value of 0 (no usable number) skips the division and keeps the scale at 1.
                    if (f1 > 0)
                    {
                        f = f1 / MeasuringLength1("5MP5V3hqc4i", false);
                    }
                }
            }
            catch
            {
            }
            return f;
        }
        /// <summary>
        /// Returns 0 for entity types not handled here, and GetScale ignores a result of 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private float GetNumeric(Entity ent)
        {
            float f = 0;
            if (ent.ObjectName == "AcDbMLeader")
            {
                Entity entM = ent;
                string s = entM.TextOverride;
                // The override is parsed only when it is all digits, begins with 1 and has at
                // least two digits; otherwise the entity's measured value is used.
                if (s != "" && Regex.IsMatch(s, @"^[1]\d+$"))
                {
                    f = int.Parse(s);
                }
                else
                {
                    f = (float)entM.Measurement();
                }
            }
            else if (ent.ObjectName == "AcDbLine")
            {
                Entity entL = ent;
                string s = entL.TextOverride;
                // This pattern accepts any characters after the leading 1, so int.Parse alone
                // decides whether the override is numeric.
                if (s != "" && Regex.IsMatch(s, @"^[1][\w\W]+"))
                {
                    f = int.Parse(s);
                }
                else
                {
                    f = (float)entL.Measurement();
                }
            }
            else if (ent.ObjectName == "AcDbText")
            {
                c_Text = ent;
                string s =c_Text.TextString.Trim();
                f = IsNumeric(s);
            }
            else if(ent.ObjectName == "AcDbMText")
            {
                Entity entM = ent;
                string s1 = entM.TextString;
                // Only the text after the last ';' is read, so "\fArial|b0;1200" yields "1200".
                string[] arrS = s1.Split(';');
                string s=arrS[arrS.Length-1];
                f = IsNumeric(s);
            }
            return f;
        }
        /// <summary>
        /// Returns the entity's text or insertion position with its third element replaced by the
        /// number read from the entity. When no number is found, that element is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double[] GetMarkedAttribute(Entity ent)
        {
            double[] d = new double[3];
            double f = 0;
            if (ent.ObjectName == "AcDbMLeader")
            {
                Entity entM = ent;
                string s = entM.TextOverride;
                if (s != "" && Regex.IsMatch(s, @"^[1]\d+$"))
                {
                    f = double.Parse(s);
                }
                else
                {
                    f = entM.Measurement();
                }
                d = entM.TextPosition;
            }
            else if (ent.ObjectName == "AcDbLine")
            {
                Entity entL = ent;
                string s = entL.TextOverride;
                if (s != "" && Regex.IsMatch(s, @"^[1][\w\W]+"))
                {
                    f = double.Parse(s);
                }
                else
                {
                    f = entL.Measurement();
                }
                d = entL.TextPosition;
            }
            else if (ent.ObjectName == "AcDbText")
            {
                c_Text = ent;
                string s = c_Text.TextString.Trim();
                if (s != "" && Regex.IsMatch(s, @"^[1]\d+$"))
                {
                    f = double.Parse(s);
                }
                d = c_Text.InsertionPoint;
            }
            else if (ent.ObjectName == "AcDbMText")
            {
                Entity entM = ent;
                string s = entM.TextString;
                // The text needs at least one character after the digits; the leading digit run is
                // then taken, so "1500m" gives 1500.
                if (s != "" && Regex.IsMatch(s, @"^1\d+[\w\W]"))
                {
                    Match ma = Regex.Match(s, @"^1\d+");
                    f = double.Parse(ma.Value);
                }
                d = entM.InsertionPoint;
            }
            d[2] = f;
            return d;
        }
        #endregion
         #region 替换文字
        /// <summary>
        /// Stops at once if the text style call fails. Any exception, including a null selection,
        /// ends the loop without reporting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Replace(string[] M, ProgressBar progressBar1, TextBox textBox2, Label label3, string[] arr = null)
        {
            try
            {
                if (!TextTypy("ÔCgwã", 0.8f)) return;
                BoFang("正在替换文字，请稍等...");
                SelectionSet ssget1 = mySelectionSets("5hQtlEW0I+nxTJ8Kg402EzM", "");
                progressBar1.Maximum = ssget1.Count;
                progressBar1.Value = 0;
                progressBar1.Visible = true;
                progressBar1.Location = textBox2.Location;
                progressBar1.Size = textBox2.Size;
                #region 变形线查换
                // B pairs with arr by index: every ';'-separated substring in arr[j] is replaced
                // by B[j].
                string[] B = { "Un3AMHCsEQ==", "kpIILM/ug4PLZQ==", "UNtuY51ljQ5aUT53DiCV9lV34Q==", "Qpht4w==" };
                for (int i = 0; i < ssget1.Count; i++)
                {
                    c_Text = ssget1[i];
                    if (arr != null)
                    {
                        for (int j = 0; j < arr.Length; j++)
                        {
                            string[] arrM = arr[j].Split(';');
                            for (int k = 0; k < arrM.Length; k++)
                            {
                                if (c_Text.TextString.Contains(arrM[k]))
                                {
                                    c_Text.TextString = c_Text.TextString.Replace(arrM[k], B[j]);
                                    // The style is switched only on texts where a replacement
                                    // happened.
                                    c_Text.StyleName = ("LA6");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Empty entries are skipped because String.Replace throws on an empty
                        // search string.
                        if (M[0] != "") c_Text.TextString = c_Text.TextString.Replace(M[0], "");//变
                        if (M[1] != "") c_Text.TextString = c_Text.TextString.Replace(M[1], "");//线
                        if (M[2] != "") c_Text.TextString = c_Text.TextString.Replace(M[2], "");//增
                        if (M[3] != "") c_Text.TextString = c_Text.TextString.Replace(M[3], "EwSH");//电
                    }
                    // The bar stops one short of Maximum, since i runs up to Count - 1.
                    progressBar1.Value = i;
                    label3.Text = "正在处理" + "： " + (i + 1) + "  / ";
                }
                #endregion
            }
            catch
            {
            }
        }
        #endregion
         #region 可提取属性文字
         /// <summary>
         /// Turns each selected block reference into a plain text on the same layer, position,
         /// height and rotation. It uses the block's text, or its tag when the text is empty. Each
         /// block has its own try, so one failure does not stop the rest.
         /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)]
         public void tiqushuxingwenzi()
         {
             SelectionSet ssget1 = mySelectionSets("5hQtlEW0I+B+4ov0JDdO6p53kaV9lV34Q==", "");
             for (int i = 0; i < ssget1.Count; i++)
             {
                 if (ssget1[i].ObjectName == "AcDbBlockReference")
                 {
                     try
                     {
                         Entity ent = ssget1[i];
                         string str1 = ent.TextString;
                         if (str1 == "") str1 = ent.TagString;
                         DimensionText(ent.Layer, str1, ent.InsertionPoint, (float)ent.Height, ent.Rotation);
                            c_Text.StyleName = ent.StyleName;
                         // The block is deleted only after the text is created and styled; an
                         // exception in those steps leaves the block in place.
                         ssget1[i].Delete();
                     }
                     catch
                     {

                     }
                 }
             }
         }
        #endregion
    }
}
