using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Earth;
using ToCAD;
namespace Publics
{
    public partial class Acad : Methods
    {
        #region 字段属性
        private Entity c_Text, c_PLine, c_Line, c_Arc;
        static System.Speech.Synthesis.SpeechSynthesizer reader;
        #endregion
        #region 连接、打开AutoCAD程序
        /// <summary>
        /// 连接到AutoCAD
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConnectCAD(GlobalSetup Gsetup = null)
        {
            if (Apption.Connect(true, true))
            {
                TextTypy(GlobalSetup.bzys, GlobalSetup.bzzk);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 最大化/最小化AutoCAD窗口
        /// </summary>
        /// <param name="s">1：最小化，-1：最大化</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetWindow(int s)
        {
            try
            {
                if (s == 1)
                    Apption.MinWindow();
                else if (s == -1)
                    Apption.MaxWindow();
            }
            catch 
            { }
        }
        #endregion
        #region 播放器的方法
        /// <summary>
        /// 初始化播放器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool NewBoFang()
        {
            try
            {
                reader = new System.Speech.Synthesis.SpeechSynthesizer();
                // Speaking an empty string up front starts the synthesizer, so later prompts do
                // not pay that cost.
                reader.SpeakAsync("");
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 提示音播放
        /// </summary>
        /// <param name="txt"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool BoFang(string txt)
        {
            try
            {
                // Any exception while playing, such as an uninitialised reader, becomes false so a
                // prompt never interrupts the drawing work.
                return BoFang1(txt);
            }
            catch
            {
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool BoFang1(string txt)
        {
            bool CGBoFang = false;
            if (GlobalSetup.kqyyts)
            {
                // System speech is used unless the prompt is one of the two selection prompts;
                // those two always go to the .wav file path.
                if (GlobalSetup.xtyyts && txt != "选择钢筋标注线" && txt != "选择钢筋标注文字")
                {
                    // Cancelling queued speech first keeps prompts from piling up when several are
                    // triggered in quick succession.
                    reader.SpeakAsyncCancelAll();    //停止播放之前的语音线程
                    reader.SpeakAsync(txt);
                    CGBoFang = true;
                }
                else
                {
                    // The .wav name is the prompt text itself, looked up in the configuration
                    // folder; a missing file just plays nothing and returns false.
                    string tmp = EssInfo.confPath + "\\" + txt + (txt.EndsWith(".wav") ? "" : ".wav");
                    if (System.IO.File.Exists(tmp))
                    {
                        player.SoundLocation = tmp;          //设置要播放的.wav格式音频文件名称
                        player.LoadAsync();
                        player.Play();     //播放声音wav
                        CGBoFang = true;
                    }
                }
            }
            return CGBoFang;
        }
        #endregion
        #region 选择集有关
        /// <summary>
        /// 获取右侧窗口选择集
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SelectionSet mySelectionSets()
        {
            SelectionSet ss = new SelectionSet();
            ss.SelectOnScreen();
            return ss;
        }
        /// <summary>
        /// 获取右侧窗口选择集
        /// </summary>
        /// <param name="entity">实体：含有LINE、PLINE都会被选中，false：多选</param>
        /// <param name="layer">图层：传空""则该字段不参加选择，下同</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SelectionSet mySelectionSets(string entity, string layer)
        {
            SelectionSet ss = new SelectionSet();
            // Builds a DXF filter: group code 0 is the entity type and group code 8 the layer; an
            // empty layer leaves the filter on type only.
            int gs = 1;
            if (layer != "")
                gs++;
            short[] gp = new short[gs];
            object[] v1 = new object[gs];
            gp[0] = 0;
            v1[0] = entity;
            if (layer != "")
            {
                gp[1] = 8;
                v1[1] = layer;
            }
            ss.SelectOnScreen(gp, v1);
            return ss;
        }
        #endregion
        /// <summary>
        /// 弧度转换为0~π
        /// </summary>
        /// <param name="hd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double RadianChange(double hd)
        {
            double hd_R = hd;
            // Angles above π are folded back, so 3π/2 becomes π/2 and the result stays in 0..π.
            if (hd > Math.PI)
                hd_R = Math.Abs(hd_R - 2 * Math.PI);
            return hd_R;
        }
        /// <summary>
        /// 点坐标转换为弧度值
        /// </summary>
        /// <param name="ptSt"></param>
        /// <param name="ptEd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double PointToRadian(double[] ptSt, double[] ptEd)
        {
            return Utility.AngleFromXAxis(ptSt, ptEd);
        }
        #region 提示有关
        /// <summary>
        /// 提示用户输入整数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="num">默认数值，当用户输入等于空时，将返回这个默认值</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PromptInputNumber(string info, int num)
        {
            int rst = Utility.GetInteger(info);
            // A return of -1 means the user gave empty input, so the caller's default is used; an
            // actual entry of -1 also becomes the default.
            if (rst == -1)       //用户输入等于空操作
                rst = num;
            return rst;
        }
        /// <summary>
        /// 提示用户输入字符串
        /// </summary>
        /// <param name="info"></param>
        /// <param name="str">默认数值，当用户输入等于空时，将返回这个默认值</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string PromptInputString(string info, string str)
        {
            string rst = Utility.GetString(false, info);
            // An empty reply means the default is returned.
            if (rst == "")
                rst = str;
            return rst;
        }
        /// <summary>
        /// 提示窗口信息
        /// </summary>
        /// <param name="info"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PromptMessage(string info)
        {
            try
            {
                // Used only to show the prompt and wait for a click; the picked entity and any
                // error from cancelling are ignored.
                Utility.GetEntity(info);
            }
            catch
            { }
        }
        #endregion
        #region 字体及文字样式设置有关
        /// <summary>
        /// 设置文字样式
        /// </summary>
        /// <param name="bzys">字样字体</param>
        /// <param name="bzzk">字样宽度</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TextTypy(string bzys, float bzzk)
        {
            bool sfcg = false;
            try
            {
                TextStyle tsStyle = Document.AddTextStyle(bzys);
                // Only the three known style names set sfcg; any other name still creates the
                // style but does not apply the width or activate it.
                if (bzys == "CHINESES")
                {
                    tsStyle.Font = new FontType("仿宋");
                    sfcg = true;
                }
                else if (bzys == "CHINESEF")
                {
                    tsStyle.Font = new FontType("黑体");
                    sfcg = true;
                }
                else if (bzys == "MYORIA")
                {
                    try
                    {
                        tsStyle.FontFile = "MYORIAD.TTF";
                        tsStyle.BigFontFile = "CHINA_D.SHX";
                        sfcg = true;
                    }
                    catch
                    {
                        // The CAD window is minimised first so the message box is not hidden
                        // behind it.
                        SetWindow(1);
                        System.Windows.Forms.MessageBox.Show("在字体文件夹没有找到\"MYORIAD.TTF\",\r\n请安装好该字体文件，还原CAD字体样式。", "批量处理钢筋图", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                if (sfcg)
                {
                    tsStyle.Width = bzzk;
                    Document.ActiveTextStyle(bzys);
                }
            }
            catch
            { }
            return sfcg;
        }
        #endregion
        #region 图层有关
        /// <summary>
        /// 替换钢筋符号
        /// </summary>
        /// <param name="pj">原始信息</param>
        /// <param name="yjg">一级钢符号</param>
        /// <param name="ejg">二级钢符号</param>
        /// <param name="sjg">三级钢符号</param>
        /// <param name="sijg">四级钢符号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string thgjfh(string pj, string yjg, string ejg, string sjg, string sijg)
        {
            // Higher symbols are replaced first. If a symbol string occurs inside another, this
            // order decides which one wins; an empty symbol string makes Replace throw.
            pj = pj.Replace(sijg, "HRB335");
            pj = pj.Replace(sjg, "HRB335");
            pj = pj.Replace(ejg, "HPB300");
            pj = pj.Replace(yjg, "HPB300");
            return pj;
        }
        /// <summary>
        /// 新建图层并作为当前图层
        /// </summary>
        /// <param name="layerName">图层名称</param>
        /// <param name="color">图层颜色</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLayer(string layerName, int color = -1)
        {
            Layer ly = Layers.Add(layerName);
            if (color > -1)
                ly.Color = color;
            Document.ActiveLayer(layerName);
        }
        /// <summary>
        /// 将指定图层设为当前图层
        /// </summary>
        /// <param name="layerName">图层名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AsCurrentLayer(string layerName)
        {
            Document.ActiveLayer(layerName);
        }
        /// <summary>
        /// 将所有图层显示或关闭
        /// </summary>
        /// <param name="OnOff"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowOrOffAllLayer(bool OnOff)
        {
            for (int ii = 0; ii < Layers.Count; ii++)
            {
                Layers[ii].LayerOn = OnOff;
            }
        }
        /// <summary>
        /// 将指定图层显示或关闭
        /// </summary>
        /// <param name="layerName">图层名称</param>
        /// <param name="OnOff"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowOrOffLayer(string[] layerName, bool OnOff)
        {
            for (int ii = 0; ii < layerName.Length; ii++)
            {
                for (int jj = 0; jj < Layers.Count; jj++)
                {
                    if (layerName[ii].Equals(Layers[jj].Name))
                    {
                        Layers[jj].LayerOn = OnOff;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 将指定图层外的所有图层显示或关闭
        /// </summary>
        /// <param name="layerName">图层名称</param>
        /// <param name="OnOff"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseOtherLayer(string[] layerName, bool OnOff)
        {
            for (int ii = 0; ii < Layers.Count; ii++)
            {
                bool tmp = false;
                for (int jj = 0; jj < layerName.Length; jj++)
                {
                    // Contains, not Equals: a layer stays untouched when its name occurs inside
                    // any listed entry, so "A" is kept when "AB" is listed.
                    if (layerName[jj].Contains(Layers[ii].Name))
                    {
                        tmp = true;
                        break;
                    }
                }
                if (!tmp)
                    Layers[ii].LayerOn = OnOff;
            }
        }
        /// <summary>
        /// 获取选择集实体所处图层名称
        /// </summary>
        /// <param name="entity">实体类型</param>
        /// <param name="original">已存在于控件中的值</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] GetLayerName(string entity, string original)
        {
            string[] strarray = null;
            SelectionSet ss = mySelectionSets(entity, "");
            int num = ss.Count;
            if (num > 0)
            {
                HashSet<string> dt = new HashSet<string>();
                // Existing comma-separated values are merged with the picked layers; duplicates
                // collapse and the result is sorted. The method returns null when nothing is
                // picked.
                if (original != null && original != "")
                {
                    string[] temp = original.Split(',');
                    foreach (var item in temp)
                    {
                        dt.Add(item);
                    }
                }
                for (int ii = 0; ii < num; ii++)
                {
                    dt.Add(ss[ii].Layer.ToString());
                }
                strarray = new string[dt.Count];
                dt.CopyTo(strarray);
                Array.Sort(strarray);
            }
            return strarray;
        }
        /// <summary>
        /// 获取右侧窗口选择集所处图层名称
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] GetLayerName()
        {
            string[] strarray = null;
            SelectionSet ss = mySelectionSets();
            int num = ss.Count;
            if (num > 0)
            {
                HashSet<string> layers = new HashSet<string>();
                for (int ii = 0; ii < num; ii++)
                {
                    layers.Add(ss[ii].Layer.ToString());
                }
                strarray = new string[layers.Count];
                layers.CopyTo(strarray);
                Array.Sort(strarray);
            }
            return strarray;
        }
        #endregion
        #region 图纸有关
        /// <summary>
        /// 鼠标选中文字实体
        /// </summary>
        /// <param name="info"></param>
        /// <param name="sqhwzys"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string PickText(string info, int sqhwzys = -1)
        {
            try
            {
                c_Text = Utility.GetEntity(info);
                // A negative colour leaves the picked text's colour unchanged.
                if (sqhwzys >= 0)
                    c_Text.Color = sqhwzys;
                BoFang("选取钢筋装配图已改变颜色的文字");
                return c_Text.TextString;
            }
            catch
            {
                BoFang("选取文件有误，请检查");
                // An empty string signals a failed or cancelled pick to callers.
                return "";
            }
        }
        /// <summary>
        /// 可自动批处理图纸信息
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] PickText(int color)
        {
            SelectionSet ss = mySelectionSets("TEXT", "");
            BoFang("批处理装配图信息");
            int num = ss.Count;
            string[] strarray = new string[num];
            for (int ii = 0; ii < num; ii++)
            {
                c_Text = ss[ii];
                // Every selected text is recoloured so the user can see which ones have been
                // processed.
                strarray[ii] = c_Text.TextString.Trim();
                ss[ii].Color = color;
            }
            return strarray;
        }
        /// <summary>
        /// 鼠标选中钢筋文字实体后的转换处理
        /// </summary>
        /// <param name="info">提示询问信息</param>
        /// <param name="wzmpj">文字没配筋的默认信息</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string PickReinforcingBars(string info, string wzmpj)
        {
            string rst = "";
            string txt = PickText(info, GlobalSetup.sqhwzys);
            if (string.IsNullOrEmpty(txt))
            {
                rst = PromptInputString("选择图纸文字有误,请输入信息: " + wzmpj, wzmpj);
            }
            else
            {
                txt = thgjfh(txt, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                string patt = @"(?<X1>W65\+)(?<BLank>HRBF335E\+)(?<X2>\d{9})";
                if (Regex.IsMatch(txt, patt))
                {
                    Match m = Regex.Match(txt, patt);
                    rst = m.Groups["X1"].Value + m.Groups["BLank"].Value + m.Groups["X2"].Value;
                }
            }
            return rst;
        }
        /// <summary>
        /// 鼠标选中钢筋排布文字处理
        /// </summary>
        /// <param name="info">提示询问信息</param>
        /// <param name="wzmpj">文字没配筋的默认信息</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string PickWallReinforcingBars(string info, string wzmpj)
        {
            string rst = "";
            string txt = PickText(info, GlobalSetup.sqhwzys);
            if (string.IsNullOrEmpty(txt))
            {
                rst = PromptInputString("选择图纸文字有误,请输入信息: " + wzmpj, wzmpj);
            }
            else
            {
                txt = thgjfh(txt, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);        //钢筋文字替换
                string patt = @"\(4\+B16@2\+C25\)";
                if (Regex.IsMatch(txt, patt))
                {
                    Match m = Regex.Match(txt, patt);
                    rst = m.Groups["X1"].Value + m.Groups["BLank"].Value + "|" + m.Groups["X2"].Value;
                }
                // Falls back to manual input whenever nothing was extracted from the text.
                if (string.IsNullOrEmpty(rst))
                {
                    rst = PromptInputString("选择图纸文字有误,请输入信息: " + wzmpj, wzmpj);
                }
            }
            return rst;
        }
        /// <summary>
        /// 鼠标左键单击交互
        /// </summary>
        /// <param name="info">提示询问信息</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double[] ClickSelectPoint(string info)
        {
            double[] pt = Utility.GetPoint(info);
            BoFang("请转至命令行操作");
            return pt;
        }
        /// <summary>
        /// 鼠标左键单击交互
        /// </summary>
        /// <param name="pt">参考点</param>
        /// <param name="info">提示询问信息</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double[] ClickSelectPoint(double[] pt, string info)
        {
            double[] rst = Utility.GetPoint(pt, info);
            BoFang("请转至命令行操作");
            if (rst != null)
            {
                BoFang("选择完毕，请转至左侧窗口操作");
            }
            return rst;
        }
        /// <summary>
        /// 布置标注测量尺寸
        /// </summary>
        /// <param name="fzjb"></param>
        /// <returns>两点距离(fzjb=true)或横纵向最大长度(fzjb=false)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int MeasuringLength1(string info, bool fzjb)
        {
            int tmp = 0;
            double[] pt1 = Utility.GetPoint(info);
            BoFang("请转至命令行操作");
            double[] pt2 = Utility.GetPoint(pt1, "");
            BoFang("选择完毕，请转至左侧窗口操作");
            double dx = Math.Abs(pt1[0] - pt2[0]);
            double dy = Math.Abs(pt1[1] - pt2[1]);
            if (fzjb)
                tmp = (int)Math.Sqrt(dx * dx + dy * dy + 0.05);
            else
                tmp = (int)(Math.Max(dx + 0.05, dy + 0.05));  //这里防止int小数点影响
            return tmp;
        }
        /// <summary>
        /// 布置标注测量尺寸
        /// </summary>
        /// <param name="fzjb"></param>
        /// <returns>第2位：结合角度(fzjb=true)、长宽比例(fzjb=false)，第3位和第4位：偏移坐标</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double[] MeasuringLength(string info, bool fzjb)
        {
            double[] tmp = new double[4];
            double[] pt1 = Utility.GetPoint(info);
            BoFang("请转至命令行操作");
            double[] pt2 = Utility.GetPoint(pt1, "");
            BoFang("选择完毕，请转至左侧窗口操作");
            double dx = Math.Abs(pt1[0] - pt2[0]);
            double dy = Math.Abs(pt1[1] - pt2[1]);
            if (fzjb)
            {
                tmp[0] = Math.Sqrt(dx * dx + dy * dy);
                tmp[1] = Utility.AngleFromXAxis(pt1, pt2);
            }
            else
            {
                tmp[0] = Math.Max(dx, dy);
                // 1.571 is about π/2, marking a mostly vertical measurement, while 0 marks a
                // horizontal one.
                tmp[1] = dx > dy ? 0 : 1.571;
            }
            // Elements 2 and 3 hold the first picked point as the offset origin.
            tmp[2] = pt1[0];
            tmp[3] = pt1[1];
            return tmp;
        }
        /// <summary>
        /// 绘制多段线
        /// </summary>
        /// <param name="layerName">图层名称</param>
        /// <param name="pt">二维点坐标</param>
        /// <param name="width">线宽</param>
        /// <param name="color">颜色</param>
        /// <param name="Thickness">厚度，用于生成SolidModel模型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawPolyLine(string layerName, double[] pt, float width, int color = -1, float Thickness = -1)
        {
            if (layerName != "")
                AddLayer(layerName, color);
            c_PLine = Document.AddLightWeightPolyline(pt);
            c_PLine.ConstantWidth = width;
            if (color > -1)
                c_PLine.Color = color;
            if (Thickness > -1)
                c_PLine.Thickness = Thickness;
        }
        /// <summary>
        /// 绘制线段
        /// </summary>
        /// <param name="ptSt">起点坐标</param>
        /// <param name="ptEd">终点坐标</param>
        /// <param name="color">颜色</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawLine(double[] ptSt, double[] ptEd, int color)
        {
            c_Line = Document.AddLine(ptSt, ptEd);
            c_Line.Color = color;
        }
        /// <summary>
        /// 绘制线段
        /// </summary>
        /// <param name="layerName">图层名称</param>
        /// <param name="ptSt">起点坐标</param>
        /// <param name="ptEd">终点坐标</param>
        /// <param name="color">颜色</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawLine(string layerName, double[] ptSt, double[] ptEd, int color = 0)
        {
            Document.ActiveLayer(layerName);
            c_Line = Document.AddLine(ptSt, ptEd);
            // Colour 0 and below keep the layer's colour, unlike the other overload, which always
            // sets it.
            if (color > 0)
                c_Line.Color = color;
        }
        /// <summary>
        /// 绘制文字
        /// </summary>
        /// <param name="layerName">图层名称</param>
        /// <param name="txt">文字信息</param>
        /// <param name="pt">插入点坐标</param>
        /// <param name="fontHeight">字高</param>
        /// <param name="radian">旋转弧度</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DimensionText(string layerName, string txt, double[] pt, float fontHeight, double radian)
        {
            if (layerName != "")
                Document.ActiveLayer(layerName);
            c_Text = Document.AddText(txt, pt, fontHeight);
            c_Text.Rotation = radian;
        }
        /// <summary>
        /// 绘制文字
        /// </summary>
        /// <param name="txt">文字信息</param>
        /// <param name="pt">插入点坐标</param>
        /// <param name="fontHeight">字高</param>
        /// <param name="color">颜色</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DimensionText(string txt, double[] pt, float fontHeight, int color)
        {
            c_Text = Document.AddText(txt, pt, fontHeight);
            c_Text.Color = color;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DimensionReinforcingBarsLength1(float bzzg)
        {
            BoFang("标注钢筋长度");
            SelectionSet ss = mySelectionSets("LWPOLYLINE", "");
            for (int ii = 0; ii < ss.Count; ii++)
            {
                c_PLine = ss[ii];
                List<object> xata = (List<object>)c_PLine.GetXData("GJZPT");
                // The polyline must carry "GJZPT" extended data with at least six string entries
                // that parse as integers at positions 0, 1 and 4; missing data or non-numeric text
                // throws here and stops the whole loop.
                int GJFH = int.Parse((string)xata[0]), WZFH;
                // The code at position 1 is mapped to the index of the segment that starts the
                // annotated run; codes outside 1 to 12 map to segment 0.
                WZFH = FanHuiDuanShu(int.Parse((string)xata[1]));
                int QDNNZDZC = int.Parse((string)xata[4]);
                string QDNNZJ = (string)xata[5];
                string QDNNZM = QDNNZJ;
                // The annotation text is the value at position 5 followed by the number at
                // position 4, and stays empty when position 5 is empty.
                if (QDNNZJ != "")
                    QDNNZM += QDNNZDZC;
                double[] pt2d = new double[3]; //文字插入点坐标
                double[] pt2s = new double[3];
                double[] pt1s = c_PLine.Coordinates;
                double h = 0, w = 0;
                double k;
                // Walks each segment of the flat X,Y vertex list; a polyline with n vertices has
                // n-1 segments, so with 3 vertices the loop runs for segments 0 and 1.
                for (int jj = 0; jj < pt1s.Length / 2 - 1; jj++)
                {
                    h = Math.Abs(pt1s[jj * 2 + 2] - pt1s[jj * 2]);
                    w = Math.Abs(pt1s[jj * 2 + 3] - pt1s[jj * 2 + 1]);
                    k = Math.Sqrt(h * h + w * w);
                    // Segments shorter than 500 drawing units get no length label; the check uses
                    // the true segment length, not the larger of the X and Y offsets.
                    if (k < 500)
                        continue;
                    pt2s[0] = (pt1s[jj * 2] + pt1s[jj * 2 + 2]) / 2;
                    pt2s[1] = (pt1s[jj * 2 + 1] + pt1s[jj * 2 + 3]) / 2;
                    double[] pt1 = new double[] { pt1s[jj * 2], pt1s[jj * 2 + 1], 0 };
                    double[] pt2 = new double[] { pt1s[jj * 2 + 2], pt1s[jj * 2 + 3], 0 };
                    double hd = Utility.AngleFromXAxis(pt1, pt2);
                    // The extra annotation applies only when position 0 is above 1; it covers
                    // segments WZFH through WZFH+GJFH-1.
                    if (GJFH > 1)    //对钢筋名称进行批注
                    {
                        // Integer division: with QDNNZDZC = 25, the first and last segments of the
                        // run gain 12 and middle segments gain 25.
                        if (jj == WZFH)//若为排注数字
                            k += QDNNZDZC / 2;
                        else if (jj > WZFH && jj < WZFH + GJFH)
                        {
                            if (jj < WZFH + GJFH - 1)
                                k += QDNNZDZC;
                            else
                                k += QDNNZDZC / 2;
                            int txtLength = QDNNZM.Length;
                            // Segments within 0.1 radian of vertical place the text below the
                            // start point, shifted by 0.35 of the text height per character; other
                            // segments place it to the left and 50 units up.
                            if (hd > Math.PI / 2 - 0.1 && hd < Math.PI / 2 + 0.1)   //调整文字方向
                            {
                                pt2d[0] = pt1[0] - 50;
                                pt2d[1] = pt1[1] - bzzg * 0.35 * txtLength;
                            }
                            else
                            {
                                pt2d[0] = pt1[0] - bzzg * 0.35 * txtLength;
                                pt2d[1] = pt1[1] + 50;
                            }
                            c_Text = Document.AddText(QDNNZM, pt2d, bzzg);
                            c_Text.Rotate(pt2d, hd);
                        }
                    }
                    // The label is the segment length, after any added allowance, rounded through
                    // ceiling with a step of 5.
                    string txt = "" + ceiling(k, 5);
                    int tlen = txt.Length;
                    // Recomputes the midpoint from pt1 and pt2; the same value was already set in
                    // the statements above.
                    pt2s[0] = (pt1[0] + pt2[0]) / 2;
                    pt2s[1] = (pt1[1] + pt2[1]) / 2;
                    // For angles from just above π/2 up to π+0.1 the offsets are negated, so the
                    // label moves the other way along and across the line.
                    if (hd > Math.PI / 2 && hd < Math.PI + 0.1)
                        pt2s=CalTranslatedPoint(pt2s, hd, -bzzg * 0.25 , -tlen * bzzg * 0.3);
                    else
                        pt2s=CalTranslatedPoint(pt2s, hd, bzzg * 0.25, tlen * bzzg * 0.3);
                    c_Text = Document.AddText(txt, pt2s, bzzg);
                    c_Text.Rotate(pt2s, hd);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int FanHuiDuanShu(int bh)
        {
            int tmp = 0;
            // Maps a code to a segment index: 1–4 → 1, 5–8, 11 and 12 → 2, 9 → 3, 10 → 4, anything
            // else → 0.
            if (bh > 0 && bh < 5)
                tmp = 1;
            else if ((bh > 4 && bh < 9) || bh == 11 || bh == 12)
                tmp = 2;
            else if (bh == 9)
                tmp = 3;
            else if (bh == 10)
                tmp = 4;
            return tmp;
        }
        #endregion
        #region 图纸, 现仅用于施工图标号，梯板标注以及墙柱等标准族自动标号(横线)
        /// <summary>
        /// 鼠标框选横线
        /// </summary>
        /// <param name="lbx"></param>
        /// <param name="gldyxt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<double> DragSelectLine_OneWay(string lbx, int gldyxt)
        {
            List<double> tmp = new List<double>();
            BoFang("选择钢筋标注线");
            SelectionSet ss = mySelectionSets("LINE", lbx);    //获取选择集
            int count = ss.Count;
            if (count > 0)
            {
                BoFang("布置标注信息");
                int xy = 1;
                c_Line = ss[0];
                // The first selected line decides the direction for the whole set: a mostly
                // vertical line sets xy to 0, so X positions are collected; otherwise Y positions
                // are collected.
                if (Math.Abs(c_Line.StartPoint[0] - c_Line.EndPoint[0]) < Math.Abs(c_Line.StartPoint[1] - c_Line.EndPoint[1]))
                    xy = 0;
                for (int ii = 0; ii < count; ii++)
                {
                    c_Line = ss[ii];
                    tmp.Add(c_Line.StartPoint[xy]);
                }
                tmp.Sort(); //最小值到最大值
                int ss1 = 0;
                // Walks the sorted positions and drops any that lie closer than gldyxt to the kept
                // one before it. The loop bound is fixed before any removal, so the last values
                // may escape the check. Example: with positions 0, 50, 300, 310 and gldyxt = 100,
                // 50 is removed.
                for (int ii = 0; ii < tmp.Count - 2; ii++)   //排除两侧
                {
                    // Indexes tmp[ss1 + 1], so the loop must run at most Count-2 times using the
                    // original count.
                    if (tmp[ss1 + 1] < (tmp[ss1] + gldyxt))    //若同一道线上的两条线距离小于最小间距，则排除
                        tmp.RemoveAt(ss1 + 1);
                    else
                        ss1++;
                }
                // Element 0 of the result is the direction flag (0 or 1) stored as a double, and
                // the sorted positions follow it. The list stays empty when nothing is selected.
                tmp.Insert(0, xy);    //在首插入选择集方向
            }
            return tmp;
        }
        #endregion
        #region 图纸选筋
        /// <summary>
        /// 返回最终标注个数
        /// </summary>
        /// <param name="zdkj"></param>
        /// <param name="ydkj"></param>
        /// <param name="color"></param>
        /// <param name="bzzg"></param>
        /// <param name="bhq"></param>
        /// <param name="bhh"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> PickLineLength(int zdkj, int ydkj, int color, int bzzg, string bhq, int bhh)
        {
            List<int> tmp = new List<int>();
            BoFang("标注自动排布钢筋线");
            SelectionSet ss = mySelectionSets("LINE", "");    //获取选择集
            int count = ss.Count;
            if (count > 0)
            {
                BoFang("标注钢筋尺寸");
                string cdxy = "StartPointy";
                c_Line = ss[0];
                // As above, the first line's slope picks the sort column and target layer; a
                // mostly vertical line sorts by start Y.
                if (Math.Abs(c_Line.StartPoint[0] - c_Line.EndPoint[0]) < Math.Abs(c_Line.StartPoint[1] - c_Line.EndPoint[1]))
                {
                    AddLayer("MYORIA(3.2xhm3.2d)R-P", 6);
                }
                else
                {
                    cdxy = "StartPointx";
                    AddLayer("MYORIA(3.2xdm3.2h)R-P", 4);
                }
                double atan = c_Line.Angle;
                DataTable dt = new DataTable();
                dt.Columns.Add("StartPointx", typeof(double));
                dt.Columns.Add("StartPointy", typeof(double));
                dt.Columns.Add("EndPointx", typeof(double));
                dt.Columns.Add("EndPointy", typeof(double));
                dt.Columns.Add("Length", typeof(int));
                for (int ii = 0; ii < count; ii++)
                {
                    c_Line = ss[ii];
                    DataRow dr = dt.NewRow();
                    dr["StartPointx"] = c_Line.StartPoint[0];
                    dr["StartPointy"] = c_Line.StartPoint[1];
                    dr["EndPointx"] = c_Line.EndPoint[0];
                    dr["EndPointy"] = c_Line.EndPoint[1];
                    // Usable length is the line length minus both end allowances, rounded through
                    // ceiling with a step of 10, for example 2000-25-25 → 1950.
                    dr["Length"] = ceiling((c_Line.Length - zdkj - ydkj), 10);
                    dt.Rows.Add(dr);
                    c_Line.Color = color;
                }
                // Rows are sorted by the chosen start coordinate so that numbering follows
                // position, not pick order.
                dt.DefaultView.Sort = cdxy + " asc";
                DataTable dt1 = dt.DefaultView.ToTable();
                double[] pt = new double[3];
                for (int ii = 0; ii < dt1.Rows.Count; ii++)
                {
                    pt[0] = ((double)dt1.Rows[ii][0] + (double)dt1.Rows[ii][2]) / 2;
                    pt[1] = ((double)dt1.Rows[ii][1] + (double)dt1.Rows[ii][3]) / 2;
                    // Labels are numbered from bhh upward in sorted order, for example bhh = 3
                    // gives 3, 4, 5…, and every label takes the angle of the first line.
                    DimensionText("", bhq + (bhh + ii) + "MYORIA(3.2xhm3.2d)R-P" + dt1.Rows[ii][4].ToString(), pt, bzzg, atan);
                    // The returned lengths follow the same sorted order as the labels.
                    tmp.Add((int)dt1.Rows[ii][4]);
                }
            }
            return tmp;
        }
        #endregion
    }
}
