/*
 * Collects reinforcement-cage inputs from the text boxes on two tabs and, on a button click, turns
 * them into rows of a bar processing table that Common.写入料表2020 then writes. Each row is a
 * Hashtable appended to the shared list Common.arrL after a header string. 生成料表_Click must fill
 * the fields zjc, zzj, bhc, jmq, bjfw, gjcc and js before calling either jisuangujin overload,
 * because both read those fields. Load restores saved control values and attaches input checks to
 * every nested TextBox, and closing saves the values again. The second tab's button builds a
 * separate three-row table from its own boxes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;

using Microsoft.VisualBasic;

namespace CADTool
{
    public partial class CageForm : Form
    {
        /// <summary>
        /// Suffix added to every row's count or description text; it is empty unless the quantity
        /// box holds a '*'.
        /// </summary>
        string js;   //加大主筋表格描述中加"加大"字样 
        /// <summary>
        /// zjc is the cage length box converted to mm; zzj and bhc are the integer values of
        /// textBox_zzj and textBox_bhc, and bhc is subtracted as cover.
        /// </summary>
        int zjc,zzj,bhc;
        /// <summary>
        /// jmq is the dense-zone length in mm; bjfw is zjc - bhc - 60, the span over which the
        /// hoops are counted.
        /// </summary>
        float jmq,bjfw;
        /// <summary>
        /// gjcc is zzj - 2 * bhc as text and is used as the first hoop dimension; oriV holds a
        /// box's text from its last mouse press, so it can be restored when validation fails.
        /// </summary>
        string gjcc,oriV;
        public CageForm()
        {
            InitializeComponent();
            // These defaults stay in place until the first click on 生成料表, so the hoop methods
            // would see zeros if they ran earlier.
            js = "";
            zjc = 0; zzj = 0; bhc = 0; jmq = 0; bjfw = 0; gjcc = "";
            oriV="";
        }

       private void CageForm_Load(object sender, EventArgs e)
        {
            MaximizeBox = false;	//设置禁用最大化按钮
            MinimizeBox = false;
            Text=StringResolver.Lookup.SoftInfo(0);
            // The icon is loaded only when its file exists under the startup folder, so a missing
            // file leaves the default icon.
            if (File.Exists(Application.StartupPath + StringResolver.Lookup.SoftInfo(10))) Icon = new Icon(Application.StartupPath + StringResolver.Lookup.SoftInfo(32));//设置窗体图标
	        TopMost = true;

            // Values are restored before ControlSetEvent runs, and SaveSetup writes them back when
            // the form closes.
            Common.ReadSetup(Controls, Application.StartupPath + StringResolver.Lookup.SoftInfo(54));   //读取存储的参数信息
            ControlSetEvent(Controls);
            ToolTip toolTip1 = new ToolTip();
            toolTip1.SetToolTip(this.textBox_ftccc, StringResolver.Lookup.SoftInfo(72));
            toolTip1.SetToolTip(this.textBox_zjc, StringResolver.Lookup.SoftInfo(114));
            toolTip1.SetToolTip(this.textBox_lxg1, StringResolver.Lookup.SoftInfo(134));
            toolTip1.SetToolTip(this.textBox_lxg2, StringResolver.Lookup.SoftInfo(194));
            toolTip1.SetToolTip(this.textBox_jjg, StringResolver.Lookup.SoftInfo(234));
        }

       /// <summary>
       /// Recurses only into TabControl, TabPage and GroupBox, so boxes inside other container
       /// types get no handlers; only TextBox controls are hooked, so the ComboBox zx_la is never
       /// validated.
       /// </summary>
       private void ControlSetEvent(Control.ControlCollection Controls)                 //设置文本框焦点进入/离开事件
       {
           foreach (Control ctl in Controls)
           {
               if (ctl is TabControl || ctl is GroupBox || ctl is TabPage)
                   ControlSetEvent(ctl.Controls);
               else if (ctl is TextBox) // 验证文本框录入内容
               {
                   ctl.MouseDown += new MouseEventHandler(textBox_MouseDown);
                   ctl.Validating += new CancelEventHandler(textBox_Validating);
               }
           }
       }


        private void CageForm_FormClosing(object sender, FormClosingEventArgs e) //窗体关闭前事件
        {
            // Saves on every close, since this handler never cancels it.
            Common.SaveSetup(Controls, Application.StartupPath + StringResolver.Lookup.SoftInfo(282));  //保存退出
        }

        /// <summary>
        /// Order of work: parse inputs into fields, then add the header, the main bar row, an
        /// optional split-bar row, the hoop rows, the tie row and an optional node-bar row, and
        /// finally write.
        /// </summary>
        private void 生成料表_Click(object sender, EventArgs e)
        {
            SimpleRecord zj1 = new SimpleRecord(textBox_zhuj.Text),zj2 = new SimpleRecord(textBox_ftcj.Text);
            string sl = textBox_mcsl.Text;
            // sl_[0] is the member count and sl_[1] is the text after the first '*'; "2*3" gives
            // count "2" and a suffix that ends in "3".
            string[] sl_ = sl.Split('*');
            // Lae_ is a copy of Lae so that the split bar can scale it by its own diameter.
            float Lae= Common.TextToInt(textBox_Lae.Text),Lae_ = Lae;
            js = (sl_.Length > 1) ? StringResolver.Lookup.SoftInfo(300)+sl_[1]:"";
            if(js==StringResolver.Lookup.SoftInfo(306)) js = "";
            // The cage length is entered in metres and stored in mm. Empty or non-numeric text
            // falls back to 0, as with the other fields.
            zjc = (int)(Common.TextToNum(textBox_zjc.Text, 0) * 1000);
            zzj = Common.TextToInt(textBox_zzj.Text); 
            bhc = Common.TextToInt(textBox_bhc.Text);
            jmq = Common.TextToNum(textBox_jmq.Text, 0) * 1000;
            // Example: zjc 12000 and bhc 50 give bjfw 11890; zzj 1200 gives gjcc "1100".
            bjfw = zjc - bhc - 60; gjcc = (zzj - bhc * 2).ToString(); 
            // A value under 100 is taken as a multiple of bar diameter, and 100 or more as mm; 35
            // with diameter 25 gives 875.
            if (Lae < 100) { Lae *= zj1.Diameter; Lae_ *= zj2.Diameter; }
            // dwz follows the same rule: a positive value under 100 is multiplied by the bar
            // diameter.
            float dwz = Common.TextToInt(textBox_dwz.Text);
            // A second hoop is created only when its box holds more than one character; otherwise
            // the single-hoop overload counts the whole span.
            ExtendedRecord lxg1 = new ExtendedRecord(textBox_lxg1.Text), //创建环箍1、2对象
                  lxg2 =textBox_lxg2.TextLength>1? new ExtendedRecord(textBox_lxg2.Text):null;
         
            Common.arrL.Add(StringResolver.Lookup.SoftInfo(314));            //添加桩基钢筋加工表头
            Hashtable ht = new Hashtable();
            ht.Add(StringResolver.Lookup.SoftInfo(330), sl_[0]);          //主筋数量
            ht.Add(StringResolver.Lookup.SoftInfo(340), zj1.Grade + zj1.Diameter);
            if (dwz > 0) ht.Add(StringResolver.Lookup.SoftInfo(352), new string[] {StringResolver.Lookup.SoftInfo(360), (dwz<100? dwz * zj1.Diameter:dwz) +"" });
            else ht.Add(StringResolver.Lookup.SoftInfo(366), StringResolver.Lookup.SoftInfo(374));//未配置定位筋则写定位筋长0
            // Main bar length is zjc + Lae - bhc; 12000 + 875 - 50 gives 12825.
            ht.Add(StringResolver.Lookup.SoftInfo(388), (zjc + Lae - bhc) + "");        //主筋长计算
            ht.Add(StringResolver.Lookup.SoftInfo(398), zj1.Count + js);  //描述
            ht.Add(StringResolver.Lookup.SoftInfo(406), StringResolver.Lookup.SoftInfo(414) + textBox_zjc.Text + StringResolver.Lookup.SoftInfo(426) + Lae + StringResolver.Lookup.SoftInfo(444));   //求和列描述
            Common.arrL.Add(ht);
            // Both split-bar boxes must hold more than one character, or this row is skipped.
            if (textBox_ftccc.TextLength > 1 && textBox_ftcj.TextLength > 1)
            {                  //填充的是有分体型主筋时,才设置辅筋表格
            ht = new Hashtable();
            ht.Add(StringResolver.Lookup.SoftInfo(452), zj2.Grade + zj2.Diameter);          //主筋型号直径
            if (dwz > 0) ht.Add(StringResolver.Lookup.SoftInfo(464), new string[] {StringResolver.Lookup.SoftInfo(472), (dwz < 100 ? dwz * zj2.Diameter : dwz) + "" });
            else ht.Add(StringResolver.Lookup.SoftInfo(478), StringResolver.Lookup.SoftInfo(486));  //未配置定位筋则写定位筋长0  
            // Length is the box value in metres times 1000 plus Lae_; unlike the main bar, no
            // cover is subtracted.
            ht.Add(StringResolver.Lookup.SoftInfo(500), (Common.TextToNum(textBox_ftccc.Text, 0) * 1000 + Lae_) + "");    //求长计算值   
            ht.Add(StringResolver.Lookup.SoftInfo(510), zj2.Count + js);  //描述
            ht.Add(StringResolver.Lookup.SoftInfo(518), StringResolver.Lookup.SoftInfo(526));   //求和列描述
            Common.arrL.Add(ht);
            }
            if (lxg2 == null) jisuangujin(lxg1);
            else jisuangujin(lxg1, lxg2);//根据环箍1、2对象设置环箍加工表格

            ht = new Hashtable();                      //节点箍
            ExtendedRecord jjg = new ExtendedRecord(textBox_jjg.Text);
            // Rounds a ratio then adds 0.2, so the stirrup count is rounded up once the fraction
            // reaches 0.3, then AuxNumber extra stirrups are added. Example: bjfw 11940 and
            // Spacing1 2000 give 5.97, round(6.17) = 6. The cut length subtracts twice (cover +
            // main bar dia + hoop dia), rounded to 5; zzj 1200, bhc 50, 25 and 10 give 1200 - 170
            // = 1030.
            double gjsl = Math.Round((bjfw) / jjg.Spacing1 + 0.2) + jjg.AuxNumber,
                   gjcccd = (zzj - Math.Round((bhc + zj1.Diameter + lxg1.Diameter) * 2 / 5f) * 5);  //节点箍切长度，未考虑上下转换
            ht.Add(StringResolver.Lookup.SoftInfo(538), jjg.Grade + jjg.Diameter);
            // Unchecked, the shape gets two sizes (cut length and 10 times the diameter). Checked,
            // it gets four, with the textBox_pzd text inserted and cut length plus pzd last; 1030,
            // 200 and diameter 12 give 1030, 200, 120, 1230.
            if (!checkBox2.Checked)
            {
            ht.Add(StringResolver.Lookup.SoftInfo(550), StringResolver.Lookup.SoftInfo(558));
            ht.Add(StringResolver.Lookup.SoftInfo(572), new string[] { gjcccd + "", jjg.Diameter * 10 + "" }); 
            }
            else
            {
            ht.Add(StringResolver.Lookup.SoftInfo(580), StringResolver.Lookup.SoftInfo(588));
            ht.Add(StringResolver.Lookup.SoftInfo(602), new string[] { gjcccd + "", textBox_pzd.Text, jjg.Diameter * 10 + "", gjcccd + Common.TextToInt(textBox_pzd.Text) + "" });
            }
            ht.Add(StringResolver.Lookup.SoftInfo(610), gjsl + js);        //物料规格、 ，描述
            // The aux-count part of the description appears only when AuxNumber is above zero.
            ht.Add(StringResolver.Lookup.SoftInfo(618), StringResolver.Lookup.SoftInfo(626) + jjg.Spacing1 / 1000 + StringResolver.Lookup.SoftInfo(642) + (jjg.AuxNumber > 0 ? StringResolver.Lookup.SoftInfo(650) + jjg.AuxNumber + StringResolver.Lookup.SoftInfo(658) : ""));
            Common.arrL.Add(ht);
            //按是否勾选节点箍配筋,是否自动配筋进行设置
            if (checkBox1.Checked || checkBox2.Checked)                //设置节点箍表格
            {
            ht = new Hashtable();                      //节点钢筋
            ht.Add(StringResolver.Lookup.SoftInfo(664), jjg.Grade + jjg.Diameter);
            if (checkBox2.Checked)
            {
            ht.Add(StringResolver.Lookup.SoftInfo(676), StringResolver.Lookup.SoftInfo(684));
            ht.Add(StringResolver.Lookup.SoftInfo(698), new string[] { gjcccd + "" });
            // This form is counted twice as many times as the tie count.
            ht.Add(StringResolver.Lookup.SoftInfo(706), gjsl * 2 + js);//物料规格、 ，描述
            }
            else if (checkBox1.Checked)
            {
            ht.Add(StringResolver.Lookup.SoftInfo(714), StringResolver.Lookup.SoftInfo(722));      
            // gjcccd cancels inside the sine, so the angle is always π/3 and jd is about 0.866 ×
            // gjcccd rounded to 5; 1030 gives 892.0, then 178.4 rounds to 178, and 178 × 5 is 890.
            string jd = Math.Round(gjcccd * Math.Sin(gjcccd * 3.14159 / 3.0 / (gjcccd / 2.0) / 2.0) / 5.0) * 5 + "";
            ht.Add(StringResolver.Lookup.SoftInfo(736), new string[] { jd, jd, jd }); //jd 为节点弧对应的弦长，计算公式适用半径与弧长相等的圆弧
            ht.Add(StringResolver.Lookup.SoftInfo(744), gjsl + js);//物料规格、 ，描述
            }
            ht.Add(StringResolver.Lookup.SoftInfo(752), StringResolver.Lookup.SoftInfo(760));
            Common.arrL.Add(ht);
            }

            // Runs once all rows for this click have been appended to Common.arrL.
            Common.写入料表2020();
        }
        /// <summary>
        /// Counts one hoop type over the whole bjfw, with a dense zone only when Spacing2 exceeds
        /// Spacing1.
        /// </summary>
        private void jisuangujin(ExtendedRecord lxg1)                              //设置环箍加工表格
        {
            Hashtable ht = new Hashtable();
            ht.Add(StringResolver.Lookup.SoftInfo(774), lxg1.Grade + lxg1.Diameter);
            int Sllxg1 = 0;
            if (lxg1.Spacing2 > lxg1.Spacing1)
            {
                // With a dense zone, jmq is filled at Spacing1 and the rest of bjfw at
                // Spacing2, plus 4.35 before rounding. Example: bjfw 11940, jmq 6000, spacings
                // 100/200 give 29.7 + 60 + 4.35 = 94.05, which rounds to 94.
                Sllxg1 = (int)Math.Round((bjfw - jmq) / lxg1.Spacing2 + jmq / lxg1.Spacing1 + 4.35);
                ht.Add(StringResolver.Lookup.SoftInfo(786), StringResolver.Lookup.SoftInfo(794) + jmq / 1000f + StringResolver.Lookup.SoftInfo(804) + lxg1.Spacing1 + StringResolver.Lookup.SoftInfo(814) + lxg1.Spacing2);
            }      //环箍加密计算
            else
            {
                // Example: bjfw 11890 at spacing 200 gives 59.45 + 4.35 = 63.8, which rounds to
                // 64.
                Sllxg1 = (int)Math.Round(bjfw / lxg1.Spacing1 + 4.35);
                ht.Add(StringResolver.Lookup.SoftInfo(828), StringResolver.Lookup.SoftInfo(836) + lxg1.Spacing1);
            }
            // Extra hoops are added after rounding, so they do not shift the rounding.
            Sllxg1 += lxg1.AuxNumber;
            if (!checkBox2.Checked)
            {
                ht.Add(StringResolver.Lookup.SoftInfo(842), StringResolver.Lookup.SoftInfo(850));
                // The second size is the average pitch round(bjfw / count); 11890 / 64 gives 186.
                // The checked form inserts the pzd text as the third item.
                ht.Add(StringResolver.Lookup.SoftInfo(864), new string[] { gjcc, Math.Round(bjfw / Sllxg1) + "", Sllxg1 + "" });
            }
            else
            {
                ht.Add(StringResolver.Lookup.SoftInfo(872), StringResolver.Lookup.SoftInfo(880));
                ht.Add(StringResolver.Lookup.SoftInfo(894), new string[] { gjcc, Math.Round(bjfw / Sllxg1) + "", textBox_pzd.Text, Sllxg1 + "" });
            }
            // The count column is 1 plus the suffix; the real hoop count sits inside the size
            // array.
            ht.Add(StringResolver.Lookup.SoftInfo(902), 1 + js);  //物料规格、 ，描述
            Common.arrL.Add(ht);
        }

        /// <summary>
        /// lxg1 covers only the dense zone jmq and lxg2 covers the remaining bjfw - jmq; Spacing2
        /// of either record is not read here.
        /// </summary>
        private void jisuangujin(ExtendedRecord lxg1, ExtendedRecord lxg2)
        {
            Hashtable ht = new Hashtable();                           //计算环箍1 加工表
            ht.Add(StringResolver.Lookup.SoftInfo(910), lxg1.Grade + lxg1.Diameter);
            // Only the dense zone jmq is counted here at Spacing1, plus 2.85 so a fraction of
            // 0.15 or more rounds up. Example: jmq 6000 at 100 gives round(62.85) = 63.
            int Sllxg1 = (int)Math.Round(jmq / lxg1.Spacing1 + 2.85); //正常部份宽度 第一部分环箍数量,向上取整
            Sllxg1 += lxg1.AuxNumber;
            ht.Add(StringResolver.Lookup.SoftInfo(922), StringResolver.Lookup.SoftInfo(930)+ jmq/1000f + StringResolver.Lookup.SoftInfo(942) + lxg1.Spacing1); //环箍加密计算
            //加密着地尺寸+正常加密距离两行用在if和else中不一样
            if (!checkBox2.Checked)
            {
                ht.Add(StringResolver.Lookup.SoftInfo(952), StringResolver.Lookup.SoftInfo(960));
                // Average pitch over the dense zone; jmq 6000 with 63 hoops gives 95.
                ht.Add(StringResolver.Lookup.SoftInfo(974), new string[] { gjcc, Math.Round(jmq / Sllxg1) + "", Sllxg1 + "" });
            }
            else
            {
                ht.Add(StringResolver.Lookup.SoftInfo(982), StringResolver.Lookup.SoftInfo(990));
                ht.Add(StringResolver.Lookup.SoftInfo(1004), new string[] { gjcc, Math.Round(jmq / Sllxg1) + "", textBox_pzd.Text, Sllxg1 + "" });
            }
            ht.Add(StringResolver.Lookup.SoftInfo(1012), 1 + js);  //物料规格、 ，描述
            Common.arrL.Add(ht);


            ht = new Hashtable();                                             //计算环箍2 加工表
            ht.Add(StringResolver.Lookup.SoftInfo(1020), lxg2.Grade + lxg2.Diameter);
            // Example: bjfw 11890, jmq 6000 and spacing 200 give 29.45 + 1.85 = 31.3, which rounds
            // to 31.
            int Sllxg2 = (int)Math.Round((bjfw - jmq) / lxg2.Spacing1 + 1.85); //正常加密部份宽度 第二部分环箍数量,向上取整
            Sllxg2 += lxg2.AuxNumber;
            ht.Add(StringResolver.Lookup.SoftInfo(1032), StringResolver.Lookup.SoftInfo(1040) + lxg2.Spacing1);
            //加密着地尺寸+正常加密距离两行用在if和else中不一样
            if (!checkBox2.Checked)
            {
                ht.Add(StringResolver.Lookup.SoftInfo(1056), StringResolver.Lookup.SoftInfo(1064));
                // 5890 / 31 gives a pitch of 190.
                ht.Add(StringResolver.Lookup.SoftInfo(1078), new string[] { gjcc, Math.Round((bjfw - jmq) / Sllxg2) + "", Sllxg2 + "" });
            }
            else
            {
                ht.Add(StringResolver.Lookup.SoftInfo(1086), StringResolver.Lookup.SoftInfo(1094));
                ht.Add(StringResolver.Lookup.SoftInfo(1108), new string[] { gjcc, Math.Round((bjfw - jmq) / Sllxg2) + "", textBox_pzd.Text, Sllxg2 + "" });
            }

            ht.Add(StringResolver.Lookup.SoftInfo(1116), 1 + js);  //物料规格、 ，描述
            Common.arrL.Add(ht);
        }

        /// <summary>
        /// Hj, HjReg and strhj are parallel arrays: Hj[i] lists box names, HjReg[i] is the pattern
        /// their text must match, and strhj[i] is the label shown on error. All three must keep the
        /// same length and order.
        /// </summary>
        private void textBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)                     //输入码校验 
        {
            TextBox tb = (System.Windows.Forms.TextBox)sender;
            string[] Hj = {StringResolver.Lookup.SoftInfo(1124),StringResolver.Lookup.SoftInfo(1198),StringResolver.Lookup.SoftInfo(1276),
                            StringResolver.Lookup.SoftInfo(1330),StringResolver.Lookup.SoftInfo(1358),StringResolver.Lookup.SoftInfo(1408),
                            },
                           HjReg = {StringResolver.Lookup.SoftInfo(1460),StringResolver.Lookup.SoftInfo(1482),StringResolver.Lookup.SoftInfo(1538),
                                     StringResolver.Lookup.SoftInfo(1592),StringResolver.Lookup.SoftInfo(1714),StringResolver.Lookup.SoftInfo(1770),
                                     },
                           strhj = {StringResolver.Lookup.SoftInfo(1872),StringResolver.Lookup.SoftInfo(1902),StringResolver.Lookup.SoftInfo(1930),
                                      StringResolver.Lookup.SoftInfo(1950),StringResolver.Lookup.SoftInfo(1998),StringResolver.Lookup.SoftInfo(2026),
                                     };

                for(int i=0;i<Hj.Length;i++)
                {
                    // The name test is a substring Contains on Hj[i], so any name found inside
                    // that string matches. On failure the old text comes back, but e.Cancel is not
                    // set, so focus still leaves the box.
                    if (Hj[i].Contains(tb.Name) && !System.Text.RegularExpressions.Regex.IsMatch(tb.Text, HjReg[i]))
                    {
                        MessageBox.Show(StringResolver.Lookup.SoftInfo(2090) + strhj[i] + StringResolver.Lookup.SoftInfo(2110), StringResolver.Lookup.SoftInfo(2130), 
                                 MessageBoxButtons.OK, MessageBoxIcon.Error);
                        tb.Text = oriV;
                        return;
                    }
                    else if (tb.Name == StringResolver.Lookup.SoftInfo(2138))                   //验证桩径后面紧跟的加密区距离
                    {
                          // The dense-zone box is set to zzj × 0.005; zzj 1200 gives "6", which
                          // the click handler multiplies to 6000 mm.
                          textBox_jmq.Text=  Common.TextToInt(textBox_zzj.Text) * 0.005 + "";
                          return;
                    }
                }
           
        }

        private void textBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a mouse press records the text, so a box entered by keyboard restores whatever
            // the last clicked box held.
            oriV = ((TextBox)sender).Text;
        }

        /// <summary>
        /// Builds three rows from the second tab: the first bar type, the second bar type and the
        /// ties, each appended to Common.arrL before writing.
        /// </summary>
        private void 桩芯生成料表_Click(object sender, EventArgs e)
        {
            SimpleRecord zj1 = new SimpleRecord(zx_pj.Text), zj2 = new SimpleRecord(zx_hc.Text);
            GangJinS gj = new GangJinS(zx_guj.Text);
            // The suffix is added unless textBox_sl equals the looked-up value.
            string js_ = textBox_sl.Text != StringResolver.Lookup.SoftInfo(2164) ? StringResolver.Lookup.SoftInfo(2170) + textBox_sl.Text : "";
            Common.arrL.Add(StringResolver.Lookup.SoftInfo(2176));            //添加桩芯钢筋加工表头
            Hashtable ht = new Hashtable();
            ht.Add(StringResolver.Lookup.SoftInfo(2192), textBox_mc.Text);          //构件数量
            ht.Add(StringResolver.Lookup.SoftInfo(2202), zj1.Grade + zj1.Diameter);          //钢筋类型和直径
            ht.Add(StringResolver.Lookup.SoftInfo(2214), StringResolver.Lookup.SoftInfo(2222));
            int L=Common.TextToInt(zx_la.Text);
            // A value under 100 is a multiple of zj1.Diameter, passed through Common.Round with
            // 10.
            if(L<100) L=Common.Round(zj1.Diameter* Common.TextToInt(zx_la.Text),10);
            ht.Add(StringResolver.Lookup.SoftInfo(2236), Common.TextToInt(zx_cd.Text) + L + "");  //单根长
            ht.Add(StringResolver.Lookup.SoftInfo(2246), zj1.Count + js_);     //描述
            Common.arrL.Add(ht);
            ht = new Hashtable();
            ht.Add(StringResolver.Lookup.SoftInfo(2254), zj2.Grade + zj2.Diameter);          //钢筋类型和直径
            ht.Add(StringResolver.Lookup.SoftInfo(2266), StringResolver.Lookup.SoftInfo(2274));
            // The second bar's length is zx_nj plus a fixed 150.
            ht.Add(StringResolver.Lookup.SoftInfo(2288), Common.TextToInt(zx_nj.Text) + 150 + "");  //单根长
            ht.Add(StringResolver.Lookup.SoftInfo(2298), zj2.Count + js_);     //描述
            ht.Add(StringResolver.Lookup.SoftInfo(2306), StringResolver.Lookup.SoftInfo(2314));
            Common.arrL.Add(ht);
            ht = new Hashtable();
            ht.Add(StringResolver.Lookup.SoftInfo(2322), gj.Grade + gj.Diameter);          //钢筋类型和直径
            ht.Add(StringResolver.Lookup.SoftInfo(2334), StringResolver.Lookup.SoftInfo(2342));
            // Tie count is (zx_cd - 150) / Spacing1 + 1 through Common.Round with 1; the row then
            // adds 3, and the first size is zx_nj minus twice textBox_zxbhc.
            int zjsl = Common.Round((Common.TextToNum(zx_cd.Text, 0) - 150) / gj.Spacing1 + 1, 1);
            ht.Add(StringResolver.Lookup.SoftInfo(2356), new string[] { Common.TextToInt(zx_nj.Text) - Common.TextToInt(textBox_zxbhc.Text) * 2 + "", gj.Spacing1 + "", zjsl + 3 + "" });
            ht.Add(StringResolver.Lookup.SoftInfo(2364), StringResolver.Lookup.SoftInfo(2372) + js_);     //描述
            ht.Add(StringResolver.Lookup.SoftInfo(2378), StringResolver.Lookup.SoftInfo(2386) + gj.Spacing1);
            Common.arrL.Add(ht);
            // Writes the header and the three rows just appended.
            Common.写入料表2020();
        }
    }
}
