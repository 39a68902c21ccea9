/*
 * Handlers that work on rebar text in the drawing: replacing a symbol string across selected
 * texts, placing bar-count labels with an optional summary table, labelling line and polyline
 * lengths, and picking shape info. Each handler calls Connect1 first and returns if it fails.
 * While a handler runs the form background is lime, and the system control colour is set back
 * afterwards. MeasuringLength turns two picked points into a length and an angle for 计算钢筋数量_Click.
 * DimensionLineSize1 labels each polyline segment through CalTranslatedPoint, which lives in the
 * main form file. The shared c_Text, c_Line and c_PLine fields hold whichever entity is being
 * edited.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using ToCAD;

namespace CADTool
{
	public partial class SyntheticalForm : Form
	{
		void 替换钢筋符号_Click(object sender, EventArgs e)
		{
			try {
				string gjfh=textBox_gjfh.Text;
				// The part before '=' is the text searched for. The part after it, passed through
				// Common.ReplaceGJFH_, is what replaces it. If there is no '=' or either side is
				// blank, the method returns silently.
				var gjs=gjfh.Split('=');
				if(gjs.Length<2||gjs[0].Length==0||gjs[1].Length==0)return;
				// The first character of the replacement must lie between '@' and 'I' inclusive.
				// Anything else shows a message and stops.
				if(gjs[1][0]<'@'||gjs[1][0]>'I'){
					MessageBox.Show("输入的游程信息不符要求，请重新输入!");
					return ;
				}
				gjs[1]=Common.ReplaceGJFH_(gjs[1]);
				if(!ToCAD.Apption.Connect1(APP:true))return ;
				BackColor=Color.Lime;
				Common.CreateTextStyle();
				Common.VoicePlayback("请选择钢筋标注!");
				var ss = mySelectionSets("*","");
				int len=0;
				// Any exception inside this loop drops into the empty catch, so the remaining
				// entities are skipped and the count label is not updated.
				for(int i=0;i<ss.Count;i++){
					c_Text=ss[i];
					if(c_Text.TextString.Contains(gjs[0])){
						c_Text.TextString=c_Text.TextString.Replace(gjs[0],gjs[1]);
						c_Text.StyleName="JZZK";
						len++;
					}
				}
				label22.Text="共替换游程符号 "+len+" 条符号";
				label22.Location=new Point(207,72);
			} catch {
			}
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}
		void 计算钢筋数量_Click(object sender, EventArgs e)
		{
			var bj=textBox_pj.Text;
			var mrbl=@"[\u00D7](wh\d)|\s?(\{\d+\})";
			// The spacing text must contain either '×' followed by "wh" and a digit, or a braced
			// number such as "{12}".
			if(bj==""||!Regex.IsMatch(bj,mrbl)){
				MessageBox.Show("输入的钢筋规格有误，请输入平法符号!","胡说八道",MessageBoxButtons.OK,MessageBoxIcon.Information);
				return ;
			}
			if(!ToCAD.Apption.Connect1(APP:true))return ;
			BackColor=Color.Lime;
			var bzzg=250;
			Layer layerH2=Layers.Add("计算钢筋根数");
			layerH2.Color=4;
			Document.ActiveLayer("计算钢筋根数");
			Common.CreateTextStyle();
			int bcgs=0;
			var tbdt=new DataTable();
			int jdrc=0;var jdzjd="";
			GangJinS gj;
			// Distribution-bar mode is on only when textBox_fbj holds more than five characters
			// and matches the grade pattern. The table then collects count, descriptor and length,
			// with the descriptor built as grade+diameter, plus "@spacing" when the spacing is
			// positive.
			if(textBox_fbj.Text.Length>5&&Regex.IsMatch(textBox_fbj.Text,"[#%@\\d]{1,3}[BCD]{1}\\d{3}")){
				tbdt.Columns.Add("根数", typeof(int));
				tbdt.Columns.Add("字段", typeof(string));
				tbdt.Columns.Add("间距", typeof(int));
				gj=new GangJinS(textBox_fbj.Text);
				jdrc=gj.Count;jdzjd=gj.Grade+gj.Diameter+(gj.Spacing1>0?"@"+gj.Spacing1:"");
			}
			
			// Up to 99 measurements are taken. The first exception from a pick or a calculation
			// ends the loop and moves on to the summary.
			for(int aa=1;aa<100;aa++)
			{
				try {
					double[] dzb0=MeasuringLength("请输入一个钢筋文字的位置!",true);
					int jiegg=Common.TextToInt(textBox_qbj.Text);
					// Count = round((length − 2×qbj)/spacing + 1 + 0.35). For example, length
					// 3000, qbj 25 and spacing 200 give 2950/200 + 1.35 = 16.1, which rounds to
					// 16.
					int js=(int)Math.Round((dzb0[0]-jiegg*2)/Common.ParseSpacing(bj)+1+0.35);//钢筋根数,取整
					//标注位置
					double[] bzwz=Utility.GetPoint("请点取需要标注的位置:");
					c_Text=ToCAD.Document.AddText(textBox_mc.Text+"钢筋×"+js+Common.ReplaceGJFH_(bj),bzwz,bzzg);
					// Angles above π are folded back by π, so the label rotation stays within
					// 0..π.
					var fjd=dzb0[1]>Math.PI?(dzb0[1]-Math.PI):dzb0[1];
					c_Text.Rotation=fjd;c_Text.StyleName="JZZK";
					if(jdrc>0){
						var gjfjd=fjd;
						// The angle is turned into a perpendicular direction, and the point moves
						// 1.2 text heights against it. For fjd = 0, gjfjd becomes π/2 and the
						// second line sits 300 below the first.
						if((gjfjd-0.01)>Math.PI/2&&gjfjd<=Math.PI*3/2){
							gjfjd-=Math.PI;
						}
						gjfjd+=Math.PI/2;
						bzwz[0]-=Math.Cos(gjfjd)*bzzg*1.2;
						bzwz[1]-=Math.Sin(gjfjd)*bzzg*1.2;
						var 展示分布筋长度=Common.Round(dzb0[0]-50,50);
						c_Text=ToCAD.Document.AddText(Common.ReplaceGJFH_(textBox_fbj.Text)+"长度="+展示分布筋长度,bzwz,bzzg);
						c_Text.Rotation=fjd;c_Text.StyleName="JZZK";
						tbdt.Rows.Add(new object[]{jdrc,jdzjd,展示分布筋长度});
					}
					bcgs+=js;
				} catch {
					break;
				}
			}
			//汇总一个统计表格
			try {
				var stzb=Utility.GetPoint("请点取需要标注的表格起始位置:");
				c_Text=ToCAD.Document.AddText(textBox_mc.Text+"钢筋"+",共"+bcgs+Common.ReplaceGJFH_(bj),stzb,bzzg);
				c_Text.StyleName="JZZK";
				if(tbdt.Rows.Count>0){
					// After sorting by count, adjacent rows with the same descriptor are merged by
					// adding their lengths into the earlier row. The loop walks backwards so
					// RemoveAt does not shift rows still to be visited.
					tbdt.DefaultView.Sort="根数";
					DataTable dt=tbdt.DefaultView.ToTable();
					int aa=dt.Rows.Count-1;
					for(;aa>0;aa--){
						if(string.Equals(dt.Rows[aa][1].ToString(),dt.Rows[aa-1][1].ToString())){
							dt.Rows[aa-1][2]=Common.TextToInt(dt.Rows[aa-1][2])+Common.TextToInt(dt.Rows[aa][2]);
							dt.Rows.RemoveAt(aa);
						}
					}
					for(aa=0;aa<dt.Rows.Count;aa++){
						stzb[1]-=bzzg*1.2;
						c_Text=ToCAD.Document.AddText((dt.Rows[aa][0].ToString()+Common.ReplaceGJFH_(dt.Rows[aa][1]+"")+"长度="+dt.Rows[aa][2]),stzb,bzzg);
						c_Text.StyleName="JZZK";
					}
				}
			} catch {}
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}
		/// <summary>
		/// With fzjb true the result is the straight distance and the angle from the X axis. With
		/// fzjb false it is the larger of dx and dy, with 0 or 1.571 for the direction. For
		/// example, (0,0)→(300,400) gives 500 in the first case and 400 with 1.571 in the second.
		/// Slots 2 and 3 always hold the first point.
		/// </summary>
		double[] MeasuringLength(string info,bool fzjb){
			double[] arr=new double[4];
			double[] ptSt=Utility.GetPoint(info);
			Common.VoicePlayback("1完成");
			double[] ptEd=Utility.GetPoint(ptSt,"");
			Common.VoicePlayback("3请看命令窗口!");
			double x=Math.Abs(ptSt[0]-ptEd[0]);
			double y=Math.Abs(ptSt[1]-ptEd[1]);
			if(fzjb){
				arr[0]=(Math.Sqrt(x*x+y*y));//钢筋长度
				arr[1]=(Utility.AngleFromXAxis(ptSt,ptEd));//钢筋角度
			}else	{
			arr[0]=(Math.Max(x,y));
			arr[1]=(x>y?0:1.571);}
			arr[2]=(ptSt[0]);
			arr[3]=(ptSt[1]);
			return arr;
		}
		/// <summary>
		/// 标注钢筋尺寸
		/// </summary>
		void 标注钢筋尺寸_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return ;
			BackColor=Color.Lime;
			int bzzg=200;
			Common.VoicePlayback("1请框选需要标注的内容!");
			var ss = mySelectionSets("*","");
			for(int i=0;i<ss.Count;i++){
				try {
					// A line gets its rounded length at its midpoint without rotation, and a
					// polyline goes to DimensionLineSize1. An exception on one entity shows a
					// message, and the loop continues with the next.
					if(ss[i].ObjectName==Apption.LineStr){
						c_Line=ss[i];
						//标注位置
						double[] pt=new double[3];
						pt[0]=(c_Line.StartPoint[0]+c_Line.EndPoint[0])/2;
						pt[1]=(c_Line.StartPoint[1]+c_Line.EndPoint[1])/2;
						c_Text=Document.AddText(Common.Round(c_Line.Length,5).ToString(),pt,bzzg);
					}else if(ss[i].ObjectName==Apption.PolylineStr){
						c_PLine=ss[i];
						DimensionLineSize1(c_PLine,bzzg);
					}
				} catch (Exception e1 ) {
					MessageBox.Show(e1.Message,"错误啦!",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				}
			}
			 BackColor=Color.FromKnownColor(KnownColor.Control);
		}
		void DimensionLineSize1(Entity c_PLine,float bzzg){
			double[] pts2=new double[3];
			double[] pts1=null;
			System.Array tsr;
			// Coordinates is a flat x,y array. For a closed polyline the first vertex is appended
			// again, so the closing segment also gets a label.
			if(c_PLine.Closed){
				tsr=c_PLine.Coordinates;
				pts1=new double[tsr.Length+2];
				tsr.CopyTo(pts1,0);
				pts1[tsr.Length]=((double[])tsr)[0];
				pts1[tsr.Length+1]=((double[])tsr)[1];
			}else pts1=(double[])(c_PLine.Coordinates);
			double[] r=new double[pts1.Length/2];double[] r2=new double[pts1.Length/2];
			for(int i=0;i<pts1.Length/2;i++){
				r[i]=pts1[i*2];
				r2[i]=pts1[i*2+1];
			}
			Array.Sort<double>(r);Array.Sort<double>(r2);
			double xye=(r[0]+r[r.Length-1])/2;
			double xye2=(r2[0]+r2[r2.Length-1])/2;
			double xDist=0.0;double yDist=0.0;
			// Each pass labels the segment from vertex i/2 to the next one. The text is lifted
			// 0.25 text heights off the line and moved back 0.3 heights per character along it,
			// then rotated to the segment angle.
			for(int i=0;i<pts1.Length-3;i+=2){
				xDist = Math.Abs(pts1[i + 2] - pts1[i]);
				yDist = Math.Abs(pts1[i + 3] - pts1[i + 1]);
				double sqrt = Math.Sqrt(xDist * xDist + yDist * yDist);
				string str1=Common.Round(sqrt,5).ToString();
				var zfc=str1.Length*bzzg*0.7;
				pts2[0]=(pts1[i]+pts1[i+2])/2;
				pts2[1]=(pts1[i+1]+pts1[i+3])/2;
				double[] pts1i=new double[]{pts1[i],pts1[i+1],0};
				double[] pts1i1=new double[]{pts1[i+2],pts1[i+3],0};
				double ang = Utility.AngleFromXAxis(pts1i, pts1i1);
				var num=str1.Length;
				pts2[0]=(pts1i[0]+pts1i1[0])/2;
				pts2[1]=(pts1i[1]+pts1i1[1])/2;
				pts2=CalTranslatedPoint(pts2,ang,bzzg*0.25,num*bzzg*0.3);
				c_Text=Document.AddText(str1,pts2,bzzg);
				c_Text.Rotate(pts2,ang);
			}
		}
		void 拾取钢筋数据_Click(object sender, EventArgs e)
		{
			if(!ToCAD.Apption.Connect1(APP:true))return ;
			BackColor=Color.Lime;
			Common.PickShape_Info();
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}
	}
}
