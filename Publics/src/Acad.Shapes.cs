/*
 * Reads the current CAD selection of lines, lightweight polylines and MText and turns it into
 * shape data and a small canvas layout. PickShape_Info collects coordinates, rounded segment
 * lengths, turning angles, a corner score, labels and identifier text into an ArrayList with a
 * fixed order. TransformCadShapes reads that list by index (0 geometry, 1 text points, 2 labels, 3
 * text height, 6 the height argument) and returns point and label strings scaled to a canvas about
 * 120 pixels wide, so the two methods must keep the same slot order. GetPointF returns the same
 * geometry as PointF arrays shifted to a small margin. The remaining private helpers parse
 * pipe-size strings, round to steps and offset points, and the methods reuse the partial class's
 * c_Line and c_Text members for the entity being read.
 */
using System;
using ToCAD;
using Earth;
using Microsoft.VisualBasic;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Media;

namespace Publics
{
    public partial class Acad : Methods
    {
        /// <summary>
        /// Static, so one player instance is shared by every Acad object.
        /// </summary>
        static SoundPlayer player = new SoundPlayer();     //播放器

        /// <summary>
        /// Returns 13 slots in this order: geometry, text insertion points, labels, text height,
        /// per-polyline angle arrays, corner score, height, ID, DN value, other text, ID_num, a
        /// message that is empty when ID_num was found, and num.
        /// </summary>
        public ArrayList PickShape_Info(int height, int num, int color)
        {
            ArrayList OutputData = new ArrayList();


            List<double[]> data = new List<double[]>();
            List<double[]> Text_InsertionPoints = new List<double[]>();
            List<string> midefu = new List<string>();
            double wzh = 0;

            List<int[]> XZ_angle = new List<int[]>();

            // Grows by 0.5 for each moderate bend and by 2 for each sharp bend over all polylines.
            float round_num = 0;//周边边角圆滑程度

            string ID_num = "";

            // Set once the first polyline carrying an ID in its Thickness is found, so later
            // polylines cannot overwrite ID_num.
            bool aaa = false;

            BoFang("CH_gousi2.wav");

            SelectionSet myselection = mySelectionSets("Lwpolyline", "");
            int count = myselection.Count;
            for (int i = 0; i < count; i++)
            {

                // Each line becomes a four-value array (start x, start y, end x, end y), but it
                // gets no angles or lengths and no colour change.
                if (myselection[i].ObjectName == "AcDbLine")
                {
                    c_Line = myselection[i];
                    double[] tmp = new double[4];
                    tmp[0] = c_Line.StartPoint[0];
                    tmp[1] = c_Line.StartPoint[1];
                    tmp[2] = c_Line.EndPoint[0];
                    tmp[3] = c_Line.EndPoint[1];
                    double[] lineNums = tmp;

                    data.Add(lineNums);
                }

                else if (myselection[i].ObjectName == "AcDbPolyline")
                {
                    Entity c_PL = myselection[i];

                    // A failure while reading width or thickness is swallowed, so that entity is
                    // still processed as geometry without an ID.
                    try
                    {
                        // Only a constant width strictly between 20 and 30 and a thickness
                        // strictly between 999 and 99999 count, and the thickness is rounded to a
                        // whole number.
                        if (!aaa && c_PL.ConstantWidth > 20 && c_PL.ConstantWidth < 30)
                        {
                            if (c_PL.Thickness > 999 && c_PL.Thickness < 99999)
                            {
                                ID_num = (Math.Round(c_PL.Thickness, 0)).ToString();
                                aaa = true;
                            }
                        }
                    }
                    catch
                    {

                    }

                    double[] OneCoords = null;
                    // Repeats the first vertex at the end of a closed polyline, so the closing
                    // segment is included in the angles and lengths below.
                    if (c_PL.Closed)//判断轻量化多段线是否闭合
                    {
                        double[] Coords = (double[])c_PL.Coordinates;
                        OneCoords = new double[Coords.Length + 2];
                        Coords.CopyTo(OneCoords, 0);
                        OneCoords[Coords.Length] = Coords[0];
                        OneCoords[Coords.Length + 1] = Coords[1];
                    }
                    else
                        OneCoords = (double[])c_PL.Coordinates;



                    data.Add(OneCoords);

                    int[] XZ_jiaodu = null;
                    // At least three vertices (six values) are needed to form a corner, and a
                    // polyline with fewer adds null to XZ_angle.
                    if (OneCoords.Length > 5)
                    {

                        // n vertices give n-2 interior corners, for example 5 vertices (10 values)
                        // give (10-4)/2 = 3 entries, one per pass of the loop below.
                        XZ_jiaodu = new int[((OneCoords.Length - 4) / 2)];

                        double[] hd1 = new double[3];
                        double[] hd2 = new double[3];
                        double[] hd3 = new double[3];
                        int k = 0;
                        for (int j = 0; j < OneCoords.Length - 5; j += 2)
                        {

                            hd1[0] = OneCoords[j];
                            hd1[1] = OneCoords[j + 1];
                            hd2[0] = OneCoords[j + 2];
                            hd2[1] = OneCoords[j + 3];
                            hd3[0] = OneCoords[j + 4];
                            hd3[1] = OneCoords[j + 5];

                            double neijiao = jisuanneijiao(Utility.AngleFromXAxis(hd1, hd2), Utility.AngleFromXAxis(hd2, hd3));

                            // Deviation from a straight run: collinear points give about 0, and a
                            // 90° turn gives about 1.5708, which falls in [1.178, 1.571) and adds
                            // 2; a 45° turn gives about 0.785 and adds 0.5.
                            double guaiji = Math.Abs(neijiao - 3.14159);
                            if (guaiji > 0.393 && guaiji < 1.178)
                                round_num += 0.5f;
                            else if (guaiji >= 1.178 && guaiji < 1.571)
                                round_num += 2;

                            // Stores the corner in degrees snapped by ceiling to a step of 5, for
                            // example 88° gives 88/5+0.05 = 17.65, rounded to 18, so 90.
                            XZ_jiaodu[k] = (ceiling(neijiao / Math.PI * 180, 5));

                            k++;
                        }
                    }
                    XZ_angle.Add(XZ_jiaodu);

                    double x = 0;
                    double y = 0;
                    // Adds one label per segment, the length between consecutive vertices snapped
                    // to a multiple of 5, for example a 3-4 step has length 5 and gives "5".
                    for (int j = 0; j < OneCoords.Length - 3; j += 2)
                    {
                        x = Math.Abs(OneCoords[j + 2] - OneCoords[j]);
                        y = Math.Abs(OneCoords[j + 3] - OneCoords[j + 1]);
                        double di = Math.Sqrt(x * x + y * y);
                        midefu.Add((ceiling(di, 5)).ToString());
                    }

                    myselection[i].Color = color;
                }

            }





            //文字要素
            if (!aaa)//没找到轻量化多段线的ID编号
            {
                List<string> midefu2 = new List<string>();
                bool wzh_b = false;

                for (var i = 0; i < count; i++)
                {
                    if (myselection[i].ObjectName == "AcDbMText")
                    {
                        c_Text = myselection[i];

                        Text_InsertionPoints.Add(c_Text.InsertionPoint);
                        midefu2.Add(c_Text.TextString.Trim());

                        if (c_Text.TextString.Trim().Contains("节点"))
                        {
                            wzh_b = true;
                        }

                        // Keeps the height of the first MText with a nonzero height.
                        if (wzh == 0)
                            wzh = c_Text.Height;
                        myselection[i].Color = color;
                    }
                }

                // The MText strings replace the segment lengths only if there is at least one and
                // one of them contains "节点". Otherwise the insertion points are cleared when there
                // are fewer labels than points, so TransformCadShapes can index midefu[i] for
                // every point.
                if (!(midefu2.Count <= 0 || !wzh_b))
                    midefu = midefu2;
                else if (midefu.Count < Text_InsertionPoints.Count)
                    Text_InsertionPoints.Clear();
            }




            string ID = "";
            string db = "";
            string other = "";
            //文字要素
            if (count > 0)
            {
                BoFang("CH_gousi9.wav");

                myselection = mySelectionSets("MText", "");

                for (var i = 0; i < myselection.Count; i++)
                {
                    c_Text = myselection[i];

                    string tex = c_Text.TextString.Trim();

                    // Normalises the string with thgjfh using the four GlobalSetup values before
                    // any matching.
                    tex = thgjfh(tex, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);

                    string pipenum = @"\d+";
                    // With height 0 a number with a separator is required, and the unescaped dot
                    // accepts any character there, so "12-5" matches as well as "12.5".
                    if (height == 0)
                        pipenum = @"\d+.\d+";

                    // Only the first two texts can add to ID, each adding its first
                    // space-separated token. Any other text supplies the first "DN" plus digits
                    // match to db, or is appended whole to other.
                    if (i < 2 && Regex.IsMatch(tex, pipenum))
                        ID += tex.Split(' ')[0];
                    else
                    {
                        pipenum = @"DN\d+";
                        if (db == "" && Regex.IsMatch(tex, pipenum))
                        {
                            Match mch = Regex.Match(tex, pipenum);
                            db = mch.Value;
                        }
                        else
                            other += tex;
                    }
                }
            }





            OutputData.Add(data);
            OutputData.Add(Text_InsertionPoints);
            OutputData.Add(midefu);
            OutputData.Add(wzh);
            OutputData.Add(XZ_angle);
            OutputData.Add(round_num);




            OutputData.Add(height);
            OutputData.Add(ID);
            OutputData.Add(db);
            OutputData.Add(other);
            OutputData.Add(ID_num);
            OutputData.Add((aaa ? "" : "ID编号字段在正中标高字段，无法识别"));

            OutputData.Add(num);






            return OutputData;
        }

        /// <summary>
        /// Returns the corner angle at the shared vertex in [0, π] from two segment directions.
        /// Equal directions give π, and directions 0 and π/2 give |π + π/2| = 1.5π, which is
        /// reduced by 2π to -0.5π and returned as 0.5π.
        /// </summary>
        private double jisuanneijiao(double hd1, double hd2)
        {
            double or = Math.Abs(Math.PI - hd1 + hd2);

            if (or > Math.PI)
                or -= 2 * Math.PI;

            return Math.Abs(or);
        }




        /// <summary>
        /// Returns four strings: [0] polyline points as "x,y:y" pairs joined by commas, [1] label
        /// positions in the same form, [2] labels joined by commas, and [3] the total canvas
        /// height. All are empty when there is no geometry or both extents are zero.
        /// </summary>
        public string[] TransformCadShapes(ArrayList shapesList)
        {

            string[] output_strArr = { "", "", "", "" };

            // Slot 6 holds the height argument of PickShape_Info, and a nonzero value fixes the
            // drawing height at value × 9 pixels, for example 3 gives 27.
            int wilrtishu = (int)shapesList[6];

            int fenquFlowDirection_pixelW = 6;
            if (wilrtishu != 0)
            {
                fenquFlowDirection_pixelW = wilrtishu;
                fenquFlowDirection_pixelW *= 9;
            }
            List<double[]> data = (List<double[]>)shapesList[0];
            List<double[]> Text_InsertionPoints = (List<double[]>)shapesList[1];
            List<string> midefu = (List<string>)shapesList[2];
            float wenzigao = (float)(double)shapesList[3];
            int fenqu_pixelH = 84;//过街方向

            if (data.Count == 0)
            {
                return output_strArr;
            }

            List<double> yList = new List<double>();
            List<double> bList = new List<double>();
            float min_x = 0.0f, max_x = 0.0f, min_y = 0.0f, max_y = 0.0f;

            // yList gathers x values and bList gathers negated y values, so the bounds below are
            // in a y-down frame. Text points add both the insertion y and that y less the text
            // height.
            for (int i = 0; i < data.Count; i++)
            {
                for (int j = 0; j < data[i].Length / 2; j++)
                {
                    float xx = (float)data[i][j * 2];
                    float yy = -(float)data[i][j * 2 + 1];
                    yList.Add(xx);
                    bList.Add(yy);
                }
            }
            for (int i = 0; i < Text_InsertionPoints.Count; i++)
            {
                float yy = -(float)Text_InsertionPoints[i][1];
                float by = -(float)Text_InsertionPoints[i][1] - wenzigao;


                bList.Add(yy);
                bList.Add(by);
            }

            yList.Sort();
            bList.Sort();
            max_x = (float)yList[yList.Count - 1];
            min_x = (float)yList[0];
            max_y = (float)bList[bList.Count - 1];
            min_y = (float)bList[0];



            int D_changdu = 3;//顶部竖线长度
            int S_hugao = fenqu_pixelH;//上半区分画布垂直高度
            float hu_height = 0;//高度方向比例尺 Xmm内 / 画布像素数
            float hu_width = 0;//水平方向比例尺 Xmm内 / 画布像素数
            int cavas_x_tishu = 0;//画布水平偏移像素数
            int cavas_y_tishu = 0;//画布垂直偏移像素数

            // gao is the x extent and chang is the extent of the negated y values, text included.
            float gao = max_x - min_x;
            float chang = max_y - min_y;

            if (chang == 0 && gao == 0)
            {
                return output_strArr;
            }
            else if (chang == 0)//单边破损管线
            {
                cavas_y_tishu = 22;
                hu_width = gao / 120;//水平比例尺
                cavas_x_tishu = 60 - (int)(gao / hu_width / 2);//水平偏移

                for (int i = 0; i < data.Count; i++)
                {
                    if (!output_strArr[0].Equals(""))
                        output_strArr[0] += ",";
                    for (int j = 0; j < data[i].Length / 2; j++)
                    {
                        int x = (int)((data[i][j * 2] - min_x) / hu_width + 30 + cavas_x_tishu);//水平偏移Y

                        int y = cavas_y_tishu;

                        output_strArr[0] += x + ",y:" + y;
                        if (j != data[i].Length / 2 - 1)
                            output_strArr[0] += ",";
                    }
                }
                for (int i = 0; i < Text_InsertionPoints.Count; i++)
                {
                    int sx = (int)((Text_InsertionPoints[i][0] - min_x) / hu_width + 30 + cavas_x_tishu);//水平偏移
                    if (sx < 3)
                        sx = 3;
                    else if (sx > 150)
                        sx = 150;
                    int sy = cavas_y_tishu;

                    if (!output_strArr[1].Equals(""))
                    {
                        output_strArr[1] += ",";
                        output_strArr[2] += ",";
                    }

                    output_strArr[1] += sx + ",y:" + sy;

                    output_strArr[2] += midefu[i];
                }

                output_strArr[3] = (45).ToString();                     //画布总高度
                return output_strArr;
            }
            else if (gao == 0)//单边破损管线
            {
                cavas_x_tishu = 90;
                hu_height = chang / 39;//垂直比例尺
                cavas_y_tishu = 3;//垂直偏移

                for (int i = 0; i < data.Count; i++)
                {
                    if (!output_strArr[0].Equals(""))
                        output_strArr[0] += ",";
                    for (int j = 0; j < data[i].Length / 2; j++)
                    {
                        int x = cavas_x_tishu;

                        int y = (int)((-data[i][j * 2 + 1] - min_y) / hu_height + 3 + cavas_y_tishu);//垂直偏移X

                        output_strArr[0] += x + ",y:" + y;
                        if (j != data[i].Length / 2 - 1)
                            output_strArr[0] += ",";
                    }
                }
                for (int i = 0; i < Text_InsertionPoints.Count; i++)
                {
                    int sx = cavas_x_tishu;
                    int sy = (int)((-Text_InsertionPoints[i][1] - min_y) / hu_height + 3 + cavas_y_tishu);//垂直偏移Y
                    if (!output_strArr[1].Equals(""))
                    {
                        output_strArr[1] += ",";
                        output_strArr[2] += ",";
                    }

                    output_strArr[1] += sx + ",y:" + sy;

                    output_strArr[2] += midefu[i];
                }

                output_strArr[3] = (45).ToString();//画布总高度
                return output_strArr;
            }


            bool x2t = false;
            float xyd = gao / chang;
            // Shapes more than ten times wider than tall get tighter label clamping below.
            if (xyd > 10)//可视化窗口显示的方向
                x2t = true;
            if (wilrtishu == 0)
            {

                // Scale choice by aspect ratio: 20 or more stretches to 120×6 px, 1.43 or more
                // uses one scale with a width of 120, 0.95 or more stretches to 120×84, 0.143 or
                // more uses one scale with a height of 84, and anything lower stretches to 12×84.
                // For example a 1000×500 shape has a ratio of 2 and is drawn at 120×60 px.
                if (xyd >= 120f / fenquFlowDirection_pixelW)//善变比例尺
                {
                    hu_width = gao / 120;
                    hu_height = chang / fenquFlowDirection_pixelW;
                }
                else if (xyd >= 120f / fenqu_pixelH)
                {
                    hu_width = gao / 120;
                    hu_height = hu_width;
                }
                else if (xyd >= 120f / fenqu_pixelH / 1.5f)
                {
                    hu_width = gao / 120;
                    hu_height = chang / fenqu_pixelH;
                }
                else if (xyd >= 12f / fenqu_pixelH)
                {
                    hu_height = chang / fenqu_pixelH;
                    hu_width = hu_height;
                }
                else
                {
                    hu_height = chang / fenqu_pixelH;
                    hu_width = gao / 12;
                }
            }
            else
            {
                hu_width = gao / 120;
                hu_height = chang / fenquFlowDirection_pixelW;
            }

            int canvas1_height = fenqu_pixelH;//画布高度
            // Drawings under 39 px tall get a 39 px area. Taller ones are rounded up to a multiple
            // of 15 including the 3 px margins, for example 60 px gives (60+6)/15+0.4 = 4.8,
            // rounded to 5, so 75 total and 69 inner.
            if (((float)chang / hu_height) < ((45 - (2 * D_changdu))))
            {
                canvas1_height = (45 - (2 * D_changdu));
            }
            else
            {
                float qzhi = (float)chang / hu_height;
                double sj = Math.Round(((float)chang / hu_height + 2 * D_changdu) / 15 + 0.4, 0) * 15;
                canvas1_height = (int)(Math.Round(((float)chang / hu_height + 2 * D_changdu) / 15 + 0.4, 0) * 15) - (2 * D_changdu);
            }
            output_strArr[3] = (canvas1_height + 2 * D_changdu).ToString();                     //画布总高度

            // Centres the drawing vertically inside canvas1_height and horizontally around pixel
            // 90, for example 69 and 60 give an offset of 34-30 = 4.
            cavas_y_tishu = canvas1_height / 2 - (int)((float)chang / hu_height / 2);//垂直偏移

            cavas_x_tishu = 60 - (int)(gao / hu_width / 2);//水平偏移

            #region 生成画布信息3
            for (int i = 0; i < data.Count; i++)
            {
                if (!output_strArr[0].Equals(""))
                    output_strArr[0] += ",";
                for (int j = 0; j < data[i].Length / 2; j++)
                {
                    int x = (int)((data[i][j * 2] - min_x) / hu_width + 30 + cavas_x_tishu);//水平偏移Y

                    int y = (int)((-data[i][j * 2 + 1] - min_y) / hu_height + D_changdu + cavas_y_tishu);//垂直偏移Y

                    output_strArr[0] += x + ",y:" + y;
                    if (j != data[i].Length / 2 - 1)
                        output_strArr[0] += ",";
                }
            }

            for (int i = 0; i < Text_InsertionPoints.Count; i++)
            {
                // Moves each label right by 3 pixels per character before clamping.
                float wen_ts = midefu[i].Length * 3/*每个字占3像素*/;
                int sx = (int)((Text_InsertionPoints[i][0] - min_x) / hu_width + 30 + wen_ts + cavas_x_tishu);//水平偏移
                // Labels left of pixel 30 snap to 15 and labels past 164 to 164. For very wide
                // shapes the snap limits narrow to 40 and 130.
                if (sx < 30)
                    sx = 15;
                else if (sx > 164)
                    sx = 164;
                if (x2t)
                {
                    if (sx < 40)
                        sx = 15;
                    else if (sx > 130)
                        sx = 164;
                }



                // Places the label by the top of its text box (insertion y less the text height in
                // the flipped frame) and keeps it between 0 and 77 pixels.
                int sy = (int)((-Text_InsertionPoints[i][1] - wenzigao - min_y) / hu_height + cavas_y_tishu);//垂直偏移Y
                if (sy < 0)
                    sy = 0;
                else if (sy > fenqu_pixelH + D_changdu - 10)
                    sy = fenqu_pixelH + D_changdu - 10;

                if (!output_strArr[1].Equals(""))
                {
                    output_strArr[1] += ",";
                    output_strArr[2] += ",";
                }

                output_strArr[1] += sx + ",y:" + sy;

                output_strArr[2] += midefu[i];
            }
            #endregion

            return output_strArr;
        }


        /// <summary>
        /// Changes bottom-left alignment to left and bottom-right alignment to right for each Text
        /// entity in the selection, leaving other alignments as they are. The returned array has
        /// one null entry per entity.
        /// </summary>
        public string[] xiugaiwenziduiqifangshi()
        {
            SelectionSet myselection = mySelectionSets("Text", "");//MText真实字符长度不准确，导致中心点对齐时字符文字对齐出现偏差，用Text才能获取真实中心点对齐坐标
            BoFang("CH_gousi1.wav");
            int count = myselection.Count;

            string[] strArr = new string[count];

            for (int i = 0; i < count; i++)
            {
                c_Text = myselection[i];
                if (c_Text.Alignment == Entity.acAlignment.acAlignmentBottomLeft)
                {
                    c_Text.Alignment = Entity.acAlignment.acAlignmentLeft;
                }
                else if (c_Text.Alignment == Entity.acAlignment.acAlignmentBottomRight)
                {
                    c_Text.Alignment = Entity.acAlignment.acAlignmentRight;
                }
            }


            return strArr;
        }







        /// <summary>
        /// 根据指定的进度来返回处于大于或等于该进度的最近递增进度数
        /// </summary>
        /// <param name="num">根据该数据来判断所返回的进度数</param>
        /// <param name="intr">按该既定进度递增</param>
        /// <returns></returns>
        private int ceiling(double num, int intr)
        {
            // Rounds num/intr after adding 0.05, so values are snapped to the nearest step with a
            // slight upward bias, not always up. For example 12 with step 5 gives 2.45, rounded to
            // 2, so 10, and 13 gives 2.65, rounded to 3, so 15.
            return (int)(Math.Round(num / (double)intr + 0.05) * intr);
        }





        /// <summary>
        /// 判断字符串是否是数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private int IsNumeric(string str)
        {
            // Returns 0 for null, empty or any text that is not wholly digits with an optional
            // decimal part. "2.5" gives 3 and "2.4" gives 2 through ceiling with step 1, and a
            // digit string beyond the int range makes int.Parse throw.
            int re = 0;
            if (str != null && !str.Equals("") && Regex.IsMatch(str, @"^\d+(\.\d+)?$"))
            {
                Match mch = Regex.Match(str, @"\d+(\.\d+)?");
                str = mch.Value;
                if (str.Contains("."))
                    re = ceiling(float.Parse(str), 1);
                else
                    re = int.Parse(str);
            }
            return re;
        }




        private string gjjb(string pj)
        {
            // Returns the first number with at most three decimals kept, for example "abc12.3456"
            // gives "12.345", or an empty string when there is no digit.
            Regex myReg = new Regex(@"\d+(\.\d{1,3})?");
            return myReg.Match(pj).Value;
        }
        private float gjzj(string pj)
        {
            // Parses the text between "正中" and the first colon as a float. If pj does not match,
            // the group is empty and float.Parse throws a FormatException.
            string pattern1 = @"(.+)正中(.*):(.*)┊(.*)-(.*)";
            Match mch = Regex.Match(pj, pattern1);
            return float.Parse(mch.Groups[2].Value);
        }






        /// <summary>
        /// 清除管径值中的标记，留下纯管径值
        /// </summary>
        /// <param name="pj">管径值</param>
        /// <returns></returns>
        private static string gs_gg_jj(string pj)
        {
            string result = pj;

            // Extracts the first "[DN]width X height" part, for example "pipe DN300X200 mm"
            // becomes "DN300X200". Only an upper-case X matches, and anything else is returned
            // unchanged.
            string pattern1 = @"(DN){0,1}(\d+)X(\d+)";
            if (Regex.IsMatch(pj, pattern1))
            {
                Match mch = Regex.Match(pj, pattern1);
                result = mch.Groups["1"].Value + mch.Groups["2"].Value + "X" + mch.Groups["3"].Value;
            }
            return result;
        }





        /// <summary>
        /// 计算矩形或圆形管线截面尺寸面积
        /// </summary>
        /// <param name="pj">管线标记</param>
        /// <returns>矩管宽 or 矩宽x高 or 圆直径</returns>
        private int Lmj1pgs(string pj)
        {
            // Stays 2 when neither pattern matches.
            int sgsize = 2;
            //d3(500x400)
            string pattern1 = @"(?<direction>\w )(?<notation>DN|dn){0,1}(?<dicmt>\d+)";
            if (Regex.IsMatch(pj, pattern1))
            {
                Match mch = Regex.Match(pj, pattern1);
                sgsize = int.Parse(mch.Groups["dicmt"].Value);//圆管
            }
            else
            {
                //d3(500x400)
                pattern1 = @"(?<direction>\w )(?<notation>DN|dn){0,1}\((.*?)\)";
                if (Regex.IsMatch(pj, pattern1))
                {
                    Match mch = Regex.Match(pj, pattern1);
                    // For a parenthesised size such as "d (500x400)" the sizes are summed by gjgs,
                    // giving 900.
                    sgsize = gjgs(mch.Value);
                }
            }

            return sgsize;
        }




        private int gjgs(string pj)
        {
            int sgsize = 0;

            // Adds every run of 3 or 4 digits, so "500x400" gives 900 and "12x40" gives 0 because
            // shorter runs are ignored.
            Regex r = new Regex(@"(?<dicmt>[\d]{3,4})");
            for (Match mch = r.Match(pj); mch.Success; mch = mch.NextMatch())
            {
                sgsize += int.Parse(mch.Groups["dicmt"].Value);
            }

            return sgsize;
        }



        /// <summary>
        /// Offsets point1 by up_l along the perpendicular and left_l backwards along a direction at
        /// angle r, with r reduced modulo π. For example r = 0 gives (x - left_l, y + up_l). Only r
        /// exactly equal to π/2 or 1.5π takes the special cases, and the third coordinate stays 0.
        /// </summary>
        private double[] CalTranslatedPoint(double[] point1, double r, double up_l, double left_l)
        {
            double[] re = new double[3];
            if (r == Math.PI / 2)
            {
                re[0] = point1[0] - up_l;
                re[1] = point1[1] - left_l;
            }
            else if (r == Math.PI * 1.5)
            {
                re[0] = point1[0] + up_l;
                re[1] = point1[1] + left_l;
            }
            else
            {
                if (r >= Math.PI)
                    r -= Math.PI;

                if (r < Math.PI / 2)
                {
                    re[0] = point1[0] - up_l * Math.Sin(r) - left_l * Math.Cos(r);
                    re[1] = point1[1] + up_l * Math.Cos(r) - left_l * Math.Sin(r);
                }
                else
                {
                    // Angles in [π/2, π) are mirrored to π - r, which flips the sign of the sine
                    // terms.
                    r = Math.PI - r;
                    re[0] = point1[0] + up_l * Math.Sin(r) - left_l * Math.Cos(r);
                    re[1] = point1[1] + up_l * Math.Cos(r) + left_l * Math.Sin(r);
                }
            }
            return re;
        }


        /// <summary>
        /// Reads lines and polylines from the selection as PointF arrays with y negated, then
        /// shifts all of them together so the smallest x and y become 5.
        /// </summary>
        public List<PointF[]> GetPointF()
        {
            BoFang("CH_gousi9.wav");
            SelectionSet myselection = mySelectionSets("Lwpolyline", "");
            List<PointF[]> re = new List<PointF[]>();
            float max_x = float.MinValue, min_x = float.MaxValue, max_y = float.MinValue, min_y = float.MaxValue;
            for (var i = 0; i < myselection.Count; i++)
            {
                if (myselection[i].ObjectName == "AcDbLine")
                {
                    c_Line = myselection[i];
                    PointF[] tmp = new PointF[2];
                    tmp[0] = new PointF((float)c_Line.StartPoint[0], -(float)c_Line.StartPoint[1]);
                    // Line points have their y negated, like polyline points below.
                    min_x = Math.Min(min_x, tmp[0].X); min_y = Math.Min(min_y, tmp[0].Y);
                    tmp[1] = new PointF((float)c_Line.EndPoint[0], -(float)c_Line.EndPoint[1]);
                    min_x = Math.Min(min_x, tmp[1].X); min_y = Math.Min(min_y, tmp[1].Y);
                    re.Add(tmp);
                }
                else if (myselection[i].ObjectName == "AcDbPolyline")
                {
                    Entity c_PL = myselection[i];
                    double[] OneCoords = null;
                    // A closed polyline gets its first vertex repeated at the end, as in
                    // PickShape_Info.
                    if (c_PL.Closed)//判断多段线是否闭合
                    {
                        double[] Coords = (double[])c_PL.Coordinates;
                        OneCoords = new double[Coords.Length + 2];
                        Coords.CopyTo(OneCoords, 0);
                        OneCoords[Coords.Length] = Coords[0];
                        OneCoords[Coords.Length + 1] = Coords[1];
                    }
                    else
                        OneCoords = (double[])c_PL.Coordinates;

                    PointF[] tmp = new PointF[OneCoords.Length / 2];
                    int xiabiao = 0;
                    for (var j = 0; j < OneCoords.Length; j += 2)
                    {
                        tmp[xiabiao] = new PointF((float)OneCoords[j], -(float)OneCoords[j + 1]);
                        // A min_x of float.MaxValue means no point has been seen yet, so the
                        // first point sets all four bounds.
                        if (min_x == float.MaxValue)
                        {
                            max_x = tmp[xiabiao].X; max_y = tmp[xiabiao].Y;
                            min_x = tmp[xiabiao].X; min_y = tmp[xiabiao].Y;
                        }
                        else
                        {
                            max_x = Math.Max(max_x, tmp[xiabiao].X);
                            max_y = Math.Max(max_y, tmp[xiabiao].Y);
                            min_x = Math.Min(min_x, tmp[xiabiao].X);
                            min_y = Math.Min(min_y, tmp[xiabiao].Y);
                        }
                        xiabiao++;
                    }

                    re.Add(tmp);
                }
            }
            if (re.Count > 0)
            {
                // Lowering the minima by 5 before subtracting leaves a 5-unit margin, for example
                // a minimum x of 100 moves that point to x = 5.
                min_x -= 5; min_y -= 5;//加点边距
                for (var i = 0; i < re.Count; i++)//统一偏移
                {
                    PointF[] tmp = re[i];
                    for (var j = 0; j < tmp.Length; j++)
                    {
                        // PointF is a struct, but indexing the array element changes the stored
                        // point itself.
                        tmp[j].X -= min_x;
                        tmp[j].Y -= min_y;
                    }
                    re[i] = tmp;
                }
            }
            return re;
        }

    }
}
