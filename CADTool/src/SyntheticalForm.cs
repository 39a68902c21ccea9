/*
 * The main part of the form. Load restores control values from Setup.bin and closing saves them.
 * Hovering over a button shows a hint in label1. mySelectionSets wraps on-screen selection with a
 * DXF filter. The remaining handlers pick tables, measure, draw span and support lines, split
 * layers, delete overlaps, count texts, number texts and merge text pairs. Most handlers follow
 * the same pattern: Connect1, lime background, repeated picks until an exception ends them, then
 * the colour is restored. 梁编号, EditNumber and 柱编号 rely on the column order NewDataTable creates
 * (indexes 0–8).
 */
using System;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using ToCAD;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Speech.Synthesis;

namespace CADTool
{
	public partial class SyntheticalForm : Form
	{
		/// <summary>
		/// These are scratch references shared by every handler in all partial files, and each
		/// handler reassigns them before use.
		/// </summary>
		Entity c_Text,c_PLine,c_Line,c_Arc;
		public SyntheticalForm()
		{
			// The InitializeComponent() call is required for Windows Forms designer support.
			InitializeComponent();
		}
		void SyntheticalForm_Load(object sender, EventArgs e)
		{
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Text = "结施智能工具"+" (V1.10) - Windows";
			// The icon is loaded only if the file exists. The form is centred horizontally on the
			// primary monitor, with its top edge at 0.
			if (System.IO.File.Exists(Application.StartupPath + @"\CoolTool.ICO")) this.Icon = new Icon(Application.StartupPath + @"\CoolTool.ICO");
			this.Location =new System.Drawing.Point((SystemInformation.PrimaryMonitorSize.Width - this.Width) / 2, 0);
			TopMost=true;
			// Saved values are restored before the hover handlers are attached.
			// SyntheticalForm_FormClosing writes them back to the same file.
			Common.ReadSetup(this.Controls,Application.StartupPath+"\\Setup.bin");
			ControlSetEvent(this.Controls);
			Common.VoicePlayback();
		}
		/// <summary>
		/// The method recurses only into TabControl, TabPage and GroupBox, which reaches every
		/// button of this form.
		/// </summary>
		void ControlSetEvent(Control.ControlCollection Controls)
		{
			foreach (Control c in Controls) {
				if (c is TabControl || c is GroupBox || c is TabPage) {
					ControlSetEvent(c.Controls);
				} else if (c is Button) {
					c.MouseMove+=new MouseEventHandler(this.鼠标进入_MouseMove);
					c.MouseLeave+=new EventHandler(this.鼠标离开_MouseLeave);
				}
			}
		}
		void SyntheticalForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			Common.SaveSetup(this.Controls,Application.StartupPath+"\\Setup.bin");
		}
		void 鼠标进入_MouseMove(object sender, MouseEventArgs e)
		{
			Button btn=(Button)sender;
			switch (btn.Name) {
				case "数量统计":
					label1.Text="统计某文字的根数";break;
				case "替换钢筋符号":
					label1.Text="将输入值替换为钢筋符号";break;
					case "删除重叠文字":
					label1.Text="删除重复的摸棱两可文字";break;
				case "梁标注分层":
					label1.Text="梁平法对称标注角筋、腰筋";break;
				case "柱筋根数核对":
					label1.Text="识别单根钢筋标注柱的根数";break;
				case "拾取表数据":
					label1.Text="选取表格后导出表的文字内容";break;
				case "标注跨数三分线":
					label1.Text="按跨将梁平法标注分三行";break;
				case "拾取长度数据":
					label1.Text="测量任意长度，少放2圆头";break;
				case "梁支座布筋":
					label1.Text="按钢筋直径定长绘制线形";break;
					case "拾取数据综合":
					label1.Text="拾取任意文本的所有数据";break;
				default:
					break;
			}
			// The hint is centred roughly with integer maths, x = 35 + (26 − length)/2×13. For an
			// 8-character hint that gives 35 + 9×13 = 152.
			label1.Location=new System.Drawing.Point(35+(26-label1.Text.Length)/2*13,label1.Location.Y);
		}
		void 鼠标离开_MouseLeave(object sender, EventArgs e)
		{
			label1.Text="";
		}
		/// <summary>
		/// DXF group code 0 filters by entity type, where "*" means any type. Code 8 is added only
		/// when a layer name is given.
		/// </summary>
		static ToCAD.SelectionSet mySelectionSets(string entity,string layer)
		{
			ToCAD.SelectionSet ss = new ToCAD.SelectionSet();
			int n=1;
			if (layer!="") n++;
			short[] gc = new short[n];
			object[] vl = new object[n];
			gc[0] = 0; // DXF code 0
			vl[0] = entity;
			if (layer!="")
			{
				gc[1] = 8; // DXF code 8
				vl[1] = layer; // Layer name
			}
			ss.SelectOnScreen(gc, vl);
			return ss;
		}
		
		/// <summary>
		///校对柱子的根数
		/// </summary>
		void 柱筋根数核对_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			// Up to 100 checking rounds are run. An empty selection ends the method at once.
			for(int j=0;j<100;j++){
				ToCAD.SelectionSet ss = mySelectionSets("*","");
				if(ss.Count==0)return;
				string str1="";
				int zhushu=0;
				for(int i=0;i<ss.Count;i++){
					if(ss[i].ObjectName==Apption.TextStr){
						c_Text=ss[i];
						string gjfh=c_Text.TextString.Trim();
						str1+=Common.ReplaceGJFH(gjfh);
					}else if(ss[i].ObjectName==Apption.PolylineStr){
						ToCAD.Entity pl=ss[i];
						// Polylines with area strictly between 500 and 3000 are counted in zhushu.
						if(pl.Area<3000&&pl.Area>500){
							zhushu++;
						}
					}
					
				}
				try{
					// The total from Common.SumCounts over all the selected texts is compared with
					// zhushu. On a mismatch a GetInteger prompt shows both numbers, its result is
					// discarded, and the next round begins.
					int huibaishu=Common.SumCounts(str1);
					if(zhushu!=huibaishu){
						ToCAD.Utility.GetInteger("有"+huibaishu+"根钢筋标注，共勾选了"+zhushu+"根柱，重新选择");
					}
				}catch{}
			}
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}
		//拾取列表的数据
		void 拾取表数据_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			DataTable dtAdd=PickTableData();
			BackColor=Color.FromKnownColor(KnownColor.Control);
			if(dtAdd.Rows.Count<1||dtAdd.Columns.Count<1){
				MessageBox.Show("没有拾取到表格!","出错啦!",MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}
			string aa="";
			// Cells are joined with " → " and rows with newlines, and the result is shown in
			// wenbenkuangForm.
			for(int i=0;i<dtAdd.Rows.Count;i++){
				aa +=  dtAdd.Rows[i][0];
				for(int j=1;j<dtAdd.Columns.Count;j++){
					aa+=" → "+dtAdd.Rows[i][j];
				}
				aa+="\n"; 
			}
			wenbenkuangForm wbk=new wenbenkuangForm(aa);
			wbk.Show();
		}
		
		//拾取表格的数据到表格中
		public System.Data.DataTable PickTableData(){
			System.Data.DataTable dt=new System.Data.DataTable();
			ToCAD.SelectionSet ss = mySelectionSets("*","");
			int sscount=ss.Count;
			if(sscount>0){
				Common.VoicePlayback("1不错");
				double textHeight=0.0;
				// Coordinates are stored as "R"-formatted strings, so double.Parse later returns
				// exactly the same values.
				List<string[]>dtInfo=new List<string[]>();
				for(int i=0;i<sscount;i++){
					if(ss[i].ObjectName==Apption.TextStr){
						c_Text=ss[i];
						string txt=Common.ReplaceGJFH(c_Text.TextString);
						// Line breaks and MText \P codes become spaces, so every cell stays on one
						// line.
						txt=Regex.Replace(txt,"\r\n|\r|\n", " ");
						txt=Regex.Replace(txt,@"\\P", " ");
						double[]pt=c_Text.InsertionPoint;
						string[]r={txt,pt[0].ToString("R"),pt[1].ToString("R")};
						dtInfo.Add(r);
						// The first text's height becomes the tolerance for merging nearby grid
						// lines.
						if(textHeight==0.0)textHeight=c_Text.Height;
					}
				}
				List<int> xList=new List<int>();
				List<int> yList=new List<int>();
				for(int i=0;i<sscount;i++){
					if(ss[i].ObjectName==Apption.LineStr){
						c_Line=ss[i];
						// Lines taller than they are wide give column boundaries at their start X.
						// All others give row boundaries at their start Y, truncated to int.
						if(Math.Abs(c_Line.StartPoint[0]-c_Line.EndPoint[0])<Math.Abs(c_Line.StartPoint[1]-c_Line.EndPoint[1])){
							xList.Add((int)c_Line.StartPoint[0]);
						}else{
							yList.Add((int)c_Line.StartPoint[1]);
						}
					}
				}
				xList.Sort();
				// Neighbouring positions closer than the text height collapse into the higher one.
				// For example, with height 250, the list 100, 105, 400 becomes 105, 400. The loop
				// runs backwards so RemoveAt is harmless.
				for(int i=xList.Count-2;i>=0;i--){
					if(xList[i+1]-xList[i]<textHeight)xList.RemoveAt(i);
				}
				yList.Sort();
				for(int i=yList.Count-2;i>=0;i--){
					if(yList[i+1]-yList[i]<textHeight)yList.RemoveAt(i);
				}
				// After the reversal row 0 is the top boundary, and n boundaries give n−1 columns
				// or rows.
				yList.Reverse();
				for(int i=0;i<xList.Count-1;i++){
					dt.Columns.Add("column"+i);
				}
				for(int i=0;i<yList.Count-1;i++){
					DataRow dr=dt.NewRow();
					dt.Rows.Add(dr);
				}
				for(int i=0;i<dtInfo.Count;i++){
					var textInfo=dtInfo[i][0];
					var textX=double.Parse(dtInfo[i][1]);
					var textY=double.Parse(dtInfo[i][2]);
					
					// The row is the lowest band whose upper line is above the text. The column is
					// the first boundary to the right, minus one. Text to the right of the last
					// line or above the top line is skipped. A cell already longer than one
					// character gets the new text appended rather than replaced.
					for(int j=yList.Count-2;j>=0;j--){
						if(textY<yList[j]){
							
							for(int k=1;k<xList.Count;k++){
								if(textX<xList[k]){
									if(dt.Rows[j][k-1].ToString().Length>1){
										dt.Rows[j][k-1]+="2"+textInfo;
									}else dt.Rows[j][k-1]=textInfo;
									break;
								}
							}
							break;
						}
					}
				}
			}
			return dt;
		}
		
		//综合拾取数据
		void 拾取数据综合_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			List<string>dtInfo=PickTool(30,250);
			BackColor=Color.FromKnownColor(KnownColor.Control);
			if(dtInfo.Count>0){
				wenbenkuangForm wbk=new wenbenkuangForm(string.Join("\n",dtInfo));
				wbk.Show();
			}
		}
		//轮廓线工具
		public List<string>PickTool(double hxxk,double bzzg){
			List<string>dtInfo=new List<string>();
			try {
				double[] pt1=new double[3];
				double[] pt2=new double[3];
				double[] pt3={0,0,0};
				var layers=new []{"线谱子图层","探测1","测量1","面积1","探测2","测量2","面积2"};
				int idx=1;
				try {
					// If the prompt throws, idx stays 1. Values outside 1–6 fall through and
					// return an empty list.
					idx=Utility.GetInteger("请选择您要进行的操作:"+"\n"+
					                       (layers[0]+" (1)")+"\n"+
					                       (layers[1]+" (2)")+"\n"+
					                       (layers[2]+" (3)")+"\n"+
					                       (layers[3]+" (4)")+"\n"
					                       +(layers[4]+" (5)")+"\n"+
					                       (layers[5]+" (6)")+"\n"+
					                       (layers[6]+" (7)")
					                      );
				} catch {}
				Layer la1=Layers.Add("拾取数据标注");la1.Color=3;
				
				if(idx==1){
					var sss=mySelectionSets("*","");
					if(sss.Count>0)Common.VoicePlayback("已选择文字!");
					for(int j=0;j<sss.Count;j++){
						c_Text=sss[j];
						dtInfo.Add(c_Text.TextString.Trim());
					}
				}else if(idx==2){//点到点
					// Each point pair adds its rounded distance, a rotated label and a line. The
					// first exception ends the mode.
					for(int i=0;i<100;i++){
						try {
							pt1=Utility.GetPoint("请点取位置:");
							pt2=Utility.GetPoint(pt1,"");//点到点
							var x=Math.Abs(pt1[0]-pt2[0]);
							var y=Math.Abs(pt1[1]-pt2[1]);
							var r=Common.Round(Math.Sqrt(x*x+y*y),5);
							dtInfo.Add(r+"");
							BiaoZhuChiCun(r+"",pt1,pt2,bzzg);
							c_Line=Document.AddLine(pt1,pt2);
						} catch {
							break;
						}
						
					}
				}else if(idx==3){//有选择的折线探测
					// Each new point is measured from the previous one, and pp collects the
					// vertices. A polyline of width hxxk is drawn only when at least two points
					// (four numbers) exist.
					var pp=new List<double>();
					try {
						pt1=Utility.GetPoint("请点取线谱起始位置:");
						pp.Add(pt1[0]);
						pp.Add(pt1[1]);
						Common.VoicePlayback("请点取线谱后续位置!");
						for (int i=0;i<100;i++) {
							pt2=Utility.GetPoint(pt1,"请点取线谱后续位置:");
							Common.VoicePlayback("线谱后续位置已点取!");
							var x=Math.Abs(pt1[0]-pt2[0]);
							var y=Math.Abs(pt1[1]-pt2[1]);
							var r=Common.Round(Math.Sqrt(x*x+y*y),5);
							dtInfo.Add(r+"");
							BiaoZhuChiCun(r+"",pt1,pt2,bzzg);
							pt1=pt2;
							pp.Add(pt1[0]);
							pp.Add(pt1[1]);
						}
					} catch {}
					if(pp.Count>3){
						double[] ppArray=new double[pp.Count];
						pp.CopyTo(ppArray);
						c_PLine=Document.AddLightWeightPolyline(ppArray);
						c_PLine.ConstantWidth=hxxk;
					}
				}else if(idx==4){//获取单个任意图形的长度
					var sss=mySelectionSets("*","");
					Common.VoicePlayback("请选择任意图形!");
					for(int j=0;j<sss.Count;j++){
						if(sss[j].ObjectName==Apption.LineStr){
							c_Line=sss[j];
							var a2=Common.Round(c_Line.Length,5);
							pt2[0]=c_Line.StartPoint[0];
							pt2[1]=c_Line.StartPoint[1];
							pt3[0]=c_Line.EndPoint[0];
							pt3[1]=c_Line.EndPoint[1];
							dtInfo.Add(a2+"");
							BiaoZhuChiCun(a2+"",pt2,pt3,bzzg);
						}else if(sss[j].ObjectName==Apption.ArcStr){
							c_Arc=sss[j];
							var a2=Common.Round(c_Arc.ArcLength,5);
							pt2[0]=c_Arc.StartPoint[0];
							pt2[1]=c_Arc.StartPoint[1];
							pt3[0]=c_Arc.EndPoint[0];
							pt3[1]=c_Arc.EndPoint[1];
							dtInfo.Add(a2+"");
							// For an arc the length text goes at a freshly picked point, not along
							// the arc.
							pt3=Utility.GetPoint("请点取弧线标注位置:");
							Document.AddText("弧线长度"+a2,pt3,bzzg);							
						}else if(sss[j].ObjectName==Apption.PolylineStr){
							c_PLine=sss[j];
							// Coordinates is flat x,y, so Length/2 − 1 is the index of the last
							// vertex. The label runs from the first vertex to the last.
							pt2[0]=c_PLine.get_Coordinate(0)[0];
							pt2[1]=c_PLine.get_Coordinate(0)[1];
							pt3[0]=c_PLine.get_Coordinate(c_PLine.Coordinates.Length/2-1)[0];
							pt3[1]=c_PLine.get_Coordinate(c_PLine.Coordinates.Length/2-1)[1];

							var a2=Common.Round(c_PLine.Length,5);
							dtInfo.Add(a2+"");
							BiaoZhuChiCun(a2+"",pt2,pt3,bzzg);
						}
					}
				}else if(idx==5){//读取文字中的数据
					var sss=mySelectionSets("*","");
					Common.VoicePlayback("请选择说明文字!");
					for(int j=0;j<sss.Count;j++){
						if(sss[j].ObjectName==Apption.TextStr){
							c_Text=sss[j];
							dtInfo.Add(c_Text.TextString.Trim());
						}else if(sss[j].ObjectName==Apption.FeatureStr){
							Entity fea=sss[j];
							// For this entity type only the part after the last ';' is kept. Any
							// other non-text entity contributes Measurement().
							string[] bz=fea.TextString.Split(';');
							dtInfo.Add(bz[bz.Length-1]);
						}else{
							Entity c_Measurement=sss[j];
							dtInfo.Add(c_Measurement.Measurement()+"");
						}
					}
				}else if(idx==6){//获取多段线面积
					var sss=mySelectionSets("*","");
					Common.VoicePlayback("请选择面积线圈!");
					for(int j=0;j<sss.Count;j++){
						
						c_PLine=sss[j];
						// Area is divided by 1,000,000 and rounded to 3 places, so 2,500,000
						// becomes 2.5. Every selected entity is read as a polyline.
						var a2=Math.Round(c_PLine.Area/1000000,3)+"";
						pt2=Utility.GetPoint("请点取面积文字位置:");
						c_Text=Document.AddText(a2+"立方米",pt2,bzzg);
						dtInfo.Add(a2);
					}
					System.Threading.Thread.Sleep(2000);
				}
				
			} catch (Exception ex) {
				MessageBox.Show(ex.Message, "工程易", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			return dtInfo;
		}
		
		void BiaoZhuChiCun(string txt,double[]ptSt,double[]ptEd,double bzzg){
			double[] pts2=new double[3];
			double ang=Utility.AngleFromXAxis(ptSt,ptEd);
			int len=txt.ToString().Length;
			pts2[0]=(ptSt[0]+ptEd[0])/2;
			pts2[1]=(ptSt[1]+ptEd[1])/2;
			// The label is centred on the segment midpoint, lifted 0.25 heights and shifted back
			// 0.3 heights per character, then rotated around its insertion point.
			pts2=CalTranslatedPoint(pts2,ang,bzzg*0.25,len*bzzg*0.3);
			c_Text=Document.AddText(txt??"",pts2,bzzg);
			c_Text.Rotate(pts2,ang);
		}
		
		/// <summary>
		/// Moves point1 by up_l perpendicular to direction r and by left_l back along it, and
		/// returns a new array. For r = 0 the result is (x − left_l, y + up_l). For r = π/2 it is
		/// (x − up_l, y − left_l).
		/// </summary>
		double[] CalTranslatedPoint(double[] point1,double r,double up_l,double left_l)
		{
			//拷贝
			double[] tempPoint=new double[3];
			if(r==Math.PI/2)
			{
				tempPoint[0]=point1[0]-up_l;
				tempPoint[1]=point1[1]-left_l;
			}else if(r==Math.PI*3/2)
			{
				tempPoint[0]=point1[0]+up_l;
				tempPoint[1]=point1[1]+left_l;
			}else
			{
				// Angles of π or more are folded by π, so a segment and its reverse give the same
				// offset.
				if(r>=Math.PI) r-=Math.PI;
				if(r<Math.PI/2)
				{
					tempPoint[0]=point1[0]-up_l*Math.Sin(r)-left_l*Math.Cos(r);
					tempPoint[1]=point1[1]+up_l*Math.Cos(r)-left_l*Math.Sin(r);
				}else
				{
					// For r in (π/2, π) the supplement π − r is used, with the signs of the X and
					// Y terms adjusted to match.
					r=Math.PI-r;
					tempPoint[0]=point1[0]+up_l*Math.Sin(r)-left_l*Math.Cos(r);
					tempPoint[1]=point1[1]+up_l*Math.Cos(r)+left_l*Math.Sin(r);
				}
			}
			return tempPoint;
		}	
		/// <summary>
		/// 梁平法跨数对称标注
		/// </summary>
		void 标注跨数三分线_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			int bzzg=250;
			Layer la1=Layers.Add("跨数三线");la1.Color=6;
			la1=Layers.Add("跨数标号");la1.Color=4;
			
			double[] pt3=new double[3];
			double[] pt4=new double[3];
			double[] liang=new double[3];
			double[] pt1=new double[2];
			double[] pt2=new double[2];
			int yy=0;
			int width=0;
			try {
				for(int i=1;i<100;i++){
					pt1=Utility.GetPoint("请点取第"+i+"跨梁:");
					pt2=Utility.GetPoint(pt1,"");
					int bX=(int)Math.Abs (pt1[0]-pt2[0]);
					int bY=(int)Math.Abs (pt1[1]-pt2[1]);
					// The longer of dx and dy sets the axis: width 0 is X and width 1 is Y. All
					// offsets are added to pt1, so positions are measured from the first pick in
					// the positive direction.
					if(bX<bY){
						yy=bY;
						width=1;
					}else {
						yy=bX;
						width=0;
					}
					// yy is an int, so the divisions truncate. For a span of 9000, lines are drawn
					// at +3000 and +6000 and run 2000 long across the beam.
					pt4[width]=pt1[width]+yy/3;
					pt3[width]=pt4[width];
					pt4[1-width]=pt1[1-width]-1000;
					pt3[1-width]=pt1[1-width]+1000;
					Document.ActiveLayer("跨数三线");
					Document.AddLine(pt4, pt3);

					pt4[width]=pt1[width]+yy/3*2;
					pt3[width]=pt4[width];
					Document.AddLine(pt4, pt3);
					
					// The label starts half the span minus 1.5×0.7 text heights, which is 4500 −
					// 262.5 for a span of 9000. It sits 50 across from the pick and is rotated
					// 1.571 when vertical.
					liang[width]=pt1[width]+yy/2-bzzg*1.5*0.7;
					liang[1-width]=pt1[1-width]+50;
					var tag=Document.AddText("跨"+i+"钢筋",liang,(double)bzzg);
					tag.Rotation=1.571*width;

					// Quarter lines go on the second layer; with a span of 9000 they fall at 2250
					// and 6750.
					pt4[width]=pt1[width]+yy/4;
					pt3[width]=pt4[width];
					Document.ActiveLayer("跨数标号");
					Document.AddLine(pt4, pt3);

					pt4[width]=pt1[width]+yy/4*3;
					pt3[width]=pt4[width];
					Document.AddLine(pt4, pt3);
				}
			} catch {}
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}

		void 拾取长度数据_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			double[] point1=new double[2];
			double[] point2=new double[2];
			List<int>labelSize=new List<int>();
			try {
				for(int i=1;i<100;i++){
					point1=Utility.GetPoint("请点取第"+i+"个:");
					point2=Utility.GetPoint(point1,"");
					var x=Math.Abs(point1[0]-point2[0]);
					var y=Math.Abs(point1[1]-point2[1]);
					// The larger of dx and dy plus 2, passed through Common.Round with step 10.
					// Values collect until a pick throws.
					labelSize.Add(Common.Round(Math.Max(x,y)+2,10));
				}
			} catch {}
			BackColor=Color.FromKnownColor(KnownColor.Control);
			wenbenkuangForm wbk=new wenbenkuangForm(string.Join("\n",labelSize));
			wbk.Show();
		}
		void 梁支座布筋_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			double[] pt1=new double[3];
			double[] pt2=new double[3];
			double[] ptPL=new double[6];
			string[] jgmz={"上部筋文字","下部筋文字"};
			int fgxljgxk;
			try {
				fgxljgxk=Utility.GetInteger("请输入非钢筋线的宽度");
			} catch {
				BackColor=Color.FromKnownColor(KnownColor.Control);
				return;
			}
			// Widths under 10 fall back to 35.
			if(fgxljgxk<10)fgxljgxk=35;
			for(int i=1;i<100;i++){
				try {
					for(int j=0;j<2;j++){
					pt1=Utility.GetPoint("请点取第"+i+"个"+jgmz[j]+"所在行线的中心线位置:");
					pt2=Utility.GetPoint(pt1,"");
					var r1=Math.Abs(pt2[0]-pt1[0]);
					var r2=Math.Abs(pt2[1]-pt1[1]);
					var r3=0.0;
					var width1=0;
					// A mainly horizontal pick sets width1 = 1, so the bars become vertical
					// polylines spaced along X, each 1000 long across the picked line.
					if(r1>r2){
						r3=r1;
						width1=1;
					}else r3=r2;
					var zjline=Utility.GetEntity("请点取第"+i+"个"+jgmz[j]+"线");
					var txt=zjline.TextString;
					// An empty entity text triggers a prompt. Answers shorter than 3 characters
					// are replaced by the default symbol string.
					if(txt==""){
						txt=Utility.GetString(false,"请输入钢筋符号:");
						if(txt.Length<3)txt="\u022C%%131.D.1";
					}else txt=Common.ReplaceGJFH(txt);
					var jj=Common.ExtractDiameter(txt);
					var num=Lmj1pgs(txt);
					// Bar pitch = (length − 2×width − diameter)/(count − 1), and the first bar is
					// centred at width + diameter/2. For example, 400, 35, 20 and 4 bars give a
					// pitch of 103.3 and offsets of 45, 148.3, 251.7 and 355.
					var r4=(r3-fgxljgxk*2-jj)/(num-1);
					for(int k=0;k<num;k++){
						if(width1==0)
						{
							ptPL[0]=pt1[0]-500;
							ptPL[1]=pt1[1]+fgxljgxk+jj/2+r4*k;
							ptPL[2]=pt1[0];
							ptPL[3]=ptPL[1];
							ptPL[4]=pt1[0]+500;
							ptPL[5]=ptPL[1];
						}else{
							ptPL[0]=pt1[0]+fgxljgxk+jj/2+r4*k;
							ptPL[1]=pt1[1]-500;
							ptPL[2]=ptPL[0];
							ptPL[3]=pt1[1];
							ptPL[4]=ptPL[0];
							ptPL[5]=pt1[1]+500;
						}
						var pLine=Document.AddLightWeightPolyline(ptPL);
						pLine.ConstantWidth=jj;
						// Colour 5 marks top-bar lines and colour 6 marks bottom-bar lines.
						pLine.Color=j+5;
					}
					}
				} catch {
					// The first exception ends the whole method.
					return;
				}
			}
			
		}
		//梁平法布筋
		int Lmj1pgs(string pj){
			// The count is the number after '×'. Otherwise it is Common.SumCounts of a braced
			// group, and it is 2 when neither is present. For example, "×4" gives 4.
			int num=2;
			string lshpi="\u00D7(?<wh>\\d+)";
			if(Regex.IsMatch(pj,lshpi)){
				var m=Regex.Match( pj, lshpi) ;
				num=int.Parse( m.Groups[ "wh" ].Value);
			}else{
				lshpi="\\s?\\{\\d+\\}";
				if(Regex.IsMatch(pj,lshpi)){
					var m=Regex.Match( pj, lshpi) ;
					num=Common.SumCounts(m.Value);
				}
			}
			return num;
		}
		
		//梁标注分层
		void 梁标注分层_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			string nam="";
			// Picking repeats until a pick yields a non-empty layer name. The following selection
			// is then limited to that layer.
			do {
				try {
					c_Text=Utility.GetEntity("请点取上部筋文字");
					nam=c_Text.Layer+"";
				} catch {}
				
			} while(nam=="");
			Common.VoicePlayback("请框选全梁标注!");
			ToCAD.SelectionSet ss = mySelectionSets("*",nam);
			if(ss!=null){
				Layer la1=Layers.Add("梁上标注");la1.Color=2;
				la1=Layers.Add("梁下标注");la1.Color=3;
				for (int i=0;i<ss.Count;i++) {
					c_Text=ss[i];
					// Rotations between 1.5 and 1.571, which covers π/2, go to 梁下标注. Everything
					// else goes to 梁上标注.
					if(c_Text.Rotation<1.5||c_Text.Rotation>1.571){
						c_Text.Layer="梁上标注";
					}else {c_Text.Layer="梁下标注";}
				}
			}
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}
		//删除重叠文字
		void 删除重叠文字_Click(object sender, EventArgs e)
		{
			label21.Text="";
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			int count=0;
			DataTable dtGj=new DataTable();
			dtGj.Columns.Add("A", typeof(string));
			dtGj.Columns.Add("X", typeof(int));
			dtGj.Columns.Add("Y", typeof(int));
			dtGj.Columns.Add("D", typeof(int));
			ToCAD.SelectionSet ss = mySelectionSets("*","");
			int sscount=ss.Count;
			for(int j=0;j<sscount;j++){
				c_Text=ss[j];
				DataRow dr=dtGj.NewRow();
				dr["A"]=c_Text.TextString.Trim();
				var pt=c_Text.InsertionPoint;
				dr["X"]=pt[0];
				dr["Y"]=pt[1];
				dr["D"]=j;
				dtGj.Rows.Add(dr);
			}
			// The overlap box uses the height of the last text read, so all texts are compared
			// with one tolerance; with an empty selection there is nothing to compare.
			int jg=sscount>0?(int)c_Text.Height/2:0;
			// After sorting by text, then X and Y, each row is compared with the row before it. If
			// both hold the same text and the earlier point lies inside the ±jg square around this
			// one, the entity at the stored index D is deleted. With height 250, jg is 125, so
			// texts 10 units apart count as overlaps.
			dtGj.DefaultView.Sort="A, X asc, Y asc";
			DataTable dtGj2=dtGj.DefaultView.ToTable();
			for(int i=dtGj2.Rows.Count-1;i>0;i--){
				if(string.Equals(dtGj2.Rows[i][0].ToString(),dtGj2.Rows[i-1][0].ToString())){
					var theRect=new System.Drawing.Rectangle((int)dtGj2.Rows[i][1]-jg, (int)dtGj2.Rows[i][2]-jg, jg*2, jg*2);
					if(theRect.Contains((int)dtGj2.Rows[i-1][1],(int)dtGj2.Rows[i-1][2] )){
						ss[(int)dtGj2.Rows[i][3]].Delete();
						count++;
					}
				}
			}
			BackColor=Color.FromKnownColor(KnownColor.Control);
			label21.Text="删除重叠字数:"+count+"个";
			label21.Location=new System.Drawing.Point(207,207);
		}
		
		void 数量统计_Click(object sender, EventArgs e)
		{
			//统计并导出一个匹配钢筋的个数的表格
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			DataTable dtGj=new DataTable();
			dtGj.Columns.Add("钢筋个数", typeof(string));
			dtGj.Columns.Add("插入点X", typeof(double));
			dtGj.Columns.Add("插入点Y", typeof(double));
			dtGj.Columns.Add("字符图纸", typeof(string));
			dtGj.Columns.Add("字符图纸根数", typeof(int));
			dtGj.Columns.Add("字符图纸个数", typeof(int));
			// Only the first space-separated token is matched. An empty filter takes every text.
			string zifuneirong= comboBox_tjzf.Text;//统计字符
			int bzzg=250;
			Common.VoicePlayback("请选择需要统计的内容!");
			ToCAD.SelectionSet ss = mySelectionSets("*","");
			if(ss!=null){
				for (int i=0;i<ss.Count;i++) {
					c_Text=ss[i];
					string str1=c_Text.TextString.Trim();string[] a1=str1.Split(' ');
					if(a1[0].Contains(zifuneirong)||zifuneirong==""){
						DataRow dr=dtGj.NewRow();
						dr["钢筋个数"]=a1[0].Trim();
						var pt=c_Text.InsertionPoint;
						dr["插入点X"]=pt[0];
						dr["插入点Y"]=pt[1];
						// The regex splits the token into a leading run, some non-digits and a
						// trailing number. Only the token (column 0) and the count (column 5) are
						// read later.
						string regex=@"(\S+)\D+(\d+)";
						System.Text.RegularExpressions.Match m1= Regex.Match(a1[0], regex);
						//匹配钢筋的符号部分
						dr["字符图纸"]=m1.Groups[1].Value;
						//匹配钢筋的根数部分
						if(string.IsNullOrEmpty(m1.Groups[2].Value))dr["字符图纸根数"]=0;
						else dr["字符图纸根数"]=m1.Groups[2].Value;
						dr["字符图纸个数"]=1;
						dtGj.Rows.Add(dr);
					}
				}
				dtGj.DefaultView.Sort="钢筋个数";
				DataTable dtGj2=dtGj.DefaultView.ToTable();
				// Adjacent equal tokens collapse backwards, and the earlier row's count becomes
				// the later count + 1. For three rows of "A", the counts go 1→2→3 and a single row
				// remains.
				for(int i=dtGj2.Rows.Count-1;i>0;i--){
					if(string.Equals(dtGj2.Rows[i][0].ToString(),dtGj2.Rows[i-1][0].ToString())){
						dtGj2.Rows[i-1][5]=(int)dtGj2.Rows[i][5]+1;
						dtGj2.Rows.RemoveAt(i);
					}
				}
				dtGj2.DefaultView.Sort="钢筋个数";
				dtGj=dtGj2.DefaultView.ToTable();
			}
			
			var dzb0=Utility.GetPoint("请选择起始位置:");
			ToCAD.Document.AddText("统   计   表",dzb0,(double)(bzzg*1.2));
			var dzb1=dzb0[1];
			int str2=0,num=0;
			// Each row is "token→count", placed 1.5 text heights below the previous one, followed
			// by a total. The closing frame is (longest row + 1)×0.7 heights wide.
			for(int i=0;i<dtGj.Rows.Count;i++){
				string rr=dtGj.Rows[i][0]+"→"+dtGj.Rows[i][5];
				num+=Common.TextToInt(dtGj.Rows[i][5]+"");
				dzb0[1]-=bzzg*1.5;
				if(rr.Length>str2)str2=rr.Length;
				ToCAD.Document.AddText(rr,dzb0,bzzg);
			}
			dzb0[1]-=bzzg*1.5;
			ToCAD.Document.AddText("共 "+num,dzb0,bzzg);
			str2++;
			var dzb2=new double[10];
			dzb2[0]=dzb0[0]-bzzg*0.7;
			dzb2[1]=dzb1-bzzg*0.2;
			dzb2[2]=dzb2[0];
			dzb2[3]=dzb0[1]-bzzg*0.3;
			dzb2[4]=dzb2[0]+str2*bzzg*0.7;
			dzb2[5]=dzb2[3];
			dzb2[6]=dzb2[4];
			dzb2[7]=dzb2[1];
			dzb2[8]=dzb2[0];
			dzb2[9]=dzb2[1];
			c_PLine=ToCAD.Document.AddLightWeightPolyline(dzb2);
			c_PLine.ConstantWidth=0.25;
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}
		void 梁编号_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			Common.VoicePlayback("请选择或框选梁名称标注!");
			ToCAD.SelectionSet ss = mySelectionSets("*","");
			// Both boxes must hold integers, since int.Parse throws otherwise.
			var zgg=int.Parse(textBox_zg.Text);
			var qsh=int.Parse(textBox_qsh.Text);
			if(ss!=null){
				// Choosing the full-width "＃" rewrites the combo to ASCII "#" and makes '@' the
				// excluded character; otherwise 'W' is excluded. Only tokens that contain the
				// combo text and not the excluded character are numbered.
				var xdzf="W";if(comboBox_xdzf.Text=="＃"){
					comboBox_xdzf.Text="#";
					xdzf="@";
				}
				DataTable dt1=NewDataTable();
				DataTable dt2=dt1.Clone();
				double textHeight=0.0;
				for (int i=0;i<ss.Count;i++) {
					c_Text=ss[i];
					string jgfh=c_Text.TextString.Trim();string[] a1=jgfh.Split(' ');
					if(a1[0].Contains(comboBox_xdzf.Text)&&!a1[0].Contains(xdzf)){
						// Rotations below π/4 or above 5.5 go to dt1, all others to dt2. qsh
						// carries on from one EditNumber call to the next, and it is written back
						// to the box so the next click continues the sequence.
						if((comboBox_bhsx.Text=="上"||comboBox_bhsx.Text=="全")&&((c_Text.Rotation<0.7854||c_Text.Rotation>5.5))){
							DataRow dr = dt1.NewRow () ;
							dr[0]=a1[0].Trim();
							var pt=c_Text.InsertionPoint;
							dr[1]=pt[0];
							dr[2]=pt[1];
							dr[3]=c_Text.Rotation;
							dr[4]=(int)(pt[0]/1000);
							dr[5]=(int)(pt[1]/1000);
							dr[6]=0;
							dr[7]=1;
							dt1.Rows.Add(dr);
							if(textHeight==0.0)textHeight=c_Text.Height;
						}else if((comboBox_bhsx.Text=="下"||comboBox_bhsx.Text=="全")&&((c_Text.Rotation>=0.7854&&c_Text.Rotation<=5.5))){
							DataRow dr = dt2.NewRow () ;
							dr[0]=a1[0].Trim();
							var pt=c_Text.InsertionPoint;
							dr[1]=pt[0];
							dr[2]=pt[1];
							dr[3]=c_Text.Rotation;
							dr[4]=(int)(pt[0]/1000);
							dr[5]=(int)(pt[1]/1000);
							dr[6]=0;
							dr[7]=1;
							dt2.Rows.Add(dr);
							if(textHeight==0.0)textHeight=c_Text.Height;
					}
					}
				}
				if(comboBox_bhsx.Text=="上"){
					if(dt1.Rows.Count>0)qsh=EditNumber(dt1,"@",qsh,zgg,textHeight);
				}else if(comboBox_bhsx.Text=="下"){
					if(dt2.Rows.Count>0)qsh=EditNumber(dt2,"#",qsh,zgg,textHeight);
				}else if(comboBox_bhsx.Text=="全"){
					if(dt1.Rows.Count>0)qsh=EditNumber(dt1,"@",qsh,zgg,textHeight);
					if(dt2.Rows.Count>0)qsh=EditNumber(dt2,"#",qsh,zgg,textHeight);
				}
			}
			textBox_qsh.Text=qsh+"";
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}
		
		//编号
		int EditNumber(DataTable dt,string bhsx,int id,int bzzg,double fontH){
			string sjzf="WH";
			string sjzf2 = "Y DESC";
			if(bhsx=="@"){
				Layer la3=Layers.Add("钢筋带序号");la3.Color=1;
				Document.ActiveLayer("钢筋带序号");
				sjzf="YH DESC";
				sjzf2 = "X";
			}else{
				Layer la4=Layers.Add("钢筋螺距");la4.Color=4;
				Document.ActiveLayer("钢筋螺距");
			}
			dt.DefaultView.Sort="A, "+sjzf+","+sjzf2;
			DataTable dt2=dt.DefaultView.ToTable();
			string str=dt2.Rows[0][0].ToString();
			// 10000 marks the first row of each text group as needing a number. Column 7 counts
			// the group: the last row of a run holds the count and earlier rows hold 0.
			dt2.Rows[0][6]=10000;dt2.Rows[0][7]=1;
			int AA=1;
			for(int i=1;i<dt2.Rows.Count;i++){
				if(str.Equals(dt2.Rows[i][0].ToString())){
					AA++;
					dt2.Rows[i][7]=AA;
					dt2.Rows[i-1][7]=0;
				}else {
					str=dt2.Rows[i][0].ToString();dt2.Rows[i][6]=10000;AA=1;
				}
			}
			// The backwards pass copies each group's count onto all its rows.
			for(int i=dt2.Rows.Count-1;i>=0;i--){
				if((int)(dt2.Rows[i][7])>0){
					AA=(int)dt2.Rows[i][7];
				}else
				{
					dt2.Rows[i][7]=AA;
					
				}
			}
			dt2.DefaultView.Sort=sjzf+","+sjzf2;
			DataTable dt3=dt2.DefaultView.ToTable();
			// Marked rows are numbered in spatial order, one number per distinct text.
			for(int i=0;i<dt3.Rows.Count;i++){
				if((int)(dt3.Rows[i][6])==10000){
					dt3.Rows[i][6]=id;
					id++;
				}
			}
			
			int returnID=id;
			dt3.DefaultView.Sort="A, "+sjzf+","+sjzf2;
			DataTable dt4=dt3.DefaultView.ToTable();
			double[] yzpt=new double[3];
			for(int i=0;i<dt4.Rows.Count;i++){
				// In text order, each group's numbered row sets id, and the rows after it take the
				// same id.
				if((int)dt4.Rows[i][6]>0){
					id=(int)dt4.Rows[i][6];
				}else{
					dt4.Rows[i][6]=id;
				}
				
				double tx=	(double)dt4.Rows[i][1];
				double ty=	(double)dt4.Rows[i][2];
				double dd=	(double)dt4.Rows[i][3];
				// The angle is folded and turned perpendicular, so the number sits one font height
				// beside the text.
				double tj=dd;if((dd-0.01)>Math.PI/2&&dd<=Math.PI*3/2){
					tj-=Math.PI;
				}
				tj+=Math.PI/2;
				yzpt[0]=tx+Math.Cos(tj)*fontH;
				yzpt[1]=ty+Math.Sin(tj)*fontH;
				c_Text=Document.AddText(id+" ",yzpt,bzzg);c_Text.Rotation=dd;
				
				// The count text moves along the text direction by (digits + 1)×int(bzzg/1.7). For
				// id 12 and height 250 that is 3×147 = 441. It is written with an MText width
				// code.
				var aa=(id.ToString().Length+1)*(int)(bzzg/1.7);
				yzpt[0]+=Math.Cos(dd)*aa;
				yzpt[1]+=Math.Sin(dd)*aa;
				c_Text=Document.AddText(@" \W0.7x"+dt4.Rows[i][7].ToString()+@";",yzpt,bzzg);c_Text.Rotation=dd;c_Text.Color=6;
			}
			return returnID;
		}
		//梁编号用来的数据
		System.Data.DataTable NewDataTable(){
			// As a side effect, the method creates and activates the "小标注" text style, so the
			// texts drawn afterwards use it.
			var ts1=Document.AddTextStyle("小标注");
			ts1.Font=new FontType("couriernewps");
			ts1.Width=0.8f;
			Document.ActiveTextStyle("小标注");
			System.Data.DataTable dt1=new System.Data.DataTable();
			dt1.Columns.Add("A", typeof(string));
			dt1.Columns.Add("X", typeof(double));
			dt1.Columns.Add("Y", typeof(double));
			dt1.Columns.Add("D", typeof(double));
			dt1.Columns.Add("WH", typeof(double));
			dt1.Columns.Add("YH", typeof(double));
			dt1.Columns.Add("反向D", typeof(int));
			dt1.Columns.Add("序号", typeof(int));
			dt1.Columns.Add("单个高", typeof(double));
			return dt1;
		}
		void 逐个编号_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			Double fangxiang=(float.Parse(comboBox_jd.Text)*Math.PI/180);
			string qz=textBox_qz.Text;
			string hz=textBox_hz.Text;
			Layer la2=Layers.Add("逐个编号");la2.Color=6;
			Document.ActiveLayer("逐个编号");
			int geshu=0;
			// The loop starts at the start-number box and steps by the increment box. The first
			// exception saves the next number and the count placed back into the boxes.
			for(int aa=int.Parse(textBox_qsh.Text);aa<10000;aa+=Common.IsNumeric(textBox_dzl.Text))
			{
				try {
					double[] yzpt=Utility.GetPoint("请选择输入位置:");
					
					c_Text=Document.AddText(qz+aa+hz,yzpt,(double)int.Parse(textBox_zg.Text));
					c_Text.Rotation=fangxiang;

					geshu++;
				} catch {
					textBox_qsh.Text=aa+"";
					textBox_bcjs.Text=geshu+"";
					break;
				}
			}
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}
		
		void 柱编号_Click(object sender, EventArgs e)
		{

			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			Common.VoicePlayback("请选择柱编号!");
			ToCAD.SelectionSet ss = mySelectionSets("*","");
			if(ss!=null){
				// 剪 and 短 map to their filter letters with their own excluded letters. Any other
				// choice uses the combo text itself, with 'W' excluded.
				var xdzf=comboBox_xdzf.Text;
				var fuhaocc="W";
				if(xdzf=="剪"){
					xdzf="Q";
					fuhaocc="R";
				}else if(xdzf=="短"){
					xdzf="E";
					fuhaocc="F";
				}
				var QSH=Common.TextToInt(textBox_qsh.Text);
				var ZGG=Common.TextToInt(textBox_zg.Text);
				Layer la2=Layers.Add("柱逐个编号");la2.Color=3;
				Document.ActiveLayer("柱逐个编号");
				int len=ss.Count;
				var dt1=NewDataTable();
				for (int i=0;i<len;i++) {
					c_Text=ss[i];
					string jgfh=c_Text.TextString.Trim();
					string[] a1=jgfh.Split(' ');
					if(a1[0].Contains(xdzf)&&!a1[0].Contains(fuhaocc)){
						DataRow dr = dt1.NewRow () ;
						dr[0]=a1[0].Trim();
						var pt=c_Text.InsertionPoint;
						dr[1]=pt[0];
						dr[2]=pt[1];
						dr[3]=c_Text.Rotation;
						dr[8]=c_Text.Height;
						dr[4]=(int)(pt[0]/1000);
						dr[5]=(int)(pt[1]/1000);
						dt1.Rows.Add(dr);
					}
				}
				
				// Sorting uses only the X band, and numbers run from QSH+i. Every label is offset
				// 1.3× the height of the first sorted text. textBox_qsh is not updated.
				dt1.DefaultView.Sort="WH ASC";
				var dtt1=dt1.DefaultView.ToTable();
				var dztxt=new double[3];
				for(int i=0;i<dtt1.Rows.Count;i++){
					var ptx=(double)dtt1.Rows[i][1];
					var pty=(double)dtt1.Rows[i][2];
					var angd=(double)dtt1.Rows[i][3];
					var ha=(double)dtt1.Rows[0][8];
					if((angd-0.01)>Math.PI/2&&angd<=Math.PI*3/2){
						angd-=Math.PI;
					}
					angd+=Math.PI/2;
					dztxt[0]=ptx+Math.Cos(angd)*ha*1.3;
					dztxt[1]=pty+Math.Sin(angd)*ha*1.3;
					c_Text=Document.AddText((QSH+i)+" ",dztxt,(double)ZGG);
					c_Text.Rotation=(double)dtt1.Rows[i][3];
					c_Text.Color=6;
				}
			}
			BackColor=Color.FromKnownColor(KnownColor.Control);

		}
		void 两行合并_Click(object sender, EventArgs e)
		{
			zhixing("合并","==","%%B|%%C|%%D|%%b|%%c|%%d|\\s|D|L|R|RS|Q|E|F|K|J|@|#|a|b|－|-","%%B%%C%%D|0|%%c|%%d|%%b|%%A|%%%%|%%132D%%133|%%132L%%133|%%132R%%133|%%132RS%%133|%%132Q%%133|%%132E%%133|%%132F%%133|%%132K%%133|%%132J%%133|%%132A%%133|%%132B%%133|－|-");
		}
		/// <summary>
		/// Hides the hint, runs the merge with the progress bar, then resets the bar's maximum.
		/// </summary>
		void zhixing(string reg1,string reg2,string juxing,string geshi){
			label_hbts.Visible=false;
			if(!ToCAD.Apption.Connect1(APP:true))return;
			BackColor=Color.Lime;
			this.TopMost=true;
			MergeRebarAnnotations(progressBar2,label1,reg1,reg2,juxing,geshi);
			progressBar2.Maximum=0;
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}
		void 前后合并_Click(object sender, EventArgs e)
		{
			zhixing("合并","==","([%][%][Bb]|[%][%][Cc]|[%][%][Dd])","0%%P%%1");
		}
		void 根数和规格合并_Click(object sender, EventArgs e)
		{
			zhixing("合并","%%B(\\d+)([%][%][Bb]|[%][%][Cc]|[%][%][Dd])",@"\|","＝");
		}
		//钢筋文字数据合并
		public void MergeRebarAnnotations(System.Windows.Forms.ProgressBar progressBar1,System.Windows.Forms.Label label1,string reg1,string reg2,string juxing,string geshi)
		{
			//点击标注框框内的数据，运行前不需要选取任何内容，跟随提示做就是了
			Common.VoicePlayback("请选择钢筋标注!");
			ToCAD.SelectionSet ss = mySelectionSets("*","");
			System.Collections.ArrayList txtSSAll=new System.Collections.ArrayList();
			System.Collections.ArrayList txtSSjg=new System.Collections.ArrayList();
			for (int j=0;j<ss.Count;j++){
				c_Text=ss[j];
				if(Regex.IsMatch(c_Text.TextString,reg1))
				{
					txtSSAll.Add(ss[j]);
				}else if(Regex.IsMatch(c_Text.TextString,reg2))
				{
					txtSSjg.Add(ss[j]);
				}
			}
			// The first character of geshi is a mode flag. "牛" keeps txt1 with the merged text and
			// deletes txt2; any other flag writes into txt2 and deletes txt1. The rest is the
			// template with {标1} and {标2} filled in.
			string juxingxlgs=geshi.Substring(0,1);
			geshi=geshi.Substring(1);
			progressBar1.Maximum=txtSSAll.Count;
			progressBar1.Value=0;
			
			System.Drawing.Rectangle theRectangle=new System.Drawing.Rectangle();
			for (int i=0;i<txtSSAll.Count;i++)
			{
				try {
					ToCAD.Entity txt1=new ToCAD.Entity(txtSSAll[i]);//选择标注中的内容
					double a=	txt1.Height;//文字高度
					// Rotation is truncated to an int, so only 0 passes the π/4 test and 6 passes
					// the 7π/4 test as horizontal.
					int dig1=(int)txt1.Rotation;	double[] pt1=txt1.InsertionPoint;
					for (int j=0;j<txtSSjg.Count;j++)
					{
						ToCAD.Entity txt2=(ToCAD.Entity)txtSSjg[j];
						int dig2=(int)txt2.Rotation;
						double[] pt2=txt2.InsertionPoint;
						if(dig2==dig1)
						{
							if(dig1<Math.PI/4||dig1>Math.PI*7/4){
								
								if(juxing=="上方"){
									// Example: for "上方" with a horizontal text of height 250 at
									// (1000, 2000), the box spans X 750–1500 and Y 2000–2500. A
									// juxing other than the three names leaves the box as it was.
									theRectangle.X = (int)(pt1[0]-a*1); theRectangle.Y = (int)pt1[1];
									theRectangle.Width = (int)a*3; theRectangle.Height = (int)a*2;
								}else if(juxing=="横向"){
									theRectangle.X = (int)pt1[0]; theRectangle.Y = (int)(pt1[1]-a/2);
									theRectangle.Width = (int)a*2; theRectangle.Height = (int)a;
								}else if(juxing=="矩形"){
									theRectangle.X = (int)(pt1[0]-a*6); theRectangle.Y = (int)(pt1[1]-a/2);
									theRectangle.Width = (int)(a*6); theRectangle.Height = (int)a;
								}
							}else{
								if(juxing=="上方"){
									theRectangle.X = (int)(pt1[0]-a*2); theRectangle.Y = (int)(pt1[1]-a*1);
									theRectangle.Width = (int)a*2; theRectangle.Height = (int)a*3;
								}else if(juxing=="横向"){
									theRectangle.X = (int)(pt1[0]-a/2); theRectangle.Y = (int)(pt1[1]);
									theRectangle.Width = (int)a; theRectangle.Height = (int)(a*2);
								}else if(juxing=="矩形"){
									theRectangle.X = (int)(pt1[0]-a/2); theRectangle.Y = (int)(pt1[1]-a*6);
									theRectangle.Width = (int)a; theRectangle.Height = (int)(a*6);
								}
							}
							if(theRectangle.Contains((int)txt2.InsertionPoint[0],(int)txt2.InsertionPoint[1]))
							{
								string xgsdz=geshi.Replace("{标1}",txt1.TextString);
								xgsdz=xgsdz.Replace("{标2}",txt2.TextString);
								xgsdz=xgsdz.Replace("~","\\\\");
								if(juxingxlgs=="牛"){
									txt1.TextString=xgsdz;
									txt2.Delete();
								}else{
									txt2.TextString=xgsdz;
									txt1.Delete();
								}
								txtSSjg.RemoveAt(j);
								break;
							}}
					}
				} catch (Exception e1) {
					System.Windows.Forms.MessageBox.Show(e1.Message);
				}
				// Progress and the label advance once per primary, whether or not a match was
				// found.
				label1.Text="钢筋共"+progressBar1.Maximum+"根"+", "+"现在合并到第"+progressBar1.Value;
				progressBar1.Value+=1;
			}
			label1.Text="钢筋已全部合并完成";
		}
	}
}
