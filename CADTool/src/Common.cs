/*
 * A static helper class for a CAD tool. It reads points, entities and text from the open drawing
 * through the ToCAD API, parses bar annotation strings with regular expressions, and draws text,
 * lines and polylines. Its methods collect rows and hashtables in the shared static list arrL. The
 * writer methods then serialize arrL with BinaryFormatter to a named pipe on the local machine and
 * clear it, so arrL must be filled before a writer is called. PickShape_Info runs an interactive
 * loop that measures a polyline and its angles before writing. SaveSetup and ReadSetup keep form
 * control values as name=value lines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using ToCAD;//使用CAD的API
using System.Speech.Synthesis;
using System.Media;
namespace CADTool
{
	/// <summary>
	/// cad常用命令
	/// </summary>
	public class Common
	{
		/// <summary>
		/// 用于存放数据
		/// </summary>
		public  static ArrayList arrL = new ArrayList();
		/// <summary>
		/// Pipe name used only by 写入料表. It starts as "rebarTable" and is set to "textPipeal" after
		/// a failed first attempt. Nothing sets it back, so later calls to 写入料表 start on the
		/// fallback pipe.
		/// </summary>
		static string str = "rebarTable";
		/// <summary>
		/// 写入料表 sets this to 1 on entry and raises it on the first failure, which allows exactly
		/// one retry on the fallback pipe.
		/// </summary>
		static int writeCount = 0;
		/// <summary>
		/// Created only by the parameterless VoicePlayback. isSpeech becomes true only once that
		/// creation succeeds, and VoicePlayback(string) touches reader only when isSpeech is true.
		/// </summary>
		static SpeechSynthesizer reader;
		/// <summary>
		/// Plays the prompt file found under Mp3_Files when speech synthesis is not in use.
		/// </summary>
		static SoundPlayer player = new SoundPlayer();
		static bool isSpeech = false;

		//连续取点
		public static int[] 连续量取(string info,bool fzjb=true) 
		{//false角标
			// Collects the length of each segment of a picked chain of points. Each prompt is info
			// followed by the point's index (info1, info2, ...). The loop stops when a GetPoint
			// call throws, or after 98 segments, since i runs from 2 to 99.
			List<int> list1 = new List<int>();
		    try 
		    {
		        double[] pt1 = ToCAD.Utility.GetPoint(info + 1); int i = 2;
		        while (i < 100) 
		        {
		            double[] pt2 = ToCAD.Utility.GetPoint(pt1,info + i);
		            // With fzjb true, the larger axis difference is kept; otherwise the straight
		            // length is kept. 0.05 is added before truncating to int. For example, from
		            // (0,0) to (300,400), true gives 400 and false gives (int)sqrt(250000.05) =
		            // 500.
		            var chafz = Math.Abs(pt1[0] - pt2[0]); var chajb = Math.Abs(pt1[1] - pt2[1]);
		            if(!fzjb)list1.Add((int)Math.Sqrt(chafz * chafz + chajb * chajb + 0.05));
            		else list1.Add((int)Math.Max(chafz+0.05,chajb+0.05));
		            pt1 = pt2; i++;
		        }
		    }catch{}
		    
		    // Returns null, not an empty array, when no segment was recorded.
		    int[] tmp = null;
		    if (list1.Count > 0) 
		    {
		        tmp = new int[list1.Count]; list1.CopyTo(tmp);
		    }
			return  tmp;
		}
		//逐一量尺
		public static double[] 逐一量取(string info , bool fzjb=true)
		{
			// Unlike 连续量取, each pass asks for an independent pair of points. Up to 100 pairs are
			// read, and the values stay as doubles with the 0.05 kept, so (0,0) to (300,0) with
			// fzjb true gives 300.05.
			List<double> list1 = new List<double>();
			try 
			{
				int i=0;
	            while(i<100) 
	            {
	                double[] pt1 = ToCAD.Utility.GetPoint(info);
	                double[] pt2 =ToCAD.Utility.GetPoint(pt1,"");
	                var chafz = Math.Abs(pt1[0] - pt2[0]); var chajb = Math.Abs(pt1[1] - pt2[1]);
	                if(!fzjb)list1.Add( Math.Sqrt(chafz * chafz + chajb * chajb +0.05));
            		else list1.Add(Math.Max(chafz+0.05,chajb+0.05));
	                i++;
	            }
			}catch{}
	
			// Null when the first pick already failed.
			double[] tmp = null;
            if (list1.Count > 0) 
            {
                tmp = new double[list1.Count]; list1.CopyTo(tmp);
            }
			return  tmp;
		}
		//匹配汇总钢筋,去空格，数量，直径，序号，2021.8.5改正级别，增加级别单独属性jb,
		public static string[] 钢筋数组(string pj)
		{
			string[] str = new string[]{"","","","","",""};//数量，直径，序号,级"单独",数量和规格
			// Group 1 is the leading count and group 2 an optional single letter. Group 3 is the
			// number, and groups 4 to 7 hold an optional bracketed suffix. The result order is
			// count, number, bracket content, letter, whole suffix, opening bracket. For example,
			// "3♦C25" gives "3", "25", "", "C", "", "".
			string re = @"^(\d+)[Φ|♦|♠ ]*([a-zA-Z]?)(\d+.?\d*)(\s*(\[|\()?([^\]\(]*)(\]|\))?)?$";
			if(Regex.IsMatch(pj,re))
			{
				Match md = Regex.Match(pj,re);
				str[0] = md.Groups[1].Value;
				str[1] = md.Groups[3].Value;
				str[2] = md.Groups[6].Value;
				str[3] = md.Groups[2].Value;
				str[4] = md.Groups[4].Value;
				str[5] = md.Groups[5].Value;
			}
			// When the input does not match, all six entries stay empty strings, never null.
			return str;
		}
		//匹配汇总墙板,去空格
		public static string[] 板筋数组(string pj)
		{
			string[] str = new string[]{"","","","","","",""};//数量，直径，序号
			// Group 2 captures an optional "-n" after the count. Group 3 takes everything from the
			// number to the end, so str[1] includes any suffix. str[3] receives group 5, which is
			// the opening bracket if one is present. For example, "10-2Φ12" gives "10", "12", "",
			// "", "-2", "", "".
			string re = @"^(\d+)(\-\d+)?[Φ|♦|♠ ]*(\d+.?\d*(\s*(\[|\()?(.*)(\]|\))?)?)$";
			// Empty input skips matching and returns seven empty strings.
			if(pj!="" && Regex.IsMatch(pj,re)) //3种模式，增加加密
			{
				Match md = Regex.Match(pj,re);
				str[0] = md.Groups[1].Value;//数量
				str[1] = md.Groups[3].Value;//直径
				str[2] = md.Groups[7].Value;//序号
				str[3] = md.Groups[5].Value;//长度
				str[4] = md.Groups[2].Value;//加密影响数量
				str[5] = md.Groups[4].Value;//规格 2021.6.30
				str[6] = md.Groups[6].Value;
			}
			return str;
		}
		
		//锚固长度(按表格计算)
		public static int 锚固长度(string pj,string mgcs,int zxcd=250)
		{
			// pj must look like a count, one symbol, a C or D letter and a diameter, such as
			// "4♦C20". Without the letter, char.Parse receives an empty string.
			string re = @"^\d+[Φ|♦|♠](C|D)?(\d+)$";
			Match wjtz = Regex.Match(pj, re);
			string wjs =wjtz.Groups[1].Value;float dia =float.Parse(wjtz.Groups[2].Value);
			// Diameters over 25 are scaled by 1.1.
			float wjxs =1.0f;if(dia>25.0){wjxs=1.1f;}
			if(zxcd==0){zxcd=250;}
			// The letter picks the list entry at index (letter − 65), so C reads mg[2] and D reads
			// mg[3]. The result is the larger of multiple × diameter × factor and zxcd. For
			// example, mg[2] = "35" and diameter 20 give max(700, 250) = 700.
			string[] mg=mgcs.Split(',');//4#字头倍数
			return (int)Math.Max(int.Parse(mg[char.Parse(wjs)-65])*dia*wjxs,zxcd); 
		}
		public static int 锚固长度(string pj,string kzdj,string tqd)//2022.6.24
		{
			// Looks up the multiples text through 锚固倍数 and keeps the default zxcd of 250.
			var mgbsz= 锚固倍数(kzdj,tqd);
			return 锚固长度(pj,mgbsz);
		}
		//判断图集；及提取不同的倍数
		public static string 锚固倍数(string kzdj,string tqd,string tjbb="11G101")
		{
			var str="";
			string[] mgbs=null;
			// Rows for the default table are keyed like "C二", and the other table's rows are keyed
			// like "B2 Edge".
			if(tjbb=="11G101")
			{
				mgbs=new string[]{"A一,45,54,51,注1,37,48,45,A二,48,58,54,A三,53,63,60,A四,33,40,38,",//一级
					"B一,25,29,23,注1,31,37,35,B二,50,60,55,B三,55,66,63,B四,37,44,41,",//二级
					"C一,41,49,47,注1,60,72,70,C二,46,56,53,C三,52,62,59,C四,35,42,40,",//三级
					"D一,58,70,58,注1,65,78,75,D二,58,70,58,D三,69,83,79,D四,39,47,45,",//四级	
					"为钢筋,钢筋锚入支座,核心筋边,"};
			}else 
			{
				mgbs=new string[]{"A1 Edge,40,47,42,46,Edge-region,33,42,39,41,A1 NonSeismic,48,58,48,54,A1 Seismic,45,54,45,48,",
					"A2 Edge,47,57,50,54,Edge-region,38,49,45,47,A2 NonSeismic,54,65,54,59,A2 Seismic,51,62,51,55,",
					"A3 Edge,55,66,58,63,Edge-region,43,55,50,52,A3 NonSeismic,61,74,61,67,A3 Seismic,58,70,58,63,",
					"A4 Edge,35,42,35,38,Edge-region,28,35,32,33,A4 NonSeismic,38,47,38,42,A4 Seismic,35,43,35,38,",
					"B1 Edge,35,40,33,38,Edge-region,27,32,29,31,B1 NonSeismic,31,37,31,35,B1 Seismic,29,35,29,33,",
					"B2 Edge,44,53,41,47,Edge-region,35,44,38,40,B2 NonSeismic,40,48,40,44,B2 Seismic,38,46,38,42,",
					"B3 Edge,49,58,45,52,Edge-region,40,48,43,45,B3 NonSeismic,44,53,44,48,B3 Seismic,42,51,42,47,",
					"B4 Edge,30,36,28,32,Edge-region,24,29,20,22,B4 NonSeismic,33,40,33,36,B4 Seismic,32,38,32,35,",
					"C1 Edge,40,47,42,46,Edge-region,33,42,39,41,C1 NonSeismic,48,58,48,54,C1 Seismic,45,54,45,48,",
					"C2 Edge,47,57,50,54,Edge-region,38,49,45,47,C2 NonSeismic,54,65,54,59,C2 Seismic,51,62,51,55,",
					"C3 Edge,55,66,58,63,Edge-region,43,55,50,52,C3 NonSeismic,61,74,61,67,C3 Seismic,58,70,58,63,",
					"C4 Edge,35,42,35,38,Edge-region,28,35,32,33,C4 NonSeismic,38,47,38,42,C4 Seismic,35,43,35,38,",
					"D1 Edge,58,70,52,58,Edge-region,46,58,52,54,D1 NonSeismic,54,65,48,54,D1 Seismic,52,62,47,52,",
					"D2 Edge,58,70,52,58,Edge-region,46,58,52,54,D2 NonSeismic,54,65,48,54,D2 Seismic,52,62,47,52,",
					"D3 Edge,69,83,62,69,Edge-region,55,69,62,66,D3 NonSeismic,64,78,58,64,D3 Seismic,62,74,56,62,",
					"D4 Edge,39,47,35,39,Edge-region,31,39,35,37,D4 NonSeismic,36,44,32,36,D4 Seismic,35,42,31,35,",
				};
			}
			for(int i =0;i<mgbs.Length;i++)
			{
				// Takes the first row containing the key kzdj+tqd and returns the text after it.
				// An unknown key returns "". For example, "C" + "二" returns ",46,56,53,C三,...".
				// The leading comma makes an empty mg[0] in 锚固长度, so grade C then reads "56".
				if(mgbs[i].Contains(kzdj+tqd))
				{
					str=mgbs[i].Split(new string[]{kzdj+tqd},StringSplitOptions.None)[1];break;
				}
			}
			return str;
		}
		//转化整数
		public static int TextToInt(object obj)
		{
			if(obj!=null)
			{
				// Returns the first run of digits, ignoring any sign or decimals, so "-12.7mm"
				// gives 12. Null input returns 0.
				string a_string =obj.ToString();
				if(a_string!="" && Regex.IsMatch(a_string,@"[0-9\.]+"))
				{
					Match ma = Regex.Match(a_string,@"\d+");
					return int.Parse(ma.Value);
				}
			}
			return 0;
		}
		//转化数字(保留0.25，整前取两位有效小数,钢筋有7.5x8)，
		public static float TextToNum(object obj,int len=0)
		{
			if(obj!=null)
			{
				string a_string =obj.ToString();
				if(a_string!="" && Regex.IsMatch(a_string,@"[0-9]\d*\.?\d*"))
				{
					// Reads the first unsigned number, with an optional decimal part. When len >
					// 0, it is rounded to len decimals with Math.Round, which rounds halves to
					// even.
					Match ma = Regex.Match(a_string,@"[0-9]\d*\.?\d*");//7.5x8
					float i=float.Parse(ma.Value);
					if(len>0)i=(float)Math.Round(i,len);
					return i;
				}
			}
			return 0f;
		}
		//浮点转整数
		public static int IsNumeric(string str)
		{
			// The whole string must be an unsigned integer or decimal, otherwise the result is 0.
			// Decimals go through Round, so "12.5" gives 13.
			if(str!="" && Regex.IsMatch(str,@"^\d+(\.\d+)?$"))
			{
				if(str.Contains("."))	return	Round(float.Parse(str),1) ;
				else return	int.Parse(str);
			}else return 0;
		}
		//四舍五入的方式取
		public static int Round(double num,int multiple=1)
		{
			// Adding 0.001 makes exact halves round up instead of to even, so 2.5 gives 3. With
			// multiple > 1, the result is the nearest multiple: 1237 with multiple 5 gives 247 × 5
			// = 1235.
			if(multiple >1)return	(int)(Math.Round(num/multiple+0.001)*multiple);
			else return	(int)Math.Round(num+0.001);
		}
		//将钢筋符号替换为字母
		public static string ReplaceGJFH(string pj)
		{
			// Only the first entry of this list found in pj is replaced, with all its occurrences,
			// by the letter 'A' + its index. The multi-character entries "♦♦", "♦ " and "10▲" come
			// before "♦" and "▲" so they are replaced as a whole. For example, "3♦25" becomes
			// "3D25".
			string[] str1=new string[]{"◇",//檐口带
				"♦♦","♦ ","♦","●","+","√","10▲","▲",//钢筋符号
			};
			int i;
			for(i=0;i<str1.Length;i++)
			{
				if(pj.Contains(str1[i]))
				{
					pj=pj.Replace(str1[i],((char)(65+i)).ToString() );break ;
				}
			}
			return pj;
		}
		//转化钢筋符号，未用到
		public static string ReplaceGJFH_(string pj)
		{
			// str1 and str2 are matched by index, so both must keep the same length and order.
			string[] str1=new string[]{"◇","・","♦","●","+","√","-","10▲","▲"};
			string[] str2=new string[]{"R","A","B","C","D","E","F","G","H"};
			int i;
			for(i=0;i<str1.Length;i++)
			{
				if(pj.Contains(str1[i]))
				{
					pj=pj.Replace(str1[i],str2[i]);break ;
				}
			}
			return pj;
		}
		//选择钢筋规格
		public static string ExtractSpec(string pj){
			// A leading Chinese or circled numeral is dropped. The pj[0] > 57 test keeps strings
			// that start with an ASCII digit. The result is the first count-symbol-diameter run,
			// or "" when none is found.
			if(Regex.IsMatch(pj,@"^(一|二|三|四|五|六|七|八|九|十|①|②|③|④|⑤|⑥|⑦|⑧|⑨|⑩)") && pj[0] >57){pj=pj.Substring(1);}
			return Regex.Match(pj,@"\d+[Φ|♦|♠][^ABCDEFRGHIJZ\)]*(\d+| )").Value;// C10@ A10 A10 C10 13♠25
		}
		//找竖向钢筋描述@123    @125/300     @123/  123/
		public static string ExtractGrade(string pj)
		{
			// Anchored at both ends, so the whole string must match or "" is returned. For
			// example, "@150/300" matches in full, while "@150/300mm" gives "".
			Regex ss =new Regex(@"^((一|二|三|四|五|六|七|八|九|十|①|②|③|④|⑤|⑥|⑦|⑧|⑨|⑩)?( *\@?\d+)((\/\d+|\+\d+ *\/)*( \d+)*))$");
			return ss.Match(pj).Value;
		}
		//找x向钢筋间距
		public static float ExtractDiameter(string pj)
		{
			if(Regex.IsMatch(pj,@"^(一|二|三|四|五|六|七|八|九|十|①|②|③|④|⑤|⑥|⑦|⑧|⑨|⑩)")&& pj[0] >57)pj=pj.Substring(1);
			// The whole remainder must be an optional "@", an optional space and a number. "@150"
			// gives 150, and "@150/300" gives 0.
			Match md =Regex.Match(pj,@"^(@? ?)([\d\.]+)$");
			if(md.Groups[2].Value.Length>0) return float.Parse(md.Groups[2].Value);
			else return 0;
		}
		//找钢筋根数
		public static int SumCounts(string pj)
		{
			int gs = 0;
			// The pattern is anchored with ^, so the loop sees at most one match. "4根" gives 4,
			// and text without digits gives 0.
			Regex r=new Regex(@"^[╳ x X #∅~№＃〃－-，.。;； ～*]*\d*\s*([+＋;； ]*(\d+)( |\+\d+|根|个|各|向 *)*)+");
			for(Match m=r.Match(pj);m.Success;m=m.NextMatch())
			{
				gs+=TextToInt(m.Groups[2].Value);
			}
			return gs;
		}
		//取布筋数量
		public static int ParseSpacing(string pj)
		{
			string re=@"^([\:\=]?)(\d+) *[/向]";
			// The input must match. Otherwise an empty group reaches int.Parse. For example,
			// "12/150" gives 12.
			Match md=Regex.Match(pj,re);return int.Parse(md.Groups[2].Value);
		}
		//只保留数量、规格和级别
		public static string BuildSpecString(string pj)
		{
			string str =pj;
			// For example, "10C25@200" becomes "10C 25". Input that does not match is returned
			// unchanged.
			string re = @"^▲?(\d+)↙?(Φ|♦|♠|C|D|&|J|K|　)(\d+)";
			if(Regex.IsMatch(pj,re))
			{
				Match md = Regex.Match(pj,re);
				str=md.Groups[1].Value+md.Groups[2].Value +" "+ md.Groups[3].Value;
			}
			return str;
		}
		//获取宽和高
		public static int[] Width_Height(string str)
		{
			int[] hw=new int[2];
			// The separator may be x, * or | (a character class). For example, "300x600" gives
			// {300, 600}, and anything else gives {0, 0}.
			string re=@"^(\d+)[x|*](\d+)$";
			if(str.Length!=0 && Regex.IsMatch(str,re))
			{
				Match md =Regex.Match(str,re);
				hw[0]=int.Parse(md.Groups[1].Value);
				hw[1]=int.Parse(md.Groups[2].Value);
			}
			return hw;
		}
		//生成图层，和图层颜色。
		public static void 创建图层(string layerName,int color)
		{
			// Making the layer active means later Add* calls draw on it.
			Layer L=Layers.Add(layerName);
			L.Color=color;
			Document.ActiveLayer(layerName);
		}
		//连接CAD
		public static bool  连接CAD()
		{//用于执行菜单命令时，连接cad捕获异常
			try
			{
				// Callers test the result before using other CAD calls. Failure shows a message
				// box and returns false.
				Apption.Connect(true,true);
				return true;
			}
			catch
			{
				MessageBox.Show("请打开CAD,需２个打开的CAD窗体。","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
				return false;
			}
		}
		//窗体小化CAD
		public static void 窗体小化()
		{
			try
			{
				Apption.MinWindow();
			}catch{}
		}

		//获取位置/坐标的函数
		public static double[] 获取坐标(string info="")
		{
			return ToCAD.Utility.GetPoint(info);
		}
		//从基点获取坐标
		public static double[] 获取坐标(double[] pt,string info)
		{
			return ToCAD.Utility.GetPoint(pt, info);
		}
		//选择文字
		public static string 拾取文字(string info,int sqhwzys=-1)
		{
			var result="";
			try 
			{
				
				// Any failure, including a pick that throws, leaves the result "". sqhwzys −1
				// means the picked entity is not recoloured.
				ToCAD.Entity r=ToCAD.Utility.GetEntity(info);
				if(sqhwzys>-1)r.Color=sqhwzys;
				result=ReplaceGJFH( r.TextString);
			}catch{}
			return result;
		}

		//栏选文字
		public static string[] 栏选文字(int color)
		{
			// Every selected text entity is trimmed, has its symbols converted, and is recoloured
			// so the picked items are visible. The array order follows the selection set.
			ToCAD.SelectionSet xian =mySelectionSets("TEXT","");
			int a=xian.Count;string[] txts =new string[a];
			for(int i=0;i<a;i++)
			{
				ToCAD.Entity ent =xian[i];
				txts[i]=ReplaceGJFH(ent.TextString.Trim() );//去空白
				xian[i].Color=color;
			}
			return txts;
		}
		//按类型和图层选择
		public static ToCAD.SelectionSet mySelectionSets(string entity,string layer)
		{
			ToCAD.SelectionSet ss = new ToCAD.SelectionSet();
			// Builds DXF-style filter pairs. Code 0 is the entity type, and code 8 is the layer
			// name, which is added only when layer is not empty.
			int i=1;if(layer!="")i++;
			short[] xianshi=new short[i];
			object[] value=new object[i];
			xianshi[0]=0;value[0]=entity;
			if(layer!="")
			{
				xianshi[1]=8;value[1]=layer;
			}
			ss.SelectOnScreen(xianshi,value);
			return ss;
		}

		//标注文字
		public static void 标注文字(string txt,float fontH,double fontR)
		{
			// Prompts for the insertion point, then adds the text and applies the rotation.
			double[] p1=ToCAD.Utility.GetPoint("选择文字位置");
			Entity a=ToCAD.Document.AddText(txt,p1,fontH);
			a.Rotation=fontR;
		}
		//标注文字层及图层
		public static void 标注文字(string layerName,string txt,double[] pt,float fontHeight,double radian)
		{
			// An empty layerName keeps the current layer. A non-empty one stays active for all
			// later drawing.
			if(layerName!="")ToCAD.Document.ActiveLayer(layerName);
			ToCAD.Entity en =ToCAD.Document.AddText(txt, pt, fontHeight);
			en.Rotation =radian;
		}
		//画线
		public static void 画直线(double[] ptSt,double[] ptEd,int color)
		{
			ToCAD.Entity en =ToCAD.Document.AddLine(ptSt, ptEd);
			en.Color =color;
		}

		//画线
		public static void 画多段线(double[] pt,float width,int color=-1)
		{
			// pt is the flat coordinate array passed to AddLightWeightPolyline. A color of −1
			// leaves the default colour.
			ToCAD.Entity en =ToCAD.Document.AddLightWeightPolyline(pt);
			en.ConstantWidth=width;
			if(color>-1)en.Color =color;
		}
		public static void 画多段线(string layerName,double[] pt,float width,int color=-1)
		{
			// The layer is added before being activated, so activation finds it even when it is
			// new.
			if(layerName!=""){Layers.Add(layerName);ToCAD.Document.ActiveLayer(layerName);}
			ToCAD.Entity en =ToCAD.Document.AddLightWeightPolyline(pt);
			en.ConstantWidth=width;
			if(color>-1)en.Color =color;
		}

		//创建文字样式
		public static void CreateTextStyle()
		{
			try
			{
				// Creates the "JZZK" style and makes it active. Any error is reported with the
				// method name instead of being thrown.
				TextStyle ts = ToCAD.Document.AddTextStyle("JZZK");
				ts.FontFile = "HZTXT.ttf";
				ts.BigFontFile = "HZTXT.ttf";
				ts.Width=0.7f;
				ToCAD.Document.ActiveTextStyle("JZZK");
			}catch(Exception xw)
			{
				MessageBox.Show("识别建筑文字:"+ xw.Message+"\n方法名: "+ System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName+"."+System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}
		//文字提示输入，没有输入时使用默认值
		public static string PromptInputString(string info,string str)
		{
			// Empty input returns the default str.
			string str1=ToCAD.Utility.GetString(false,info);
			if(str1=="")str1=str;
			return str1;
		}
		//数字提示输入
		public static int PromptInputNumber(string info, int num)
		{
			int i=ToCAD.Utility.GetInteger(info);
			// −1 from GetInteger is treated as "no input", so −1 itself cannot be entered as a
			// value.
			if(i==-1)i=num;
			return i;
		}
		//获取entry长度(返回数字)
		public static float GetNumeric(ToCAD.Entity ent)
		{
			float num=0f;
			// For both dimension types, a text override made only of digits wins, so "1200" gives
			// 1200. Otherwise the measured value is used, as with "1200mm". Single-line text goes
			// through IsNumeric, and any other entity type gives 0.
			if(ent.ObjectName=="AcDbRotatedDimension")
			{
				ToCAD.Entity d=(ToCAD.Entity)ent;
				string a_string=d.TextOverride;//获取替换字符
				if(a_string!="" && Regex.IsMatch(a_string,@"^\d+$"))	
				{
					num=int.Parse(a_string);
				}
				else num=(float)d.Measurement();
			}else if(ent.ObjectName=="AcDbAlignedDimension")
			{
				ToCAD.Entity d=(ToCAD.Entity)ent;
				string a_string=d.TextOverride;//获取替换字符
				if(a_string!="" && Regex.IsMatch(a_string,@"^\d+$"))	
				{
					num=int.Parse(a_string);	
				}
				else num=(float)d.Measurement();
			}else if(ent.ObjectName=="AcDbText")
			{
				ToCAD.Entity d=(ToCAD.Entity)ent;
				string strTmp=d.TextString .Trim();
				num=IsNumeric(strTmp);
			}else if(ent.ObjectName=="AcDbMText")
			{
				ToCAD.Entity d=(ToCAD.Entity)ent;
				string[] strs=d.TextString.Split(';');//取最后一段
				// MText is split on ';' and only the last segment is read as the number.
				string strTmp=strs[strs.Length-1];
				num=IsNumeric(strTmp);
			}
			return num;
		}

		//计算角度弧度移动后点坐标(位置,弧度,前后,左右)
		public static double[] CalTranslatedPoint(double[] point1,double r,double up_l,double left_l)
		{
			// point2[2] is never set, so z is always 0.
			double[] point2=new double[3];
			if(r==Math.PI/2){point2[0]=point1[0]-up_l;point2[1]=point1[1]- left_l;}
			else if(r==Math.PI*1.5){point2[0]=point1[0]+up_l;point2[1]=point1[1]+left_l;}
			else
			{
				// The angle is reduced so its direction points to the right, with straight up and
				// straight down handled first. up_l moves along the left normal of that direction,
				// and left_l moves backwards along it. For example, r = 0, point (100,100), up_l
				// 10 and left_l 5 give (95,110).
				if(r>=Math.PI) r-=Math.PI;
				if(r<Math.PI/2)
				{
					point2[0]=point1[0]-up_l*Math.Sin(r)-left_l*Math.Cos(r);
					point2[1]=point1[1]+up_l*Math.Cos(r)-left_l*Math.Sin(r);
				}else
				{
					r=Math.PI-r;
					point2[0]=point1[0]+up_l*Math.Sin(r)-left_l*Math.Cos(r);
					point2[1]=point1[1]+up_l*Math.Cos(r)+left_l*Math.Sin(r);
				}
			}
			return point2;
		}

		//用于凸折线机械入料表
		public static void PickShape_Info()
		{
			Hashtable hashtable =null;
			int zyts=-1;
			// Repeats while zyts is −1. zyts changes only when a selection is empty and GetInteger
			// then returns something other than −1.
			do{
				float[] jgsz =null;string[] neiwsz=null;
				float[] wjsz =null;List<string> lt=new List<string>();
				VoicePlayback("请选择凸折线");
				var ss = mySelectionSets("LWPOLYLINE","");
				if(ss.Count>0)
				{
					int h=0;
					for(;h<ss.Count;h++)
					{
						// Only the first polyline in the set is measured, because the loop stops
						// once lt holds lengths.
						if(lt.Count>0){break;}
						double[] jz =null;
						if(ss[h].ObjectName=="AcDbPolyline")
						{
							ToCAD.Entity ent=(ToCAD.Entity)ss[h]; 
							if(ent.Closed) //多段线闭合
							{
								// A closed polyline gets its first vertex appended, so the closing
								// segment is measured too.
								double[] koData =ent.Coordinates ;
								jz =new double[koData.Length+2];
							    koData.CopyTo(jz, 0);
							    jz[koData.Length] = koData[0];
							    jz[koData.Length + 1] = koData[1];
							}else jz =ent.Coordinates ;
							double chafz =0;double chajb=0;
							for(int j=0;j<jz.Length-3;j+=2)
							{chafz=Math.Abs( jz[j+2]-jz[j]);chajb=Math.Abs( jz[j+3]-jz[j+1]);
								// Segment lengths are stored as text, rounded to multiples of 5.
								var jl=Math.Sqrt(chafz*chafz+chajb*chajb);lt.Add(Round(jl,5)+"");
							}
							ss[h].Color =0;
						}
						//y坐标取反
						if(jz!=null)
						{
							jgsz =new float[jz.Length];
							for(int j=0;j<jz.Length;j++)
							{
								// jgsz is the vertex list with every y coordinate negated.
								if(j%2>0 )jgsz[j]=(float)jz[j]*-1f;
								else jgsz[j]=(float)jz[j];
							}
						}
						//计算夹角度
						if(jz!=null && jz.Length>5)
						{
							// One angle is computed per interior vertex, which is (coordinates −
							// 4)/2 values, that is, points minus two.
							wjsz =new float[(jz.Length-4)/2];
							//三个一组获取夹角度

							double[] sx1=new double[3];double[] sx2=new double[3];double[] sx3=new double[3];
							int jh=0;
							for(int i=0;i<jz.Length-5;i+=2)
							{
								sx1[0]=jz[i];sx1[1]=jz[i+1];
								sx2[0]=jz[i+2];sx2[1]=jz[i+3];
								sx3[0]=jz[i+4];sx3[1]=jz[i+5];
								// Each inner angle comes from three consecutive vertices and is
								// stored in degrees rounded to a multiple of 5.
								double dc=jisuanneijiao( Utility.AngleFromXAxis(sx1, sx2),Utility.AngleFromXAxis(sx2, sx3));//计算内角
								wjsz[jh]=Round(dc/ Math.PI*180,5) ;jh++;
							}
						}
					}
					string jjbz="";int base_yz=0;
					string base_bz="";string base_jz="";string jchd="";
					if(lt.Count>0)
					{
						List<string> wzlt=new List<string>();bool hasTag=false;
						// Text entities in the set replace the lengths as labels, but only if one
						// of them contains "块类型为".
						for(h=0;h<ss.Count;h++)
						{
							if(ss[h].ObjectName=="AcDbText")
							{
								ToCAD.Entity wz=ss[h];
								wzlt.Add(wz.TextString.Trim());
								if(wz.TextString.Trim().Contains("块类型为"))hasTag=true;
								ss[h].Color =0;
							}
						}
						if(wzlt.Count>0 && hasTag)lt=wzlt;
						if(lt.Count>0)
						{
							neiwsz=new string[lt.Count];
							for(h=0;h<lt.Count;h++)neiwsz[h]=lt[h];
						}
					}
					else
					{
						// When no polyline was measured, each matching spec text becomes its own
						// hashtable in arrL. continue then re-tests zyts, which is still −1, so
						// the loop starts over.
						for(h=0;h<ss.Count;h++)
						{
							string lmbz_info = ReplaceGJFH(ss[h].TextString.Trim()); 
							if(System.Text.RegularExpressions.Regex.IsMatch(lmbz_info,@"^(▲|△|▼|▽|\d+)(Φ|♦|C|D|&)(\d+)@(\d+)(/(\d+))?$"))
							{
								GangJinS gjs=new GangJinS(lmbz_info);
								hashtable=new Hashtable();
								hashtable.Add("fjgs", Math.Abs(gjs.AuxNumber).ToString());
								hashtable .Add("gjgs",gjs.Count+gjs.Grade+gjs.Diameter);
								if(gjs.Spacing1>0)	hashtable.Add("gjjj", "@"+gjs.Spacing1);
								arrL.Add(hashtable);
								ss[h].Color = 0;
							}
						}
						continue;
					}
					VoicePlayback("请选择属于凸折线信息");
					ss=mySelectionSets("TEXT","");
					for(int j=0;j<ss.Count;j++)
					{
						string info=ReplaceGJFH (ss[j].TextString.Trim());
						// A single selected text starting with two markers is treated as the full
						// spec. Otherwise, the first two texts matching the marker pattern extend
						// jjbz, and the first spec text sets the base values. Any other text is
						// appended to jchd.
						if(ss.Count ==1 && System.Text.RegularExpressions.Regex.IsMatch(info, @"^\s*(▲|△|▼|▽|\d+)\s*(10▲|▲|△|▼|▽|\d+)") )//计算板钢筋带序号
						{
							jjbz+= info.Split(' ')[0];
							GangJinS gjs=new GangJinS(info);
							base_bz=gjs.Grade+gjs.Diameter;base_yz=gjs.Count;
							if(gjs.Spacing1>0)base_jz=gjs.Spacing1 +(gjs.Spacing2>0? "/"+gjs.Spacing2 :"");
						}
						else 
						{
							if(j<2 &&System.Text.RegularExpressions.Regex.IsMatch(info,@"^\s*(▲|△|▼|▽|\d+Φ?25)\s*$"))
							{
								jjbz+= info.Split(' ')[0];
							}else
							{
								if(base_bz=="" &&System.Text.RegularExpressions.Regex.IsMatch(info,@"^(▲|△|▼|▽|\d+)(Φ|♦|C|D|&)(\d+)@(\d+)(/(\d+))?$") )//C14@150/300
								{
									GangJinS gjs=new GangJinS(info);
									base_bz=gjs.Grade+gjs.Diameter;base_yz=gjs.Count;
									if(gjs.Spacing1>0)base_jz=gjs.Spacing1 +(gjs.Spacing2>0? "/"+gjs.Spacing2 :"");
								}
								else jchd+=info;
							}
						}
						ss[j].Color =0;
					}
					hashtable= new Hashtable();
					hashtable.Add("jjbz",jjbz);
					hashtable.Add("jgsz",jgsz);
					hashtable.Add("wjsz",wjsz);
					hashtable.Add("neiws",neiwsz);
					hashtable.Add("jbwj",base_bz);
					// jbws defaults to "1" when no count was found.
					hashtable.Add("jbws",(base_yz>0?base_yz:1).ToString());//默认
					bool isSig=false;
					// Angles are prefixed to jchd only if one of them is neither 0 nor 90.
					if( wjsz !=null)
					{for(int i=0;i<wjsz.Length;i++)
						{if(wjsz[i] !=0 && wjsz[i] !=90f){isSig=true;}}
					}
					if(isSig) jchd=string.Join(",", wjsz )+";"+jchd;
					if(base_jz!="")jchd=jchd+";"+base_jz;
					hashtable.Add("jchd",jchd);
					arrL.Add(hashtable);
				}else zyts=ToCAD.Utility.GetInteger("按A继续框选");
			}while(zyts==-1);

			// Everything collected during the loop is sent in a single write.
			if(arrL.Count>0)
			{
				写入料表2020();
			}
		}
		
		//夹角度计算
		static double jisuanneijiao(double hd1,double hd2)
		{
			// The result is the absolute turn from π − hd1 + hd2, wrapped into [−π, π]. Two equal
			// angles give π (180°), and hd1 = 0 with hd2 = π/2 gives 0.5π (90°).
			double d2=Math.Abs(Math.PI - hd1 + hd2) ;if(d2>Math.PI)d2-=Math.PI*2;
			return Math.Abs(d2);
		}
		/// <summary>
		/// 语音播报
		/// </summary>
		public static void VoicePlayback()
		{
			try
			{
				// Speaking an empty string checks that the synthesizer works before isSpeech is
				// set.
				reader = new SpeechSynthesizer();
				reader.SpeakAsync("");
				isSpeech = true;
			}
			catch{}
		}
		public static void VoicePlayback(string txt)
		{
			try
			{
				// Pending speech is cancelled first, so a new prompt replaces any earlier one that
				// is still playing.
				if (isSpeech && txt != "" && txt !="vd"){
					
					reader.SpeakAsyncCancelAll();
					reader.SpeakAsync(txt);
				}else{
					// Without speech, or for "vd", the prompt is looked up as
					// StartupPath\Mp3_Files\<txt>.mp3. A missing file plays nothing, and any error
					// is ignored.
					string mp3_Path = Application.StartupPath+ "\\Mp3_Files\\" + txt + ".mp3";
					
					if(System.IO.File.Exists(mp3_Path)){
						player.SoundLocation = mp3_Path;
						player.LoadAsync();
						player.Play();
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// 写入材料重量
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void 写入料表()
		{
			// The field str is not reset here, unlike the local one in 写入料表2020.
			writeCount=1;
			while(true)
			{
				try
				{using(NamedPipeClientStream pipeClient = new NamedPipeClientStream(".",str, PipeDirection.Out, PipeOptions.None,TokenImpersonationLevel.Impersonation))
				{
					// Waits up to 1000 ms for the server. A timeout throws into the catch below,
					// which triggers the retry.
					pipeClient.Connect(1000);
					BinaryFormatter formatter = new BinaryFormatter();
					
					for(int i=0;i<arrL.Count;i++)
					{
						// ArrayList rows pass through unchanged. Every other row is expected to be
						// a string[].
						if(arrL[i] is ArrayList){continue;}
						string[] valueArr =(string[])arrL[i];
						// Column 1 holds a code. G12 and G20 are renamed. G and G40 become B and
						// J, with the fourth or sixth ';' field of column 2 appended.
						if(valueArr[1]=="G12"){valueArr[1]="B"; arrL[i]=valueArr;}//三命名转换
						else if(valueArr[1]=="G20"){valueArr[1]="F"; arrL[i]=valueArr;}//三命名转换
						else if(valueArr[1]=="G" || valueArr[1]=="G40" || (valueArr[1]=="G12" && valueArr[2].Contains("@"))){
							string[] nn=valueArr[2].Split(';');
							if(valueArr[1]=="G"){valueArr[1]="B";valueArr[2]=valueArr[2]+"     "+nn[3];}//规格加附加筋数量
							else if(valueArr[1]=="G40"){valueArr[1]="J";valueArr[2]=valueArr[2]+" "+nn[5];}//规格加附加钢筋信息
							else if(valueArr[1]=="G12")
							{valueArr[2]=valueArr[2].Replace("~","/");valueArr[2]=valueArr[2].Replace("G12","");valueArr[2]=valueArr[2].Replace(",","+");}//规格加附加钢筋信息
							arrL[i]=valueArr;
						}
						else if("BCDEFIJK".Contains(valueArr[1]) && valueArr[2].Contains(";"))
						{string[] nn=valueArr[2].Split(';');
							if(valueArr[1]=="F"){valueArr[2]=valueArr[2]+"!"+nn[5];}//规格加附加筋数量
							else {valueArr[2]=nn[0]+"("+nn[1]+")\n"+nn[2];}//总长;规格;单根长度
							// For codes in "BCDEFIJK" whose column 2 has ';', F gets "!" plus the
							// sixth field. Other codes are rebuilt as field0(field1), a line
							// break, then field2, so "1200;3;400" becomes "1200(3)\n400".
							// Afterwards '-' and ',' become '+', and "(0)" is removed.
							valueArr[2]=valueArr[2].Replace("-","+");valueArr[2]=valueArr[2].Replace("(0)","");valueArr[2]=valueArr[2].Replace(",","+");
						}
					}
					formatter.Serialize(pipeClient, arrL);
					if(Environment.OSVersion.Platform==PlatformID.Win32NT)pipeClient.WaitForPipeDrain();
				}
				}catch (Exception hp){if(writeCount==1){writeCount++;str="textPipeal";continue;}MessageBox.Show(hp.Message);}
				break;
			}
			arrL.Clear();//清除数据
		}
		/// <summary>
		/// 料表写机械
		/// </summary>
		public static void 写入料表A()
		{
			// GeShiZhuanHuan must run first, because it builds the ';'-joined column 2 that 写入料表
			// splits.
			GeShiZhuanHuan();//三命名转换
			写入料表();
		}
		/// <summary>
		/// 写入材料重量,未扣减
		/// </summary>
		public static void 写入料表B()
		{
			try{
			// Uses the "Pipeal" pipe with no row conversion and no retry. arrL is cleared even
			// when the write fails.
			using(NamedPipeClientStream pipeClient = new NamedPipeClientStream(".","Pipeal", PipeDirection.Out, PipeOptions.None,TokenImpersonationLevel.Impersonation))
			{
				pipeClient.Connect(1000);
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(pipeClient, arrL);
				if(Environment.OSVersion.Platform==PlatformID.Win32NT)pipeClient.WaitForPipeDrain();
			}}
			catch(Exception qin ){MessageBox.Show(qin.Message+"\n方法名: "+ System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName+"."+System.Reflection.MethodBase.GetCurrentMethod().Name);}
			arrL.Clear();//清除数据
		}

		//调整数据列顺序
		static void GeShiZhuanHuan()
		{
			for(int i=0;i<arrL.Count;i++)
			{
				if(arrL[i] is ArrayList)continue;
				string[] valueArr =(string[])arrL[i];
				if(valueArr.Length>1)
				{
					// Rows must have at least seven entries. Columns 0 and 1 stay in place, old
					// columns 2 to 5 move to 3 to 6, and column 6 onward is joined with ';' into
					// column 2. For example, a,B,c,d,e,f,g,h becomes a,B,"g;h",c,d,e,f.
					string[] valueArr1=new string[]{"","","","","","",""};
					valueArr1[0]=valueArr[0];valueArr1[1]=valueArr[1];
					for(int j=2;j<6;j++){valueArr1[j+1]=valueArr[j];}
					valueArr1[2]=valueArr[6];
					for(int j=7;j<valueArr.Length;j++){valueArr1[2]+=";"+valueArr[j];}
					arrL[i]=valueArr1;
				}
			}
		}

		//数据模式2020
		/// <summary>
		/// 写入材料重量
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void 写入料表2020()
		{
			// These locals shadow the fields, so each call starts on "rebarTable", and the shared
			// pipe name is left untouched.
			int writeCount=1; string str="rebarTable";
			while(true)
			{
				try
				{using(NamedPipeClientStream pipeClient = new NamedPipeClientStream(".",str, PipeDirection.Out, PipeOptions.None,TokenImpersonationLevel.Impersonation))
				{
					pipeClient.Connect(1000);
					BinaryFormatter formatter = new BinaryFormatter();
					formatter.Serialize(pipeClient, arrL);
					if(Environment.OSVersion.Platform==PlatformID.Win32NT)pipeClient.WaitForPipeDrain();
				}
				}catch (Exception hp){if(writeCount==1){writeCount++;str="textPipeal";continue;}MessageBox.Show(hp.Message+"\n方法名: "+ System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName+"."+System.Reflection.MethodBase.GetCurrentMethod().Name);}
				break;
			}
			arrL.Clear();//清除数据
		}
		
		/// <summary>
		/// Valid only during a SaveSetup call. ControlGetValue writes through it, so it must not be
		/// called on its own.
		/// </summary>
		static System.IO.StreamWriter sw;
		//保存所有窗体控件
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveSetup(System.Windows.Forms.Control.ControlCollection Controls,string filePath)
		{		//创建检测文件
			// Overwrites the file in UTF-8 with one name=value line per control.
			sw = new System.IO.StreamWriter(filePath, false,System.Text.Encoding.UTF8);	//调用函数输出初始化数据
			ControlGetValue(Controls);//关闭文件
			sw.Close();
		}
		//逐一遍历除选项卡外的控件
		private static void ControlGetValue(System.Windows.Forms.Control.ControlCollection Controls)
		{
			foreach(System.Windows.Forms.Control c in Controls)
			{
				// Only TabControl, GroupBox and TabPage are descended into. Controls inside other
				// containers are not saved.
				if (c is System.Windows.Forms.TabControl || c is System.Windows.Forms.GroupBox || c is System.Windows.Forms.TabPage)ControlGetValue(c.Controls);//当不是选择分页控件时，获取控件名和控件值
				else
				{
					if (c is System.Windows.Forms.CheckBox) sw.WriteLine(c.Name + "=" + ((System.Windows.Forms.CheckBox)c).Checked);
					else if (c is System.Windows.Forms.RadioButton)	sw.WriteLine(c.Name + "=" + ((System.Windows.Forms.RadioButton)c).Checked);
					else if (c is System.Windows.Forms.TextBox ||c is System.Windows.Forms.ComboBox ) sw.WriteLine(c.Name + "=" + c.Text);
				}
			}
		}

		//保存读取控件数据
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void ReadSetup(System.Windows.Forms.Control.ControlCollection Controls,string filePath)
		{
			// A missing file leaves all controls unchanged.
			if (!System.IO.File.Exists(filePath)) return;//读取初始化文件
			List<string> filelines = new List<string>();
			using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath,System.Text.Encoding.UTF8))
			{
				string Text_temp;
				while ((Text_temp = sr.ReadLine()) != null){if (Text_temp != "")filelines.Add(Text_temp);}
					sr.Close();sr.Dispose();
			}//给控件赋值
			if (filelines.Count > 0)
			{
				foreach (string Text_tmp in filelines)
				{
					int temp_equal_index = Text_tmp.IndexOf('=');
					// Lines are split at the first '=', so values may contain '='. Every non-empty
					// line must contain '=' for Substring to succeed.
					string[] tempStr = new string[] { Text_tmp.Substring(0, temp_equal_index), Text_tmp.Length > temp_equal_index ? Text_tmp.Substring(temp_equal_index + 1) : "" };
					// Empty values are skipped, so a control saved with empty text keeps its
					// current text.
					if (tempStr.Length > 1 && tempStr[1].Length > 0)ControlSetValue(Controls, tempStr);
				}
			}
		}

		//遍历控件，分别赋值
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void ControlSetValue(System.Windows.Forms.Control.ControlCollection Controls, string[] ts)
		{
			foreach (System.Windows.Forms.Control c in Controls)
			{	//控件为选项卡、分组框
				if (c is System.Windows.Forms.TabControl || c is System.Windows.Forms.GroupBox || c is System.Windows.Forms.TabPage)
					ControlSetValue(c.Controls, ts);else
				{
					// The first control with the matching name receives the value, and break ends
					// the scan of that collection. Check boxes and radio buttons need "True" or
					// "False" for bool.Parse.
					if (ts[0] == c.Name)//使用控件的名称与记录值的名称比对
					{
						if (c is System.Windows.Forms.CheckBox) ((System.Windows.Forms.CheckBox)c).Checked = bool.Parse(ts[1]);
						else if (c is System.Windows.Forms.RadioButton)((System.Windows.Forms.RadioButton)c).Checked = bool.Parse(ts[1]);
						else c.Text = ts[1];break;
					}
				}
			}
		}
	}
}
