/*
 * Counts ties or chairs for rectangular areas, each picked as two corners, and writes the count
 * inside a circle at the area centre. It can also draw a small circle at every bar position.
 * Picking repeats until a pick returns null or throws, and the counts add up in weigui. A positive
 * total appends one row to Common.arrL and calls Common.写入料表2020.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ToCAD;
using System.Collections;

namespace CADTool
{
	public partial class SyntheticalForm : Form
	{
		void 拉勾马凳_Click(object sender, EventArgs e)
		{
			// At least one type must be ticked. When several are ticked, only the first in the
			// order 1, 2, 3 goes into the record.
			if(!CheckBox1.Checked&&!CheckBox2.Checked&&!CheckBox3.Checked){
				MessageBox.Show("至少选择一种拉勾类型，否则无法画图!","出错啦!",MessageBoxButtons.OK,MessageBoxIcon.Information);
				return ;
			}
			if(!ToCAD.Apption.Connect1(APP:true))return ;
			this.BackColor=Color.Lime;
			ToCAD.Layer layerH2=ToCAD.Layers.Add("拉钩马凳圆圈");
			layerH2.Color=2;
			Document.ActiveLayer("拉钩马凳圆圈");
			GangJinS gjs=new GangJinS(ComboBox1.Text);
			// A zero second spacing falls back to the first, so both directions use the same grid.
			if(gjs.Spacing2==0)gjs.Spacing2=gjs.Spacing1;
			// When Common.IsNumeric yields a positive number from the combo text, it is doubled to
			// give the edge allowance subtracted from the picked width.
			int 排距1=Common.IsNumeric(ComboBox3.Text);
			if(排距1>0)排距1=排距1*2;
			else if(ComboBox3.Text=="箍直径")
				排距1=gjs.Spacing1*2;
			else if(ComboBox3.Text=="S1×箍直径")
				排距1=gjs.Spacing1;
			int 排距2=Common.IsNumeric(ComboBox4.Text);
			if(排距2>0)排距2=排距2*2;
			else if(ComboBox4.Text=="箍直径")
				排距2=gjs.Spacing2*2;
			else if(ComboBox4.Text=="S1×箍直径")
				排距2=gjs.Spacing2;
			// S1 is a rounding bias: 0.51 minus the number read from ComboBox5.
			float S1=0.51f-(Common.TextToNum(ComboBox5.Text,0));
			int weigui=0;
			bool continueflag=true;
			do{try{
					double[]pt1=Utility.GetPoint("请点取梁(墙、板)边上一点:");
					double[]pt2=Utility.GetPoint(pt1,"请点取梁(墙、板)另一边的一点:");
					if(pt1==null||pt2==null){continueflag=false;break;}
					double x1=Math.Abs(pt2[0]-pt1[0]);
					double y1=Math.Abs(pt2[1]-pt1[1]);
					int x=0,y=0,xShu=0,yShu=0;
					if(ComboBox2.Text ==("予留间距")){
						// Example with width 2000, allowance 200, spacing 200 and S1 0.51:
						// 1800/200 + 1 + 0.51 = 10.51, then Common.Round with step 1.
						x = Common.Round((x1-排距1)/gjs.Spacing1+1+S1,1);
						y = Common.Round((y1-排距2)/gjs.Spacing2+1+S1,1);
					}else {
						var x2=Common.Round((x1-排距1)/(gjs.Spacing1/2)+1+S1,1);
						var y2=Common.Round((y1-排距2)/(gjs.Spacing2/2)+1+S1,1);
						// In centred layout the half-spacing count is split into two staggered
						// grids. For x2 = 7, xShu = 3 and x = 4, and the second grid is offset
						// half a spacing.
						if(x2>1&&y2>1){
							xShu=x2/2;
							x=xShu;
							if((x2%2)>0)x++;
							yShu=y2/2;
							y=yShu;
							if((y2%2)>0)y++;
						}
					}
					if(checkBox4.Checked){
						var xPt=pt1[0]+排距1/2;
						var yPt=pt1[1]+排距2/2;
						for(int j=0;j<y;j++){
							for(int i=0;i<x;i++)
								Document.AddCircle(xPt+i*gjs.Spacing1,yPt+j*gjs.Spacing2,10);
						}if(ComboBox2.Text ==("归中布置")&&xShu>0&&yShu>0){
							xPt+=gjs.Spacing1/2;yPt+=gjs.Spacing2/2;
							for(int j=0;j<yShu;j++){
								for(int i=0;i<xShu;i++)
									Document.AddCircle(xPt+i*gjs.Spacing1,yPt+j*gjs.Spacing2,10);
							}
						}
					}
					// The total adds the main grid x×y and, if present, the staggered grid
					// xShu×yShu.
					var 马凳数量=x*y+(xShu>0?xShu*yShu:0);
					var 序号=马凳数量.ToString();
					// The number is moved 80 left per digit and 150 down, so the 320-radius circle
					// drawn at the undone offset surrounds it.
					var pt3=new[]{((pt2[0]+pt1[0])/2-序号.Length*80),
						((pt2[1]+pt1[1])/2-150),0};
					Document.AddText(序号,pt3,300);
					Document.AddCircle(pt3[0]+序号.Length*80,(pt3[1]+150),320);
					weigui+=马凳数量;
				}catch(Exception ex){
					MessageBox.Show(ex.Message);
					continueflag=false;
				}			
			}while(continueflag);
			if(weigui>0){
			string[] lglxcg=null;
			if(CheckBox1.Checked)
			{lglxcg=new string[]{"拉勾马凳类型:拉勾",TextBox_lgcd.Text};
			}else if(CheckBox2.Checked)
			{lglxcg=new string[]{"拉勾马凳类型:马凳",string.Format("@{0}*{1}+@{2}*{3}",TextBox_m1.Text,TextBox_m2.Text,TextBox_m3.Text,TextBox_m4.Text)};
			}else if(CheckBox3.Checked)
			{lglxcg=new string[]{"拉勾马凳类型:溜坑",string.Format("@{0}+@{1}+@{2}+@{3}+@{4}",TextBox_d1.Text,TextBox_d2.Text,TextBox_d3.Text,TextBox_d4.Text,TextBox_d5.Text)};
			}
			System.Collections.ArrayList guliang=Common.arrL;
			guliang.Add(new string[]{TextBox1.Text,//系统名称
			                                          lglxcg[0],lglxcg[1],
			                                          gjs.Grade+gjs.Diameter,weigui.ToString(),//钢筋类型及直径、数量
			                                          ComboBox2.Text+"布置"+gjs.Spacing1+"*"+gjs.Spacing2,//布筋信息
			                                          ""});
			Common.写入料表2020();
			}
			BackColor=Color.FromKnownColor(KnownColor.Control);
		}
	}
}
