/*
 * Models a reinforced stair flight of type AT as an editor entity. It keeps step counts and sizes,
 * beam anchor sizes, slab size, cover, an anchorage formula and three bar specs, and saves and
 * loads them. It draws a side view with dimensions, red rebar polylines and editable labels.
 * Jishan turns the parameters into local points (outline m_ps, bar paths m_jps, m_bjps, m_tjps),
 * then JishanText derives label positions and bar lengths from them. Draw runs Jishan once if
 * nothing is computed yet, and ReceiveInput and MoveGripPoints rerun it after each accepted
 * change; GetGripPoints and WriteSheet read those arrays, so geometry must exist before they are
 * called.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq; //使用linq
using System.Text.RegularExpressions; 
using System.Drawing;
using System.Runtime.InteropServices;//托管代码和非托管代码交互
using System.ComponentModel;

using Grand;
using Snow;
using System.Windows.Forms;

using BaseLib;
using JB_ZJ_JJ = BaseLib.JB_ZJ_JJ;
namespace BaseUnit
{
         /// <summary>
     /// 安值用
     /// </summary>
    public class StairsMember_AT:Entity
    {
        /// <summary>
        /// Drawn as the member name and used as the first cell of the sheet row; edited through id
        /// 14.
        /// </summary>
        string _name="AT";
        /// <summary>
        /// 插入点
        /// </summary>
        Point2d _point;

        /// <summary>
        /// Anchorage expression in d; Jishan evaluates it with _GJ[1].ZJ as d, so "35*d" with ZJ =
        /// 10 gives 350.
        /// </summary>
        string Lae="35*d";

        /// <summary>
        /// Cover, measured perpendicular to the slope; Jishan converts it to a vertical offset with
        /// the len factor.
        /// </summary>
        int _BF=20; //保护层


        /// <summary>
        /// Member count; any value above 1 is appended to bar counts in the sheet as "*n".
        /// </summary>
        int _jansl=1;

        /// <summary>
        /// Number of treads; risers are _busl+1, so the default 13 treads give 14 risers.
        /// </summary>
        int _busl=13;
        /// <summary>
        /// Draw and XLen use _BU[0] as the horizontal step and _BU[1] as the vertical step, so the
        /// defaults give 280x13 = 3640 long and 150x14 = 2100 high.
        /// </summary>
        float[] _BU=new float[]{280f,150f};//步高，步宽
        /// <summary>
        /// ReceiveInput writes grips 1 to 4 into this array at index grip-1.
        /// </summary>
        int[] _LW=new int[]{200,400,200,400};// 左梁水平，左梁垂直，右梁水平，右梁垂直
        /// <summary>
        /// ReceiveInput writes grips 5 and 6 here at index grip-5.
        /// </summary>
        int[] _TB=new int[]{120,1500}; //板厚，板宽

        /// <summary>
        /// Index 0 feeds the bottom bars, index 1 both top bars and the anchorage d, index 2 the
        /// distribution bars; grips 11 to 13 replace index grip-11.
        /// </summary>
        JB_ZJ_JJ[] _GJ=
            new JB_ZJ_JJ[]{
                (JB_ZJ_JJ)"C10@150",//底筋
                (JB_ZJ_JJ)"C10@150",//盖筋
                (JB_ZJ_JJ)"C8@200"//分布筋
            };

        /// <summary>
        /// 高级键值 是否内通长
        /// </summary>
        int m_tong=0;
        /// <summary>
        /// Bit 0 of m_tong; bit 1 holds is_zhimao, so both flags are saved together as one byte.
        /// </summary>
        bool is_tong
        {
            get { return (m_tong & 1) == 1; }
            // Clears only its own bit before setting it, leaving the other flag intact.
            set { m_tong=(m_tong&~1)|(value?1:0); }
        }
        /// <summary>
        /// 高级键值 盖接方式。true 是直锚; false 弯折
        /// </summary>
        bool is_zhimao
        {
            get { return (m_tong & 2) == 2; }
            set { m_tong=(m_tong&~2)|(value?2:0); }
        }
        #region 读写
        /// <summary>
        /// The write order here is the file layout; ReadFiele must read the same fields with the
        /// same types in the same order, so a new field has to be added at the same position in
        /// both.
        /// </summary>
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // Version marker, read and discarded by ReadFiele.
            f.WriteInt16((short)0); //版本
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

            f.WriteFloat(_BU[0]);
            f.WriteFloat(_BU[1]);
            _GJ[0].Write(f);
            _GJ[1].Write(f);
            _GJ[2].Write(f);
        }
        /// <summary>
        /// Geometry is not rebuilt here; on a fresh instance m_ps is still null, so the first Draw
        /// computes it from the loaded values.
        /// </summary>
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadInt16();
            _point=f.ReadPoint2d();
            _name=f.ReadString();
            Lae=f.ReadString();
            // Restores both flag bits at once.
            m_tong=f.ReadByte();
            _jansl=f.ReadInt32();
            _busl=f.ReadInt32();
            _BF=f.ReadInt32();
            _LW[0]=f.ReadInt32();
            _LW[1]=f.ReadInt32();
            _LW[2]=f.ReadInt32();
            _LW[3]=f.ReadInt32();
            _TB[0]=f.ReadInt32();
            _TB[1]=f.ReadInt32();
            _BU[0]=f.ReadFloat();
            _BU[1]=f.ReadFloat();
            _GJ[0]=JB_ZJ_JJ.Read(f);
            _GJ[1]=JB_ZJ_JJ.Read(f);
            _GJ[2]=JB_ZJ_JJ.Read(f);
        }
        #endregion

        #region 处理变量
        /// <summary>
        /// 长
        /// </summary>
        float XLen { get { return _BU[0] * _busl; } }
        /// <summary>
        /// 高
        /// </summary>
        float YLen { get { return _BU[1] * (_busl+1); } }

        /// <summary>
        /// 上边的向量
        /// </summary>
        Vector2d Vector { get { return (new Vector2d((double)_BU[0],(double)_BU[1])).Normal(); } }
        #endregion

        #region // 绘制上的东东

        /// <summary>
        /// Seven outline points in local coordinates, set in Jishan: 0 top of the left support, 1
        /// slab underside at the left edge, 2 origin, 3 to 5 on the right edge, 6 top right.
        /// </summary>
        Point2d[] m_ps;
        /// <summary>
        /// 底筋包距
        /// </summary>
        Point2d[] m_jps;
        /// <summary>
        /// 下盖筋包距
        /// </summary>
        Point2d[] m_bjps;
        /// <summary>
        /// 上盖筋包距
        /// 如果是盖筋通长 则数组长度为0
        /// </summary>
        Point2d[] m_tjps;
        
        /// <summary>
        /// Slope angle of Vector; rotates the length labels and converts height to run in the
        /// straight top anchorage.
        /// </summary>
        double _angle=0;
        /// <summary>
        /// Label anchors and lengths share indices: 0 bottom bar, 1 lower top bar (or the merged
        /// bar), 2 upper top bar.
        /// </summary>
        Point2d[] m_txtps;
        int[] _len;
        /// <summary>
        /// Rebuilds every point array from scratch on each call, so the merge done in JishanText
        /// never piles up across calls.
        /// </summary>
        void Jishan()
        {
            m_ps=new Point2d[7];

            #region // 天铁轮廓
            Vector2d vec=Vector;
            Vector2d vecv=vec.Rotate90();
            _angle=vec.Angle();
            // Vertical offset per unit of thickness measured perpendicular to the slope; for 280
            // by 150 the normal's Y part is about 0.8815, so len is about 1.1345 and a 120 slab
            // drops about 136 vertically.
            double len=1/(vecv*Vector2d.YAxis); // 求保护层实际距离

            m_ps[0]=new Point2d(0,(double)_LW[1]);
            m_ps[1]=new Point2d(0,m_ps[0].Y-len*_TB[0]);// 左侧板厚处
            m_ps[2]=new Point2d();//原点
            
            // Sits at the support height plus YLen, where the step loop in Draw ends; 3 is one
            // riser below, 4 the slab underside under 3, 5 the foot of the right support.
            m_ps[6]=new Point2d((double)XLen,m_ps[0].Y+YLen); // 右上角
            m_ps[3]=new Point2d(m_ps[6].X,m_ps[6].Y-_BU[1]);

            m_ps[4]=new Point2d(m_ps[6].X,m_ps[3].Y-len*_TB[0]);
            m_ps[5]=new Point2d(m_ps[6].X,m_ps[6].Y-_LW[3]);


			#endregion // 天铁轮廓

            #region // 底筋
            // Equals len for a unit slope vector; _a is the run along the slope whose horizontal
            // part is _LW[0], so 200 gives (int)226.9 = 226.
            double cos=1/vec.X; 
            int _a=(int)(cos*_LW[0]);
            int _b=(int)(cos*_LW[2]);
            
            //底筋之间左右包距为保护层,上下包距为保护层
            m_jps=new Point2d[2]; //底筋
            // The bottom bar starts _a down-slope from the left underside and ends _b/2 past the
            // right underside, then both ends are lifted by the cover.
            m_jps[0]=m_ps[1]-vec*_a;
            m_jps[1]=m_ps[4]+vec*(_b/2.0);
            m_jps[0].Y+=len*_BF;
            m_jps[1].Y+=len*_BF;

            int _mg=(int)Exp.Eval(Lae,false,"d",_GJ[1].ZJ);
            Point2d _p=m_ps[0];_p.Y-=len*_BF;
            // When the left support's sloped run is shorter than the anchorage, the lower top bar
            // gets a hook; the defaults (226 < 350) take this branch.
            if(_a<_mg) //插入方式二
            {
                m_bjps=new Point2d[4];
                // Point 1 reaches back into the support; point 0 drops 15 times ZJ, clamped at
                // Y=0; point 2 runs XLen/4*len up-slope, a horizontal quarter span (910 for
                // defaults); point 3 turns into the slab by thickness minus two covers (120-40 =
                // 80).
                m_bjps[1]=_p-vec*(len*(_LW[0]-_BF));
                m_bjps[2]=_p+vec*(XLen/4.0*len);
                m_bjps[0]=m_bjps[1];
                m_bjps[0].Y-=_GJ[1].ZJ*15f;
                if(m_bjps[0].Y<0)
                    m_bjps[0].Y=0;
                m_bjps[3]=m_bjps[2]-vecv*(_TB[0]-_BF*2);
            }
            else //插入方式一
            {
                // With enough room, the bar runs straight back the full anchorage length.
                m_bjps=new Point2d[3];
                m_bjps[0]=_p-vec*_mg;
                m_bjps[1]=_p+vec*(XLen/4.0*len);
                m_bjps[2]=m_bjps[1]-vecv*(_TB[0]-_BF*2);
            }
            

            // The upper top bars start one cover below the last riser point m_ps[3].
            _p=m_ps[3];_p.Y-=len*_BF;
            if(!is_zhimao)//弯折
            {
                // Mirror of the hooked lower bar toward the right support; this hook is not
                // clamped.
                m_tjps=new Point2d[4];
                m_tjps[1]=_p+vec*(len*(_LW[2]-_BF));
                m_tjps[2]=_p-vec*(XLen/4.0*len);
                m_tjps[0]=m_tjps[1];
                m_tjps[0].Y-=_GJ[1].ZJ*15f;
                m_tjps[3]=m_tjps[2]-vecv*(_TB[0]-_BF*2);
            }
            else//直锚
            {
                // Straight anchorage. If its end would come within 10 of the top surface, it is
                // cut 20 below it and a horizontal tail makes up the rest, at least 50. Defaults:
                // rise 152.7, run about 323, 350-323 = 27, so the tail is 50.
                Point2d p=_p+vec*_mg;
                if(p.Y>m_ps[6].Y-10)
                {
                    p.Y=m_ps[6].Y-20;
                    p.X=_p.X +(p.Y-_p.Y)/Math.Tan(_angle);
                    Vector2d v=(p-_p);
                    int loop=(int)(v.Length()); // 减了之后保证盖 下筋包距大于50
                    loop=Math.Max(50,_mg-loop);

                    m_tjps=new Point2d[4];
                    m_tjps[0]=p+Vector2d.XAxis*loop;
                    m_tjps[1]=p;
                    m_tjps[2]=_p-vec*(XLen/4.0*len);
                    m_tjps[3]=m_tjps[2]-vecv*(_TB[0]-_BF*2);
                }
                else
                {
                    m_tjps=new Point2d[3];
                    m_tjps[0]=_p+vec*_mg;
                    m_tjps[1]=_p-vec*(XLen/4.0*len);
                    m_tjps[2]=m_tjps[1]-vecv*(_TB[0]-_BF*2);
                }
            }

            #endregion

            // Must follow the point arrays, since JishanText reads them.
            JishanText();
		}
        #region 文字位置计算
        /// <summary>
        /// Indices Length-3 and Length-2 pick the sloped run in both bar shapes: points 1-2 of a
        /// four-point bar, 0-1 of a three-point bar.
        /// </summary>
        void JishanText()
        {
            Vector2d vecv=Vector.Rotate90();
            // 文字起点 
            m_txtps=new Point2d[3];
            m_txtps[0]=m_jps[0]+(m_jps[1]-m_jps[0])/2;
            m_txtps[1]=m_bjps[m_bjps.Length-3] +(m_bjps[m_bjps.Length-2]-m_bjps[m_bjps.Length-3])/2;
           
            m_txtps[2]=m_tjps[m_tjps.Length-3] +(m_tjps[m_tjps.Length-2]-m_tjps[m_tjps.Length-3])/2;

            // Moves the bottom label below its bar and the top labels above theirs, by cover plus
            // 10 along the normal.
            m_txtps[0]-=vecv*(_BF+10);
            m_txtps[1]+=vecv*(_BF+10);
            m_txtps[2]+=vecv*(_BF+10);
            _len=new int[3];
            _len[0]=UtilityB.GetLen_1((m_jps[1]-m_jps[0]).Length());
            _len[1]=UtilityB.GetLen_1((m_bjps[m_bjps.Length-2]-m_bjps[m_bjps.Length-3]).Length());
            _len[2]=UtilityB.GetLen_1((m_tjps[m_tjps.Length-2]-m_tjps[m_tjps.Length-3]).Length());
            // When the top bar runs through, the lower bar without its quarter-span leg is joined
            // to the reversed upper bar without its leg into one continuous bar; _len[1] becomes
            // the run between the two ends.
            if(is_tong)
            {
                List<Point2d> ps=new List<Point2d>();
                for(int i=0;i<m_bjps.Length-2;i++)
                    ps.Add(m_bjps[i]);
                _len[1]=UtilityB.GetLen_1((ps.Last()-m_tjps[m_tjps.Length-3]).Length());
                for(int i=m_tjps.Length-3;i>=0;i--)
                    ps.Add(m_tjps[i]);
                m_bjps=ps.ToArray();
                // The single label then sits one slab thickness above the bottom bar label.
                m_txtps[1]=m_txtps[0]+vecv*(_BF+10+_TB[0]);

            }
        }
        #endregion

        /// <summary>
        /// All drawing is in local coordinates shifted by _point. The empty catch stops drawing on
        /// any exception, but PopMatrix below still runs.
        /// </summary>
        public override void Draw(Geometry g)
        {
            if(m_ps==null)
                Jishan();

            g.PushMatrix();
            try
            {
                g.Translated(_point.To3d());
                double x=m_ps[0].X;
                double y=m_ps[0].Y;
                // Each pass draws one riser then one tread from m_ps[0]; the extra riser after the
                // loop lands on m_ps[6].
                for(int k=0;k<_busl;k++)
                {
                    g.DrawLine(x,y,x,y+_BU[1]); // 垂直
                    y+=_BU[1];
                    g.DrawLine(x,y,x+_BU[0],y); // 水平
                    x+=_BU[0];
                }
                g.DrawLine(x,y,x,y+_BU[1]);// 垂直

                // Outlines of the right support, with a ledge 100 below the top, then the slab
                // underside back to the left support.
                Point2d p=m_ps[6]+Vector2d.XAxis*_LW[2];
                g.DrawLine(m_ps[6],p+Vector2d.XAxis*_LW[2]);
                p-=Vector2d.YAxis*100;
                g.DrawLine(p,p+Vector2d.XAxis*_LW[2]);
                g.DrawLine(p,m_ps[5]+Vector2d.XAxis*_LW[2]);
                g.DrawLine(m_ps[5],m_ps[5]+Vector2d.XAxis*_LW[2]);
                g.DrawLine(m_ps[4],m_ps[5]);
                
                p=m_ps[0]-Vector2d.XAxis*_LW[0];
                g.DrawLine(m_ps[0],p-Vector2d.XAxis*_LW[0]);
                p-=Vector2d.YAxis*100;
                g.DrawLine(p,p-Vector2d.XAxis*_LW[0]);
                g.DrawLine(p,m_ps[2]-Vector2d.XAxis*_LW[0]);
                g.DrawLine(m_ps[2],m_ps[2]-Vector2d.XAxis*_LW[0]);
                g.DrawLine(m_ps[2],m_ps[1]);
                g.DrawLine(m_ps[1],m_ps[4]);

                #region 显示尺寸

                // Each number given to EditText matches a grip case in ReceiveInput, so 1 to 4 are
                // the support sizes, 9 and 10 the step totals.
                DimType dimType=new DimType();
                dimType.ArrowType=1;
                dimType.TextHeight=100;
                dimType.ArrowSize=50;
                double angle=Math.PI/2;
                // 左平直锚
                g.EditText(1);
                Geometry.DrawRotatedDim(g,dimType,new Point2d(m_ps[1].X-_LW[0],-100),new Point2d(m_ps[1].X,-100),new Point2d(m_ps[1].X,-300));
                g.EditText(9);
                // Text like "280x13=3640" uses the same form that the grip 9 pattern accepts back.
                Geometry.DrawRotatedDim(g,dimType,new Point2d(m_ps[0].X,-100),new Point2d(m_ps[5].X,-100),new Point2d(m_ps[5].X,-300),(_BU[0]+"x"+_busl+"="+XLen).ToString());
                g.EditText(3);
                Geometry.DrawRotatedDim(g,dimType,new Point2d(m_ps[5].X,-100),new Point2d(m_ps[5].X+_LW[2],-100),new Point2d(m_ps[5].X+_LW[2],-300));

                //左边垂直锚
                x=m_ps[0].X-_LW[0]-100;
                g.EditText(2);
                Geometry.DrawRotatedDim(g,dimType,new Point2d(x,m_ps[2].Y),new Point2d(x ,m_ps[0].Y),new Point2d(x-300,m_ps[0].Y),null,angle);
                g.EditText(10);
                // Shows the riser count _busl+1, for example "150x14=2100"; grip 10 subtracts that
                // one again.
                Geometry.DrawRotatedDim(g,dimType,new Point2d(x,m_ps[0].Y),new Point2d(x ,m_ps[6].Y),new Point2d(x-300,m_ps[6].Y),(_BU[1]+"x"+(_busl+1)+"="+YLen).ToString(),angle);

                //右边垂直锚
                x=m_ps[5].X+_LW[2]+100;
                g.EditText(4);
                Geometry.DrawRotatedDim(g,dimType,new Point2d(x,m_ps[5].Y),new Point2d(x ,m_ps[6].Y),new Point2d(x+300,m_ps[6].Y),null,angle);
                #endregion

                // 绘制钢筋示意
                System.Drawing.Color clO=g.GetColor();
                // The upper top bar is skipped when running through, since it is already merged
                // into m_bjps.
                g.SetColor(255,0,0);

                g.DrawPolyline(m_jps);
                g.DrawPolyline(m_bjps);
                if(!is_tong)
                    g.DrawPolyline(m_tjps);

                g.SetColor(clO);
               
                #region 钢筋标注
                p=new Point2d(150,m_ps[6].Y-150);
                g.DrawString("板厚:",p.To3d(),150,0,0.9,2);
                
                g.EditText(5);
                g.DrawString(_TB[0].ToString(),p.To3d(),150,0,0.7,0);
                p.Y-=180;g.DrawString("板宽:",p.To3d(),150,0,0.9,2);
                g.EditText(6);
                g.DrawString(_TB[1].ToString(),p.To3d(),150,0,0.7,0);
                p.Y-=180;g.DrawString("底筋:",p.To3d(),150,0,0.9,2);
                g.EditText(11);
                g.DrawString(_GJ[0].RepString,p.To3d(),150,0,0.7,0);
                p.Y-=180;g.DrawString("盖筋:",p.To3d(),150,0,0.9,2);
                g.EditText(12);
                g.DrawString(_GJ[1].RepString,p.To3d(),150,0,0.7,0);
                p.Y-=180;g.DrawString("分布筋:",p.To3d(),150,0,0.9,2);
                g.EditText(13);
                g.DrawString(_GJ[2].RepString,p.To3d(),150,0,0.7,0);
                #endregion
                #region 构件名称及数量
                
                x=XLen/2;y=-600;
                g.EditText(14);
                g.DrawString(_name,new Point3d(x,y,0),200,0,1.0,1);
                y-=150;
                g.DrawString("构件数量：",new Point3d(x-500,y,0),100,0,1.0,2);
                g.EditText(7);
                g.DrawString(_jansl.ToString(),new Point3d(x-500,y,0),100,0,1.0,0);
                g.DrawString("保护层：",new Point3d(x,y,0),100,0,1.0,2);
                g.EditText(8);
                g.DrawString(_BF.ToString(),new Point3d(x,y,0),100,0,1.0,0);
                g.DrawString("锚固长度：",new Point3d(x+700,y,0),100,0,1.0,2);
                g.EditText(15);
                g.DrawString(Lae,new Point3d(x+700,y,0),100,0,1.0,0);
                #endregion

                //替换文本
                g.SetColor(255,0,0);

                // Length labels are rotated to the slope angle.
                g.DrawString(_len[0].ToString(),m_txtps[0].To3d(),100,_angle,0.7,9);
                g.DrawString(_len[1].ToString(),m_txtps[1].To3d(),100,_angle,0.7,1);
                if(!is_tong)
                    g.DrawString(_len[2].ToString(),m_txtps[2].To3d(),100,_angle,0.7,1);
            }
            catch
            {
            }
            g.PopMatrix();
        }
        #endregion

        /// <summary>
        /// 响应通用输入
        /// </summary>
        public override bool ReceiveInput(string txt,object data)
        {
            // data must be a boxed int grip number. A rejected value returns false with nothing
            // changed; each accepted value falls through to Jishan.
            int grip=(int)data; 
            if(grip>0 && grip<9) //接受长度输入
            {
                // Negative entries are taken as their magnitude.
                int num=(int)Math.Abs(Text.Val(txt));
                if(grip<5)  // 平直锚长 垂直锚长
                {
                    if(num<100) return false;
                    _LW[grip-1]=num;
                }
                else if(grip<7) // 板厚 板宽
                {
                    if(grip==5)
                    {
                        if(num<50 || num>500)
                            return false;
                    }
                    else if(grip==6)
                    {
                        if(num<500)
                            return false;
                    }
                    _TB[grip-5]=num;
                }
                else if(grip==7) //构件数量
                {
                    if(num<1)
                        return false;
                    _jansl=num;
                }
                else if(grip==8) //保护层
                {
                    // Cover must be 10 to 50 and at most half the thickness by integer division
                    // (120 gives 60).
                    if(num<10 || num>50 || num>_TB[0]/2)
                        return false;
                    _BF=num;
                }

            }
            else if(grip==9 || grip==10) // 几步x几步
            {
                // Matches text like "280x13" or "150*14"; only the first match is used.
                string pattern=@"(?<A>\d+(\.\d+)?)\s*[xX*]\s*(?<B>\d+)"; // 数值 xX* 数值
				
                if(!Regex.IsMatch(txt,pattern))
                    return false;
                Match m=Regex.Match(txt,pattern);
                
				float t1=(float)Text.Val(m.Groups["A"].Value);
                int t2=(int)Text.Val(m.Groups["B"].Value);

                // Step size 20 to 1000, count 2 to 50.
                if(t1>1000 || t1<20 || t2>50 || t2<2)
                    return false;
                if(grip==9)
                {
                    _BU[0]=t1;
                    _busl=t2;
                }
                else
                {
                    _BU[1]=t1;
                    // The vertical total counts risers, one more than treads.
                    _busl=t2-1;
                }

            }
            else if(grip>10 && grip<14) // 底筋标注
            {
                // A spec that cannot be extracted rejects the input.
                txt=txt.TrimStart();
                txt=JB.Replace(txt,true);
                JB_ZJ_JJ? jb=JB_ZJ_JJ.Extract(ref txt,false);

                if(jb==null)
                    return false;
                _GJ[grip-11]=jb.Value;

            }
            else if(grip==14)
            {
                if(string.IsNullOrWhiteSpace(txt))
                    return false;
                _name=txt.Trim();
            }
            else if(grip==15) //锚固长度
            {
                // Test-evaluated with d=10 only to validate; a zero result counts as an error.
                // Jishan evaluates the stored text with the real d.
                int num=(int)Exp.Eval(txt,false,"d",10);
                if(num==0)//出错
                    return false;
                Lae=txt.Trim();
                
            }
            else
                return false;
            Jishan();
            return true;
        }

        /// <summary>
        /// 夹点
        /// </summary>
        public override void GetGripPoints(List<Grip> grips)
        {
            //复选按钮标识 1 是否直锚
            CheckBoxGrip dig=new CheckBoxGrip(new Point2d(m_ps[6].X+_point.X,m_ps[6].Y+_point.Y+100),
                "盖筋直锚",  100, is_zhimao,1);

            // Uses m_ps, so geometry must be computed; _point is added because grips are in
            // drawing coordinates.
            grips.Add(dig);

            //复选按钮标识 2 是否内通长
            CheckBoxGrip dig2=new CheckBoxGrip(new Point2d(_point.X+150,_point.Y+m_ps[6].Y-150-900),
                "盖筋通长",100, is_tong,2);

            // Placed 900 below the top of the label block, under its five lines.
            grips.Add(dig2); 
        }
        /// <summary>
        /// offset is ignored; only checkbox grips with data 1 or 2 set a flag and rebuild geometry.
        /// </summary>
        public override void MoveGripPoints(Grip g,Vector3d offset)
        {
            if(g is CheckBoxGrip)
            {
                CheckBoxGrip gb=g as CheckBoxGrip;
                if((int)gb.Data==1)
                {
                    is_zhimao=gb.Checked;
                    Jishan();
                }
                else if((int)gb.Data==2)
                {
                    is_tong=gb.Checked;
                    Jishan();
                }
            }
        }

        #region 写出施工图表格
        /// <summary>
        /// 施工图表格器
        /// </summary>
        public List<Object> WriteSheet()
        {
            // Reads _len and m_bjps from the last Jishan, so it reflects the current through-bar
            // state.
            List<Object> res=new List<object>();
            int _l;
            // Width less two covers (1500-40 = 1460); it is both the span for bar counts and the
            // distribution bar length.
            int len=_TB[1]-_BF*2;
            int sl=UtilityB.GetSL(len,(int)_GJ[0].JJ);
            // Count suffix such as "*2" for two members, empty for one.
            string strx=_jansl>1?"*"+_jansl:"";

            //底筋
            res.Add(new String[]{ 
                _name+(_jansl>1?"<"+_jansl+">":""),
                "10000",_len[0].ToString(),_GJ[0].JBZJ.ToString(),sl+strx,"底筋@"+_GJ[0].JJ,""});

            //盖筋
            sl=UtilityB.GetSL(len,(int)_GJ[1].JJ);
            // When running through, m_bjps holds the merged bar, so the note drops the lower
            // marker.
            res.Add(getJing(m_bjps,_GJ[1],sl,(is_tong?"":"下")+"盖筋@"+_GJ[1].JJ));
            if(!is_tong)
            {
                res.Add(getJing(m_tjps,_GJ[1],sl,"上盖筋@"+_GJ[1].JJ));
            }
            // Distribution count uses the slab underside length. Without a through bar: the full
            // run less 100 plus two quarter runs less 50 each; with one, the full-run count is
            // doubled.
            Vector2d v=m_ps[1]-m_ps[4];
            _l=(int)v.Length();
            sl=UtilityB.GetSL(_l-100,(int)_GJ[2].JJ);
            if(!is_tong)
            {
                _l/=4;
                sl+=UtilityB.GetSL(_l-50,(int)_GJ[2].JJ)*2;
            }
            else
                sl*=2;

            // 分布筋
            res.Add(new String[]{"","10000",len.ToString(),_GJ[2].JBZJ.ToString(),(sl)+strx,"分布筋@"+_GJ[2].JJ,""});
            return res;
        }

        /// <summary>
        /// 生成竞表格格式
        /// </summary>
        System.Collections.ArrayList getJing(Point2d[] ps,JB_ZJ_JJ jb,int sl,string bz)
        {

            // Shape is made relative to b.X1 and b.Y1 with Y negated; a four-point bar gives eight
            // coordinates and three segment lengths.
            Bound2d b=new Bound2d(ps);
            int[] pts=new int[ps.Length*2]; 
            string[] gj_t=new string[ps.Length-1];
            int count=0;
            for(int k=0;k<ps.Length;k++)
            {
                pts[count++]=(int)(ps[k].X-b.X1);
                pts[count++]=-(int)(ps[k].Y-b.Y1) ; 
                if(k>0)
                {
                    gj_t[k-1]=UtilityB.GetLen_1((ps[k]-ps[k-1]).Length()).ToString();
                }
            }
            // Row cells, coordinates, segment lengths and a trailing "0" entry, in that order.
            return new ArrayList(){  
                        new String[]{
                            "",  
                            "CAD",
                            "",
                            jb.JBZJ.ToString(), 
                            sl+(_jansl>1?"*"+_jansl:""),
                            bz,
                            ""
                        },  
                        pts,  
                        gj_t, 
                        new String[]{"0"}
                    };

        }
        #endregion
        /// <summary>
        /// Only the insertion point moves; the rest is local and rebuilt from parameters.
        /// </summary>
        public override void Transform(Matrax3d m)
        {
            _point=_point.Transform(m);
        }
        /// <summary>
        /// 插入梯板构件
        /// </summary>
        public static void __DrawStairsMember_AT(Editor e)
        {
            // Previews a default member through the jig; a cancelled prompt returns without adding
            // anything.
            StairsMember_AT mem=new StairsMember_AT();
            PromptPointResult ppr=e.GetPoint("指插入点",new PlaceEntityJig(mem));
            if(ppr.Status!=PromptStatus.OK)
            {
                return;
            }
            mem._point=ppr.Value.To2d();
            // The add sits between StartRecord and EndRecord.
            e.StartRecord();
            e.AddEntity(mem);
            e.EndRecord();
        }


             


    }
}
