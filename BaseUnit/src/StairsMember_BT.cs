/*
 * Models a one-flight stair slab for a drawing editor. Jishan builds the outline points, the rebar
 * polylines, the label positions and the bar lengths from the stored dimensions and three option
 * flags. Draw renders that cached geometry with dimensions and notes, and WriteSheet turns it into
 * bar-schedule rows. In-place edits reach ReceiveInput, and checkbox grips reach MoveGripPoints.
 * Each accepted change reruns Jishan, so the cached arrays always follow the current values.
 * WriteFiele and ReadFiele persist the inputs in one fixed order; the derived arrays are not
 * persisted.
 */
using System;
using System.Collections;
using System.Collections.Generic; 
using System.Drawing; 
using System.Text.RegularExpressions; 
using System.Windows.Forms; 
using BaseLib;
using Snow;
using Grand;
using JB_ZJ_JJ = BaseLib.JB_ZJ_JJ;
 

namespace BaseUnit
{
	public class StairsMember_BT:Snow.Entity
	{
		/// <summary>
		/// The integers and floats below are the user-editable inputs; ReceiveInput changes them by
		/// edit number, and every one is persisted.
		/// </summary>
		private string _name="BT";
		private string Lae="35*d";
		private int _BF=20;
		private int _jansl=1;
		private int _busl=13;
		private float[] _BU=new float[]{280,150,600};
		private int[] _LW=new int[]{200,400,200,400};
		private int[] _TB=new int[]{120,120,1500};
		/// <summary>
		/// Slots in _GJ: 0 holds the bottom bars, 1 the cover bars (used for both the lower and
		/// upper cover bars), and 2 the distribution bars.
		/// </summary>
		private JB_ZJ_JJ[] _GJ=new JB_ZJ_JJ[]{(JB_ZJ_JJ)"C10@150",(JB_ZJ_JJ)"C10@150",(JB_ZJ_JJ)"C8@200"};
		private Point2d _point;
		/// <summary>
		/// Packs three flags into its low bits: bit 0 for is_tong, bit 1 for is_zhimao and bit 2
		/// for is_slide. It is saved as a single byte.
		/// </summary>
		private int m_tong;

		/// <summary>
		/// Cached results of Jishan: m_ps holds the nine outline points and the other arrays hold
		/// the bar polylines. They stay null until Jishan first runs.
		/// </summary>
		private Point2d[] m_ps,m_jps,m_bjps1,m_bjps2,m_tjps;
		private double _angle;
		private Point2d[] m_txtps;
		private int[] _len;
	 
	 
		//判断一个位操作函数--是否是1
		private bool is_tong {get{return (m_tong&1)==1;} set{ m_tong=(m_tong&0xFE)|(value==true?1:0); } }
		//判断一个位操作函数--是否是1
		private bool is_zhimao {get{return (m_tong&2)==2;} set{ m_tong=(m_tong&0xFD)|(value==true?2:0); } }
		//判断一个位操作函数--是否是1
		private bool is_slide {get{return (m_tong&4)==4;} set{ m_tong=(m_tong&0xFB)|(value==true?4:0); } }

		 
		/// <summary>
		/// The order of writes must match ReadFiele exactly. The leading Int16 zero is read back
		/// and discarded.
		/// </summary>
		public override void WriteFiele(Snow.SnowFile f)
		{
			base.WriteFiele(f);
			f.WriteInt16(0);
			f.WritePoint2d(_point);
			f.WriteString(_name);
			f.WriteString(Lae);
			f.WriteByte((byte)m_tong);
			f.WriteInt32(_jansl);
			f.WriteInt32(_busl);
			 
			f.WriteInt32(_BF);
			f.WriteInt32(_LW[0]);
			f.WriteInt32(_LW[1]);
			f.WriteInt32(_LW[2]);
			f.WriteInt32(_LW[3]);
			f.WriteInt32(_TB[0]);
			f.WriteInt32(_TB[1]);
			f.WriteInt32(_TB[2]);
			f.WriteFloat(_BU[0]);
			f.WriteFloat(_BU[1]);
			f.WriteFloat(_BU[2]); 
			_GJ[0].Write(f);
			_GJ[1].Write(f);
			_GJ[2].Write(f);
		}
		 

		/// <summary>
		/// Mirrors WriteFiele field for field. The cached geometry is not rebuilt here; it is built
		/// by Draw's null check or by the next edit.
		/// </summary>
		public override void ReadFiele(Snow.SnowFile f)
		{
			base.ReadFiele(f);
			 
			f.ReadInt16();
			_point=f.ReadPoint2d();
			_name=f.ReadString();
			Lae=f.ReadString();
			m_tong=f.ReadByte();
			_jansl=f.ReadInt32();
			_busl=f.ReadInt32();
			 
			_BF=f.ReadInt32();
			_LW[0]= f.ReadInt32();
			_LW[1]= f.ReadInt32();
			_LW[2]= f.ReadInt32();
			_LW[3]= f.ReadInt32();
			_TB[0]= f.ReadInt32();
			_TB[1]= f.ReadInt32();
			_TB[2]= f.ReadInt32();
			_BU[0]= f.ReadFloat();
			_BU[1]= f.ReadFloat();
			_BU[2]= f.ReadFloat(); 
			_GJ[0]=JB_ZJ_JJ.Read(f);
			_GJ[1]=JB_ZJ_JJ.Read(f);
			_GJ[2]=JB_ZJ_JJ.Read(f);
		}

		/// <summary>
		/// Horizontal run is tread times step count, for example 280*13=3640. Rise uses _busl+1
		/// risers, for example 150*14=2100.
		/// </summary>
		private float XLen{get{ return _BU[0]*_busl;}}
		private float YLen{get{ return _BU[1]*(_busl+1);}}
		//楼梯方向
		private Vector2d Vector{get{ return new Vector2d(_BU[0],_BU[1]).Normal();}}

	 
 
		/// <summary>
		/// Builds the geometry on first use. It then draws in local coordinates by translating to
		/// _point, and PopMatrix runs even if drawing throws. Each number passed to g.EditText
		/// matches the ReceiveInput case that edits the value shown next.
		/// </summary>
		public override void Draw(Geometry g) 
		{
			if(null==m_ps) Jishan();

			DimType dyType=new DimType();
			dyType.ArrowType=1;
			dyType.TextHeight=100;
			dyType.ArrowSize=50; 
			double angle=Math.PI/2;

			g.PushMatrix();
			try
			{
			g.Translated(_point.To3d());

			double x=m_ps[7].X,y=m_ps[7].Y;
			int i;
			// Draws _busl riser-and-tread pairs starting from m_ps[7]; the line after the loop
			// adds the last riser, giving _busl+1 risers, which matches YLen.
			for(i=0;i<_busl;i++)
			{
				g.DrawLine(x,y,x,y+_BU[1]); 
				y+=_BU[1]; 
				g.DrawLine(x,y,x+_BU[0],y); 
				x+=_BU[0];
			}
			//最后梯阶踏步一边高度
			g.DrawLine(x,y,x,y+_BU[1]); 

			//梯板下面边框线
            Point2d pt=m_ps[6]+Vector2d.XAxis*_LW[2];
            g.DrawLine(m_ps[6],pt+Vector2d.XAxis*_LW[2]);

			//梯板上面边框线
			pt-=Vector2d.YAxis*100;
            g.DrawLine(pt,pt+Vector2d.XAxis*_LW[2]);

			//梯板支承边边框线
            g.DrawLine(pt,m_ps[4]+Vector2d.XAxis*_LW[2]); 
            g.DrawLine(m_ps[4], m_ps[4]+Vector2d.XAxis*_LW[2]);

            g.DrawLine(m_ps[3],m_ps[4]);
            g.DrawLine(m_ps[0],m_ps[1]);
            g.DrawLine(m_ps[1],m_ps[2]);
            g.DrawLine(m_ps[2],m_ps[3]);

			pt=m_ps[8]-Vector2d.XAxis*_LW[0];
			//梯板外边10厚(基座底部支承边)
            g.DrawLine(m_ps[7], pt-Vector2d.XAxis*_LW[0]);
 
 
 			//低位尺寸--踏步水平投影的沿引线方向的长度,_TB[0]+_BU[2]
			g.EditText(5);
			Geometry.DrawRotatedDim(g,dyType,pt,new Point2d(pt.X-150,pt.Y-_TB[0]),new Point2d(pt.X-200,pt.Y-_TB[0]),null,angle);

			 
 
			pt-=Vector2d.YAxis*_TB[0]; 
			//梯板上面边框线
			if(is_slide)
			{
				g.DrawLine(pt-Vector2d.XAxis*_LW[0],m_ps[0]-Vector2d.XAxis*_LW[0]);
			}
			else
			{
				g.DrawLine(pt,pt-Vector2d.XAxis*_LW[0]); 
				g.DrawLine(pt,m_ps[0]-Vector2d.XAxis*_LW[0]); 
			}
			g.DrawLine(m_ps[0],m_ps[0]-Vector2d.XAxis*_LW[0]);
			//如果是滑动支座，还需要画滑动支座板
			if(is_slide)
			{
				g.DrawLine(m_ps[1].X,m_ps[1].Y,m_ps[1].X-_LW[0],m_ps[1].Y); 
				g.DrawLine(m_ps[1].X-_LW[0],m_ps[8].Y,m_ps[1].X-_LW[0],m_ps[1].Y); 
			} 

			//第一段水平投影
			g.EditText(1);
			Geometry.DrawRotatedDim(g,dyType,new Point2d(-_LW[0],-100),new Point2d(m_ps[0].X,-100),new Point2d(m_ps[0].X,-300),null); 

			//第二段尺寸
			g.EditText(8);
			Geometry.DrawRotatedDim(g,dyType,new Point2d(m_ps[0].X,-100),new Point2d(m_ps[7].X,-100),new Point2d(m_ps[7].X,-300),null); 

			//梯段长度
			g.EditText(11);
			Geometry.DrawRotatedDim(g,dyType,new Point2d(m_ps[7].X,-100),new Point2d(m_ps[4].X,-100),new Point2d(m_ps[5].X,-300),_BU[0]+"x"+_busl+"="+XLen);   

			//第三段--梯板支承段长
			g.EditText(3);
			Geometry.DrawRotatedDim(g,dyType,new Point2d(m_ps[4].X,-100),new Point2d(m_ps[4].X+_LW[2],-100),new Point2d(m_ps[4].X+_LW[2],-300),null); 


			//梯板悬挑部分
            x = m_ps[0].X-_LW[0]-100;
			g.EditText(2);
            Geometry.DrawRotatedDim(g, dyType, new Point2d(x,m_ps[0].Y), new Point2d(x, m_ps[8].Y), new Point2d(x - 300, m_ps[8].Y), null, angle);
			g.EditText(12);
			Geometry.DrawRotatedDim(g,dyType,new Point2d(x,m_ps[8].Y),new Point2d(x,m_ps[6].Y),new Point2d(x-300,m_ps[6].Y),_BU[1]+"x"+(_busl+1)+"="+YLen,angle); 


			//支座高度尺寸
			x = m_ps[5].X + _LW[2] + 100;
			g.EditText(4);
			Geometry.DrawRotatedDim(g, dyType, new Point2d(x,m_ps[4].Y), new Point2d(x,m_ps[6].Y), new Point2d(x + 300, m_ps[6].Y), null, angle);
			//绘制标注钢筋形状


			Color cr=g.GetColor();

			// Rebar is drawn in red, and the previous color is restored before the notes are
			// drawn.
			g.SetColor(255,0,0);

			g.DrawPolyline(m_jps,10,false);
			g.DrawPolyline(m_bjps1,10,false);
			 
			

			// The separate lower cover bar and its length label exist only when neither flag is
			// set; otherwise Jishan has merged that bar into m_tjps.
			if(!is_tong && !is_slide)
			{
				g.DrawPolyline(m_bjps2,10,false);
				g.DrawString(_len[4].ToString(),m_txtps[4].To3d(),100,_angle,0.7,1);
			}
			g.DrawPolyline(m_tjps,10,false); 
				
 
			g.DrawString(_len[0].ToString(),m_txtps[0].To3d(),100,0,0.7,9);
				
			g.DrawString(_len[1].ToString(),m_txtps[1].To3d(),100,_angle,0.7,9);
		 
			g.DrawString(_len[2].ToString(),m_txtps[2].To3d(),100,0,0.7,1);
				
			g.DrawString(_len[3].ToString(),m_txtps[3].To3d(),100,_angle,0.7,1);

			g.SetColor(cr);
            // The notes stack downward from just under the top-right outline point, 180 units
            // apart.
            pt = new Point2d(150, m_ps[6].Y - 150);
			g.DrawString("板厚:",pt.To3d(),150,0,0.9,2);
			g.EditText(6);
			g.DrawString(_TB[1].ToString(),pt.To3d(),150,0,0.7);
			pt.Y-=180;

			g.DrawString("板宽:",pt.To3d(),150,0,0.9,2);
			g.EditText(7);
			g.DrawString(_TB[2].ToString(),pt.To3d(),150,0,0.7);
			pt.Y-=180;
			 
			g.DrawString("底筋:",pt.To3d(),150,0,0.9,2);
			g.EditText(13);
			g.DrawString(_GJ[0].RepString,pt.To3d(),150,0,0.7);
			pt.Y-=180;


			g.DrawString("盖筋:",pt.To3d(),150,0,0.9,2);
			g.EditText(14);
			g.DrawString(_GJ[1].RepString,pt.To3d(),150,0,0.7);
			 pt.Y-=180;

			g.DrawString("分布筋:",pt.To3d(),150,0,0.9,2);
			g.EditText(15);
			g.DrawString(_GJ[2].RepString,pt.To3d(),150,0,0.7); 

			x=XLen/2;
			y=-600;

			g.EditText(16);
			g.DrawString(_name,new Point3d(x,y,0),200,0,1,1);
			y-=150;
			g.DrawString("构件数量：",new Point3d(x-500,y,0),100,0,1,2);
			g.EditText(9);
			g.DrawString(_jansl.ToString(),new Point3d(x-500,y,0),100,0,1,0);

			g.DrawString("保护层：",new Point3d(x,y,0),100,0,1,2);
			g.EditText(10);
			g.DrawString(_BF.ToString(),new Point3d(x,y,0),100,0,1,0);
			g.DrawString("锚固长度：",new Point3d(x+700,y,0),100,0,1,2);
			g.EditText(17);
			g.DrawString(Lae,new Point3d(x+700,y,0),100,0,1,0); 
			}
			catch{}

			 g.PopMatrix();
		} 
		 

		 
		/// <summary>
		/// The data argument is the edit number set through EditText in Draw. Returns false and
		/// leaves the values unchanged when a value is out of range. Any accepted value reruns
		/// Jishan.
		/// </summary>
		public override bool ReceiveInput(string txt,object data )
		{
			const string pattern="(?<A>\\d+(\\.\\d+)?)\\s*[xX*]\\s*(?<B>\\d+)";
			int n=(int)data;
			// Codes 1-4 set _LW and need at least 100. Codes 5-6 set _TB[0..1] within 50..500, and
			// code 7 sets the width, which must be at least 500. Code 8 sets _BU[2], code 9 the
			// count and code 10 the cover. The absolute value of the parsed text is used.
			if(n>0 && n<11)
			{
				int val=(int)Math.Abs(Text.Val(txt));

				if(n<5 )
				{
					if(val<100) return false;
					_LW[n-1]=val;
				}
				else if(n<8)
				{ 
					if((n<7 && (val<50 || val>500)) || (n==7 && val<500) ) return false;
					_TB[n-5]=val;
				}
				else if(n==8)
				{
					if(val<50) return false;
					_BU[2]=val;
				}
				else if(n==9)
				{
					if(val<1) return false;
					_jansl=val;
				}
				else if(n==10)
				{
					// Cover must be 10..50 and at most half of _TB[0]; with the default 120 that
					// allows up to 50.
					if(val<10 || val>50 || val>_TB[0]/2) return false;
					_BF=val;
				}
			}
			else if(n==11 || n==12)
			{
 
				// Accepts forms like "280x13" or "150*14". The first number is the tread or riser
				// size and the second is a count.
				if(!Regex.IsMatch(txt,pattern)) return false;
				Match m=Regex.Match(txt,pattern);
				float val=(float)Text.Val(m.Groups["A"].Value);
				int  iv=(int)Text.Val(m.Groups["B"].Value);
				if(val>1000 || val<20 || iv>50 || iv<2) return false;
				if(n==11)
				{
					_BU[0]=val;_busl=iv;
				}
				else
				{
					// Code 12 gives the riser count, so _busl becomes one less. For example,
					// "150x14" sets _busl to 13.
					_BU[1]=val;_busl=iv-1;
				}
			}
			else if(n>12 && n<16)
			{
				txt=txt.TrimStart();
				txt=JB.Replace(txt,true);
				// Bar text is normalized with JB.Replace and then parsed. Input that gives no bar
				// spec is rejected.
				JB_ZJ_JJ? jb=JB_ZJ_JJ.Extract(ref txt,false);
				if(!jb.HasValue) return false;
				_GJ[n-13]=jb.Value;
			}
			else if(n==16)
			{
				if(string.IsNullOrWhiteSpace(txt)) return false;
				_name=txt.Trim();
			}
			else if(n==17)
			{
				// The anchorage expression is kept only if evaluating it with d=10 gives a nonzero
				// integer.
				int i= (int)Exp.Eval(txt,false,"d",10);
				if(i==0) return false;
				Lae=txt.Trim();
			}
			else
			{
				return false;
			}
			Jishan();
			return true;
		}
		 
		 

		/// <summary>
		/// Reads m_ps, so the geometry must already have been built (Draw does this). Grip data
		/// 1..3 selects the flag that MoveGripPoints toggles.
		/// </summary>
		public override void GetGripPoints(List<Grip> grips)
		{
            CheckBoxGrip g=new CheckBoxGrip(new Point2d(m_ps[6].X+_point.X, m_ps[6].Y+_point.Y+100) ,"盖筋直锚",100,is_zhimao,1);
			grips.Add(g);
			g=new CheckBoxGrip(new Point2d(_point.X+150, _point.Y+m_ps[6].Y-150-900) ,"盖筋通长",100,is_tong,2);
			
			grips.Add(g);

			g=new CheckBoxGrip(new Point2d(_point.X-_LW[0], _point.Y+_LW[1]+200) ,"滑动支座",100,is_slide,3);
			
			grips.Add(g);
		}

		/// <summary>
		/// Each checkbox sets one bit in m_tong and rebuilds the geometry. Other grip types are
		/// ignored.
		/// </summary>
		public override void MoveGripPoints(Grip g,Vector3d offset)
		{
			if(g is CheckBoxGrip)
			{
				CheckBoxGrip b=g as CheckBoxGrip;
				if((int)b.Data==1)
				{ 
					is_zhimao=b.Checked; 
					Jishan();
					return;
				}
				else if((int)b.Data==2)
				{
					is_tong=b.Checked; 
					Jishan();
					return;
				}
				else if((int)b.Data==3)
				{
					is_slide=b.Checked; 
					Jishan();
					return;
				}
			}
		} 


		/// <summary>
		/// Rebuilds all cached geometry in slab-local coordinates, with m_ps[0] at the origin. It
		/// must run after any change to the inputs, because Draw, GetGripPoints and WriteSheet read
		/// only these caches.
		/// </summary>
		private void Jishan()
		{
			// z 点
			m_ps=new Point2d[9];
			//楼梯方向
			Vector2d v=Vector;
			//与格栅垂直的向量
			Vector2d vx=v.Rotate90();
			_angle=v.Angle();

			//缩小系数
			double k_x=1/(vx*Vector2d.YAxis);

			m_ps[0]=new Point2d();
			m_ps[1]=new Point2d(0,_LW[1]-_TB[0]);
			m_ps[8]=new Point2d(0,_LW[1]);
			m_ps[7]=new Point2d(_BU[2],_LW[1]);
			m_ps[6]=new Point2d(XLen+_BU[2],m_ps[8].Y+YLen);
			m_ps[5]=new Point2d(m_ps[6].X,m_ps[6].Y-_BU[1]);
			m_ps[3]=new Point2d(m_ps[6].X,m_ps[5].Y-k_x*_TB[1]);
			m_ps[4]=new Point2d(m_ps[6].X,m_ps[6].Y-_LW[3]);
			// m_ps[2] is where the horizontal line through m_ps[1] meets the soffit line parallel
			// to the flight through m_ps[3].
			m_ps[2]=new Line2d(m_ps[1],Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[3],v));

			//求梯段v方向和顶面线的倍数
			double m=1/v.X;
			//保护层左边框右移一个保护层厚度
			Vector2d vd=Vector2d.OffSet(new Vector2d(-1,0),v)*_BF;
			// In the sliding case the bottom bar runs on up the slope for the anchorage length
			// from Lae, evaluated with this bar's ZJ as d.
			if(is_slide)
			{
				//底位水平筋--梯板低端外边向右缩进(_LW[0]-保护层),向下保护层
				Point2d pd0=m_ps[1]-new Vector2d(_LW[0]-_BF,-_BF);
				//弯折改为平行输斜面往上保护层之后往右保护层
				Point2d pd1=m_ps[2]+vd;
				//梯板水平长度减去右侧非支座内长度后，45度弯折保护层上高度处断开
				Point2d pd2=m_ps[3]+new Vector2d(0,k_x*_BF);
				//锚固长度
				int ll=(int)Exp.Eval(Lae,false,"d",_GJ[0].ZJ);	

				Point2d pd4=pd2+v*ll;

				// If that anchorage would reach within 10 of the top or past the support, the
				// straight part is cut inside the support. The rest turns straight down, never
				// shorter than 50.
				if(pd4.Y>m_ps[6].Y-10 || pd4.X>m_ps[6].X+_LW[2]-10)
				{
					pd4=pd2+v*(m*(_LW[2]-_BF-10));
					Vector2d vx2=pd4-pd2;
					int len=(int)vx2.Length();
					len=Math.Max(50,ll-len);
					pd2=pd4;
					pd4=pd2-Vector2d.YAxis*len;
					m_jps=new Point2d[]{pd0,pd1,pd2,pd4};

				}
				else
				{
					m_jps=new Point2d[]{pd0,pd1,pd4};
				}
			}
			else
			{
				//底位水平筋--梯板低端外边向右缩进(_LW[0]/2-20)，向下保护层
				//2012.01.05根据10G416修改
				m_jps=new Point2d[]
				{m_ps[1]+new Vector2d(-_LW[0]/2-25,_BF),
				m_ps[2]+vd,
				m_ps[3]+new Vector2d(0,k_x*_BF)+v*(m*(_LW[2]/2+25))};
			}

			//底筋下弯折部分锚固
			int lel=(int)Exp.Eval(Lae,false,"d",_GJ[1].ZJ);

			Point2d pe=m_ps[7]-vd;
			//梯段左折边到外边偏移距离
			int lq=(int)((_TB[1]-_BF*2-10)/v.Y);

			m_bjps1=new Point2d[4];
			m_bjps1[1]=m_ps[8]-Vector2d.XAxis*(_LW[0]-_BF*2);
			m_bjps1[1].Y-=_BF;
			m_bjps1[0]=m_bjps1[1]-Vector2d.YAxis*(_GJ[1].ZJ*15);
			// The downward leg, 15 times the bar diameter, is clipped so that it does not go below
			// the slab bottom at Y=0.
			if(m_bjps1[0].Y<0) m_bjps1[0].Y=0;
			m_bjps1[2]=pe+Vector2d.XAxis*lq;
			m_bjps1[3]=m_bjps1[2]+v*(double)Math.Max(lel-lq,50);

			//滑动支座的情况对底部板筋的处理
			if(is_slide)
			{
				//底位筋的起始点上面向下移动板厚
				m_bjps1[1]=m_ps[8]-Vector2d.XAxis*(_LW[0]-_BF);
				m_bjps1[1].Y-=_BF;
				//滑动支座情况下 底部筋的起点下方的Y
				m_bjps1[0]=m_bjps1[1]-Vector2d.YAxis*(_TB[0]-_BF*2);
			}

			//长短筋配置以此筋10为模数；
			lq=(int)((_TB[0]-_BF*2-10)/v.Y); 
			//顶位盖筋
			m_bjps2=new Point2d[4];
			m_bjps2[1]=pe-v*lq;
			m_bjps2[0]=m_bjps2[1]-Vector2d.XAxis*Math.Max(lel-lq,50);
			//水平向右一块，这样看到梯板边上的顶上盖筋更明显
			m_bjps2[2]= m_ps[7]+v*(Math.Max(XLen/5,(XLen+_BU[2])/4-m_ps[7].X)/v.X);
			m_bjps2[2]-=Vector2d.YAxis*(1/v.X*_BF);
			m_bjps2[3]=m_bjps2[2]-vx*(_TB[1]-_BF*2); 

 

			Point2d ppe2=m_ps[5];
			ppe2.Y-=k_x*_BF;
			

			// For straight anchorage the top bar runs along v for the anchorage length. If that
			// would come within 10 of the top edge, it stops 20 below the top and the remaining
			// length, at least 50, runs horizontally.
			if(is_zhimao)
			{
				Point2d ppe1=ppe2+v*lel;
				if(ppe1.Y>m_ps[6].Y-10)
				{
					ppe1.Y=m_ps[6].Y-20;
					ppe1.X=ppe2.X+(ppe1.Y-ppe2.Y)/Math.Tan(_angle);
					Vector2d dx=ppe1-ppe2;
					int w=(int)dx.Length();
					w=Math.Max(50,lel-w);
					m_tjps=new Point2d[4];
					m_tjps[3]=ppe1+Vector2d.XAxis*(double)w;
					m_tjps[2]=ppe1;
					m_tjps[1]=ppe2-v*(k_x*(XLen/4));
					m_tjps[0]=m_tjps[1]-vx*(_TB[1]-_BF*2);

				}
				else
				{
					m_tjps=new Point2d[3];
                    m_tjps[2] = ppe2 + v * lel;
					m_tjps[1]=ppe2-v*(k_x*(XLen/4));
					m_tjps[0]=m_tjps[1]-vx*(_TB[1]-_BF*2);
				}
			}
			else
			{
				// Without straight anchorage the bar ends inside the support and turns down 15
				// times its diameter.
				m_tjps=new Point2d[4];
				m_tjps[2]=ppe2+v*(k_x*(_LW[2]-_BF));
				m_tjps[1]=ppe2-v*(k_x*(XLen/4));
				m_tjps[3]=m_tjps[2];
				m_tjps[3].Y-=_GJ[1].ZJ*15;
				m_tjps[0]=m_tjps[1]-vx*(_TB[1]-_BF*2);
			}


			//计算钢筋标注文本位置
			m_txtps=new Point2d[5];
			m_txtps[0]=m_jps[0].Mid(m_jps[1]);
			m_txtps[1]=m_jps[1].Mid(m_jps[2]);
			m_txtps[2]=m_bjps1[1].Mid(m_bjps1[2]);
			m_txtps[3]=m_bjps2[1].Mid(m_bjps2[2]);
			m_txtps[4]=m_tjps[1].Mid(m_tjps[2]);
			m_txtps[0]-=Vector2d.YAxis*(_BF+10);
			m_txtps[1]-=vx*(_BF+10);
			m_txtps[2]+=Vector2d.YAxis*(_BF+10);
			m_txtps[3]+=vx*(_BF+10);
			m_txtps[4]+=vx*(_BF+10);

			_len=new int[5];
			_len[0]=UtilityB.GetLen_1((m_jps[1]-m_jps[0]).Length(),true);
			_len[1]=UtilityB.GetLen_1((m_jps[2]-m_jps[1]).Length(),true);
			_len[2]=UtilityB.GetLen_1((m_bjps1[1]-m_bjps1[2]).Length(),true);
			_len[3]=UtilityB.GetLen_1((m_bjps2[1]-m_bjps2[2]).Length(),true);
			_len[4]=UtilityB.GetLen_1((m_tjps[1]-m_tjps[2]).Length(),true);

			//是否顶筋通长还是滑动支座br
			if(is_tong || is_slide)
			{
				List<Point2d> l=new List<Point2d>();
				l.Add(m_bjps2[0]);
				l.Add(m_bjps2[1]);
				for(int i=2;i<m_tjps.Length;i++ )
				{
					l.Add(m_tjps[i]);
				}
				m_tjps=l.ToArray();
				m_txtps[3]=m_tjps[1].Mid(m_tjps[2]);
				m_txtps[3]+=vx*(_BF+10);
				_len[3]=UtilityB.GetLen_1((m_tjps[1]-m_tjps[2]).Length(),true);
			}
		}


		/// <summary>
		/// Shifts points so that the bounding box's minimum corner becomes the origin, with Y
		/// flipped. Returns one schedule row together with the coordinate pairs and the segment
		/// lengths.
		/// </summary>
		private ArrayList getJing(Point2d[] ps,JB_ZJ_JJ jb,int sl,string bz)
		{
			//取计算数据中最小的，让其为原点（0,0）
			Bound2d bound=new Bound2d(ps);
			 //每个点坐标按此进行坐标变化后，结果放到此数组中
			int[] jd=new int[ps.Length*2];
			string[] strs=new string[ps.Length-1];
			int j=0;
			for(int i=0;i<ps.Length;i++)
			{
                jd[j++] = (int)(ps[i].X - bound.X1);
                jd[j++] = -(int)(ps[i].Y - bound.Y1);
				if(i>0)
                    strs[i - 1] = UtilityB.GetLen_1((ps[i] - ps[i - 1]).Length(), true).ToString();
			}

			ArrayList a=new ArrayList{
				new string[]{"","CAD","",jb.JBZJ.ToString(),
						sl+(_jansl>1?"*"+_jansl:""),bz,""},jd,strs,new string[]{"0"}
			};

			return a;
		}

		/// <summary>
		/// Reads Jishan's caches, so it must run after them. Main bar counts use the slab width
		/// less two covers, spread at each bar's spacing.
		/// </summary>
		public List<object> WriteSheet()
		{
			List<object> l=new List<object>();

			//斜坡水平投影宽度减去两个保护层厚度再取三十的倍数，顶上筋贴底才能取到三十个倍数 
            int ll = _TB[2] - _BF * 2;
			int sl=UtilityB.GetSL(ll,(int)_GJ[0].JJ,0.3);//配筋间距小于等于标注间距+5mm
			ArrayList a=getJing(m_jps,_GJ[0],sl,"底筋@"+_GJ[0].JJ);
			((string[])(a[0]))[0]=_name+(_jansl>1?"<"+_jansl+">":"");

			l.Add(a);


            sl = UtilityB.GetSL(ll, (int)_GJ[1].JJ, 0.3);//配筋间距小于等于标注间距+5mm
			l.Add(getJing(m_bjps1,_GJ[1],sl,"下盖筋@"+_GJ[1].JJ));
			// The same conditions as in Draw decide whether the separate lower cover bar exists.
			if(!is_tong && !is_slide) l.Add(getJing(m_bjps2,_GJ[1],sl,"下盖筋@"+_GJ[1].JJ));
			l.Add(getJing(m_tjps,_GJ[1],sl,"上盖筋@"+_GJ[1].JJ));


			Vector2d v=Vector;
			Point2d p=m_jps[0];
			Point2d p1=m_jps[1];
			// The distribution bar count is summed over each bar stretch, measured as a length.
			// Most stretches are trimmed by 50 before counting.
			Point2d p2=new Line2d(m_jps[1],v).IntersectPoint(new Line2d(m_ps[6],Vector2d.YAxis));
			//有水平段直筋取反
			if(!is_slide) p.X=0;
			ll=(int)(p-p1).Length();
			sl=UtilityB.GetSL(ll-50,(int)_GJ[2].JJ,0.3);
			ll=(int)(p1-p2).Length();
			sl+=UtilityB.GetSL(ll-50,(int)_GJ[2].JJ,0.3);

			Point2d pd2=new Line2d(m_bjps2[1],v).IntersectPoint(new Line2d(m_bjps1[1],Vector2d.XAxis));
			ll=(int)pd2.X;

			//使用滑动支座会有一段梯板不覆盖下盖筋
			if(is_slide)ll-=(int)m_bjps1[0].X;

			sl+=UtilityB.GetSL(ll-50,(int)_GJ[2].JJ,0.3);

			if(!is_tong && !is_slide)
			{
				ll=(int)(pd2-m_bjps2[2]).Length();
				sl+=UtilityB.GetSL(ll,(int)_GJ[2].JJ,0.3);

				ll=(int)(new Line2d(m_tjps[1],v).IntersectPoint(new Line2d(m_ps[6],Vector2d.YAxis))-m_tjps[1]).Length();
				sl+=UtilityB.GetSL(ll-50,(int)_GJ[2].JJ,0.3);
			}
			//使用了滑动支座水平投影ps5,ps7都要铺上钢筋
			else
			{
				ll=(int)(m_ps[5]-m_ps[7]).Length();
				sl+=UtilityB.GetSL(ll-50,(int)_GJ[2].JJ,0.3);
			}
			l.Add(new string[]{"","10000",(_TB[2]-_BF*2).ToString(),_GJ[2].JBZJ.ToString(),
					sl+(_jansl>1?"*"+_jansl:""),"分布筋@"+_GJ[2].JJ,""});

			return l;
		}
	 
		/// <summary>
		/// Only the insertion point moves, because all geometry is kept relative to _point.
		/// </summary>
		public override void Transform(Matrax3d m)
		{
			_point=_point.Transform(m);
		}

		public static void __DrawStairsMember_BT(Editor e)
		{
			StairsMember_BT ee=new StairsMember_BT();
			PromptPointResult r=e.GetPoint("指插入点",new PlaceEntityJig(ee));

			if(r.Status!=PromptStatus.OK) return;
			ee._point=r.Value.To2d();
			 
			 
			//开始记录地城变化，需响应Undo/Redo操作，用于没有自带Undo/Redo的实体,开始记录位置须在添加实体前，才可正常删除
			e.StartRecord();
			e.AddEntity(ee,true);
			//结束记录地城变化，需响应Undo/Redo操作，用于没有自带Undo/Redo的实体
			e.EndRecord();
		}
 
	}
}
