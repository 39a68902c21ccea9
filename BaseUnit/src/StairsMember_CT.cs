/*
 * Draws an editable stair flight section and exports its reinforcement schedule. The stepped
 * outline, end stubs, landing, dimension chains, red bar polylines with their lengths, and a label
 * block are all drawn by Draw. Parameters live in small arrays. ReceiveInput edits them through
 * PropInfo ids that Draw attaches with EditText. After every accepted edit or checkbox toggle,
 * Jishan rebuilds all derived points: the outline, the bar polylines, the text positions and the
 * lengths. Draw, GetGripPoints and WriteSheet read that derived state, and Draw computes it first
 * if it is still null. WriteFiele and ReadFiele persist only the parameters, in one fixed order.
 */
using System;
using System.Collections.Generic;
using Snow;
using Grand;
using System.Collections;
using System.Linq;
using BaseLib;
using System.Drawing;
using JB_ZJ_JJ = BaseLib.JB_ZJ_JJ;
namespace BaseUnit{
  /// <summary>
  /// Derived arrays (m_ps, m_jps1–4, m_txtps, _len) are null until Jishan first runs, so anything
  /// reading them depends on Draw or an edit having happened first.
  /// </summary>
  public class StairsMember_CT:Entity{
    /// <summary>
    /// Insertion point; Draw translates by it, so all other coordinates are local, with m_ps[0] at
    /// the origin.
    /// </summary>
    Point2d _point;
    string _name="CT";
    /// <summary>
    /// Anchorage length expression; Exp.Eval evaluates it with d bound to a bar's ZJ value.
    /// </summary>
    string Lae="35*d";
    /// <summary>
    /// Cover, the offset of the bars from the concrete faces; ReceiveInput keeps it within 10–50
    /// and at most half of _TB[0].
    /// </summary>
    int _BF=20;
    /// <summary>
    /// Member count; above 1, schedule counts get a "*n" suffix and the first row's name gets
    /// "&lt;n&gt;".
    /// </summary>
    int _jansl=1;
    /// <summary> 斜板段数 </summary>
    int _busl=13;
    /// <summary> 步距 </summary>
    float[] _BU={280,150,600};
    /// <summary> 两端空  </summary>
    int[] _LW={200,400,200,400};
    /// <summary> 板厚、平台板板厚及板宽 </summary>
    int[] _TB={120,120,1500};
    /// <summary> 底筋、盖筋及分布筋 </summary>
    JB_ZJ_JJ[] _GJ={"C10@150","C10@150","C8@200"};
    /// <summary>
    /// When set, Jishan merges the lower and upper top bars into one polyline in m_jps3, and m_jps4
    /// is neither drawn nor scheduled.
    /// </summary>
    bool _tong;
    /// <summary>
    /// Values double as edit ids, and ReceiveInput tests ranges (1–4 write _LW, 5–7 write _TB,
    /// 13–15 write _GJ), so reordering members changes which field an edit reaches.
    /// </summary>
    enum PropInfo{
      斜板起跑长度=1,左侧竖直,上部斜板,右侧竖直,板厚,上水平,板宽,斜板终到长度,
      构件数量,保护层,斜板行走步数,左竖直行数,底筋,盖筋,分布筋,名称,锚固长度
    }
    /// <summary>
    /// Field order must match ReadFiele exactly; the leading Int16 0 is read back and discarded
    /// there.
    /// </summary>
    public override void WriteFiele(SnowFile f){
      base.WriteFiele(f);
      f.WriteInt16(0);
      f.WritePoint2d(_point);
      f.WriteString(_name);
      f.WriteString(Lae);
      f.WriteBool(_tong);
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
    /// Geometry is not rebuilt here; Draw does that on first use while m_ps is null.
    /// </summary>
    public override void ReadFiele(SnowFile f){
      base.ReadFiele(f);
      f.ReadInt16();
      _point=f.ReadPoint2d();
      _name=f.ReadString();
      Lae=f.ReadString();
      _tong=f.ReadBool();
      _jansl=f.ReadInt32();
      _busl=f.ReadInt32();
      _BF=f.ReadInt32();
      _LW[0]=f.ReadInt32();
      _LW[1]=f.ReadInt32();
      _LW[2]=f.ReadInt32();
      _LW[3]=f.ReadInt32();
      _TB[0]=f.ReadInt32();
      _TB[1]=f.ReadInt32();
      _TB[2]=f.ReadInt32();
      _BU[0]=f.ReadFloat();
      _BU[1]=f.ReadFloat();
      _BU[2]=f.ReadFloat();
      _GJ[0]=JB_ZJ_JJ.Read(f);
      _GJ[1]=JB_ZJ_JJ.Read(f);
      _GJ[2]=JB_ZJ_JJ.Read(f);
    }
    /// <summary>
    /// Horizontal run of the steps: 280×13 = 3640 with the defaults.
    /// </summary>
    float XLen{get{return _BU[0]*_busl;}}
    /// <summary>
    /// There is one more riser than treads, so the defaults give 150×14 = 2100.
    /// </summary>
    float YLen{get{return _BU[1]*(_busl+1);}}
    /// <summary>
    /// Unit vector along the slope, built from tread width and riser height.
    /// </summary>
    Vector2d Vector{
      get{return new Vector2d(_BU[0],_BU[1]).Normal();}
    }
    /// <summary>
    /// The catch lets PopMatrix still run if any drawing step throws.
    /// </summary>
    public override void Draw(Geometry g) {
      if(m_ps==null){Jishan();}
      DimType dt=new DimType{ArrowType=1,TextHeight=100,ArrowSize=50};
      double textRototion=Math.PI/2;
      g.PushMatrix();
      try{
      g.Translated(_point.To3d());
      // Starting at m_ps[7], each pass draws a riser then a tread, and the line after the loop
      // adds the last riser, ending at m_ps[6].
      double ax=m_ps[7].X, ay=m_ps[7].Y;
      for(int i=0;i<_busl;i++){
        g.DrawLine(ax,ay,ax,ay+_BU[1]);
        ay+=_BU[1];
        g.DrawLine(ax,ay,ax+_BU[0],ay);
        ax+=_BU[0];
      }
      g.DrawLine(ax,ay,ax,ay+_BU[1]);
      // Right stub: lines run past m_ps[5], and a vertical dimension shows the landing thickness
      // _TB[1].
      var p1=m_ps[5]+Vector2d.XAxis*_LW[2];
      g.DrawLine(m_ps[6],p1+Vector2d.XAxis*_LW[2]);//上水平
      g.EditText((int)PropInfo.上水平);
      Geometry.DrawRotatedDim(g, dt, p1, new Point2d(p1.X,p1.Y-_TB[1]),
        new Point2d(p1.X+200,p1.Y-_TB[0]),null,textRototion);
      p1=p1-Vector2d.YAxis*_TB[1];
      g.DrawLine(p1,p1+Vector2d.XAxis*_LW[2]);
      g.DrawLine(p1,m_ps[4]+Vector2d.XAxis*_LW[2]);
      g.DrawLine(m_ps[4],m_ps[4]+Vector2d.XAxis*_LW[2]);//下水平
      g.DrawLine(m_ps[3],m_ps[4]);//右侧L型
      g.DrawLine(m_ps[0],m_ps[1]);//左侧L型
      g.DrawLine(m_ps[1],m_ps[2]);
      g.DrawLine(m_ps[2],m_ps[3]);

      // Left stub beyond m_ps[0] and m_ps[7], drawn with a fixed depth of 100.
      p1=m_ps[7]-Vector2d.XAxis*_LW[0];
      g.DrawLine(m_ps[7],p1-Vector2d.XAxis*_LW[0]);
      p1=p1-Vector2d.YAxis*100;
      g.DrawLine(p1,p1-Vector2d.XAxis*_LW[0]);
      g.DrawLine(p1,m_ps[0]-Vector2d.XAxis*_LW[0]);
      g.DrawLine(m_ps[0],m_ps[0]-Vector2d.XAxis*_LW[0]);
      // EditText tags the next item with a PropInfo id, which ReceiveInput later gets as data; the
      // chain at y = -100 spans _LW[0], the steps, _BU[2] and _LW[2].
      g.EditText((int)PropInfo.斜板起跑长度);
      Geometry.DrawRotatedDim(g, dt, new Point2d(-_LW[0],-100), new Point2d(m_ps[0].X,-100),
        new Point2d(m_ps[0].X,-300),null,0);
      g.EditText((int)PropInfo.斜板行走步数);
      // Override text such as "280x13=3640" has the same form ReceiveInput parses back.
      Geometry.DrawRotatedDim(g, dt, new Point2d(m_ps[0].X,-100), new Point2d(m_ps[6].X,-100),
        new Point2d(m_ps[6].X,-300),$"{_BU[0]}x{_busl}={XLen}",0);

      g.EditText((int)PropInfo.斜板终到长度);
      Geometry.DrawRotatedDim(g, dt, new Point2d(m_ps[6].X,-100), new Point2d(m_ps[3].X,-100),
        new Point2d(m_ps[3].X,-300),null,0);
      g.EditText((int)PropInfo.上部斜板);
      Geometry.DrawRotatedDim(g, dt, new Point2d(m_ps[3].X,-100), new Point2d(m_ps[3].X+_LW[2],-100),
        new Point2d(m_ps[3].X+_LW[2],-300),null,0);

      ax=m_ps[0].X-_LW[0]-100;
      g.EditText((int)PropInfo.左侧竖直);
      Geometry.DrawRotatedDim(g, dt, new Point2d(ax,m_ps[0].Y), new Point2d(ax,m_ps[7].Y),
        new Point2d(ax-300,m_ps[7].Y),null,textRototion);
      g.EditText((int)PropInfo.左竖直行数);
      // Override such as "150x14=2100"; the count here is risers, one more than _busl.
      Geometry.DrawRotatedDim(g, dt, new Point2d(ax,m_ps[7].Y), new Point2d(ax,m_ps[6].Y),
        new Point2d(ax-300,m_ps[6].Y),$"{_BU[1]}x{_busl+1}={YLen}",textRototion);

      ax=m_ps[5].X+_LW[2]+100;
      g.EditText((int)PropInfo.右侧竖直);
      Geometry.DrawRotatedDim(g, dt, new Point2d(ax,m_ps[4].Y), new Point2d(ax,m_ps[6].Y),
        new Point2d(ax+300,m_ps[6].Y),null,textRototion);

      // _len[3] and its polyline are skipped when _tong, because the merged top bar is then held
      // in m_jps3.
      Color c=g.GetColor();
      g.SetColor(255,0,0);
      g.DrawPolyline(m_jps1,10);
      g.DrawPolyline(m_jps2,10);
      g.DrawPolyline(m_jps3,10);
      if(!_tong){g.DrawPolyline(m_jps4,10);}
      g.DrawString(_len[0].ToString(),m_txtps[0].To3d(),100,
        _angle,0.7,9);
      g.DrawString(_len[1].ToString(),m_txtps[1].To3d(),100,
        0,0.7,9);
      g.DrawString(_len[2].ToString(),m_txtps[2].To3d(),100,
        _angle,0.7,1);
      if(!_tong){
      g.DrawString(_len[3].ToString(),m_txtps[3].To3d(),100,
        _angle,0.7,1);}
      g.DrawString(_len[4].ToString(),m_txtps[4].To3d(),100,
        0,0.7,1);
      g.SetColor(c);

      // Label rows sit 180 apart; GetGripPoints puts its checkbox one row below the last of them.
      p1=new Point2d(150,m_ps[6].Y-150);
      g.DrawString("板厚:",p1.To3d(),150,0,0.9,2);
      g.EditText((int)PropInfo.板厚);
      g.DrawString(_TB[0].ToString(),p1.To3d(),150,0,0.7,0);
      p1.Y-=180;
      g.DrawString("板宽:",p1.To3d(),150,0,0.9,2);
      g.EditText((int)PropInfo.板宽);
      g.DrawString(_TB[2].ToString(),p1.To3d(),150,0,0.7,0);

      p1.Y-=180;
      g.DrawString("底筋:",p1.To3d(),150,0,0.9,2);
      g.EditText((int)PropInfo.底筋);
      g.DrawString(_GJ[0].RepString,p1.To3d(),150,0,0.7,0);
      p1.Y-=180;
      g.DrawString("盖筋:",p1.To3d(),150,0,0.9,2);
      g.EditText((int)PropInfo.盖筋);
      g.DrawString(_GJ[1].RepString,p1.To3d(),150,0,0.7,0);
      p1.Y-=180;
      g.DrawString("分布筋:",p1.To3d(),150,0,0.9,2);
      g.EditText((int)PropInfo.分布筋);
      g.DrawString(_GJ[2].RepString,p1.To3d(),150,0,0.7,0);

      // Title centred on the whole span XLen+_BU[2].
      ax=(XLen+_BU[2])/2;ay=-600;
      g.EditText((int)PropInfo.名称);
      g.DrawString(_name,new Point3d(ax,ay,0),200,0,1,1);ay-=150;
      g.DrawString("构件数量：",new Point3d(ax-500,ay,0),100,0,1,2);
      g.EditText((int)PropInfo.构件数量);
      g.DrawString(_jansl.ToString(),new Point3d(ax-500,ay,0),100,0,1,0);
      g.DrawString("保护层：",new Point3d(ax,ay,0),100,0,1,2);
      g.EditText((int)PropInfo.保护层);
      g.DrawString(_BF.ToString(),new Point3d(ax,ay,0),100,0,1,0);
      g.DrawString("锚固长度：",new Point3d(ax+700,ay,0),100,0,1,2);
      g.EditText((int)PropInfo.锚固长度);
      g.DrawString(Lae,new Point3d(ax+700,ay,0),100,0,1,0);
      
      }catch{}
      g.PopMatrix();
    }
    
    
    /// <summary>
    /// Each branch checks its value before writing, so a false return leaves every field unchanged;
    /// an accepted value triggers a full rebuild.
    /// </summary>
    public override bool ReceiveInput(string txt, object data){
      int d=(int)data;
      if(d>0 && d<=(int)PropInfo.保护层){
        // Input is taken by absolute value and truncated to an integer.
        int v=(int)Math.Abs(Text.Val(txt));
        if(d<=(int)PropInfo.右侧竖直){
          if(v<100){return false;}
          _LW[d-1]=v;
        }
        else if(d<=(int)PropInfo.板宽){
          // Thicknesses (ids 5, 6) must be 50–500 and the width (id 7) at least 500; the id minus
          // 5 picks the _TB slot.
          if((d!=(int)PropInfo.板宽 &&(v<50||v>500))|| 
            (d==(int)PropInfo.板宽 && v<500)) {return false;}
          _TB[d-(int)PropInfo.板厚]=v;
        }
        else if(d==(int)PropInfo.斜板终到长度){
          if(v<50){return false;}
          _BU[2]=v;
        }
        else if(d==(int)PropInfo.构件数量){
          if(v<1){return false;}
          _jansl=v;
        }
        else if(d==(int)PropInfo.保护层){
          // Checked against the current thickness: with _TB[0] = 60 the largest accepted cover is
          // 30.
          if(v<10 || v>50 || v>_TB[0]/2){return false;}
          _BF=v;
        }
      }
      else if(d==(int)PropInfo.斜板行走步数 || d==(int)PropInfo.左竖直行数){
        // Accepts text such as "280x13" or "150 * 14": A is the size (20–1000) and B the count
        // (2–50).
        var n=@"(?<A>\d+(\.\d+)?)\s*[xX*]\s*(?<B>\d+)";
        if(!System.Text.RegularExpressions.Regex.IsMatch(txt,n)){
          return false;
        }
        var m=System.Text.RegularExpressions.Regex.Match(txt,n);
        var a=(float)Text.Val(m.Groups["A"].Value);
        var b=(int)Text.Val(m.Groups["B"].Value);
        if(a>1000 || a<20 ||b>50||b<2){
          return false;
        }
        // For steps, B is the tread count; for rows, it counts risers, so "150x14" sets _busl to
        // 13.
        if(d==(int)PropInfo.斜板行走步数){
          _BU[0]=a;_busl=b;
        }else
        {_BU[1]=a;_busl=b-1;}
      }
      else if(d>(int)PropInfo.斜板行走步数 && d<=(int)PropInfo.分布筋){
        txt=txt.TrimStart();
        txt=JB.Replace(txt,true);
        var v=JB_ZJ_JJ.Extract(ref txt,false);
        if(v==null){
          return false;
        }else{
          _GJ[d-(int)PropInfo.底筋]=v.Value;
        }
      }
      else if(d==(int)PropInfo.名称){
        if(string.IsNullOrWhiteSpace(txt)){return false;}
        _name=txt.Trim();
      }
      else if(d==(int)PropInfo.锚固长度){
        // Evaluated with d = 10 only to require a non-zero result; the raw text is what gets
        // stored.
        var o=(int)Exp.Eval(txt,false,"d",10);
        if(o==0){return false;}
        Lae=txt.Trim();
      }
      else{return false;}
      Jishan();
      return true;
    }
    /// <summary>
    /// m_ps: 0 origin, 7 top of left vertical, 1 soffit below it, 2 soffit meeting landing
    /// underside, 3/4/5 right edge (landing underside, right vertical foot, top), 6 top of last
    /// riser.
    /// </summary>
    Point2d[] m_ps,m_jps1,m_jps2,m_jps3,m_jps4;
    double _angle;
    Point2d[] m_txtps;
    int[] _len;
    /// <summary>
    /// Reads m_ps, so Jishan must have run; Data 2 is what MoveGripPoints checks.
    /// </summary>
    public override void GetGripPoints(List<Grip> grips){
      var bd=new CheckBoxGrip(new Point2d(_point.X+150,_point.Y+m_ps[6].Y-150-900),
        "盖筋通长",100,_tong,2,false);
      grips.Add(bd);
    }
    
    /// <summary>
    /// The checkbox state becomes _tong and geometry is rebuilt, so unchecking restores the
    /// separate bars.
    /// </summary>
    public override void MoveGripPoints(Grip g, Vector3d offset){
      if(g is CheckBoxGrip){
        var p=g as CheckBoxGrip;
        if((int)p.Data==2){
          _tong=p.Checked;
          Jishan();
        }
      }
    }
    /// <summary>
    /// Every array is created anew, so a _tong merge never builds on a previous one.
    /// </summary>
    void Jishan(){
      m_ps=new Point2d[8];
      
      var vector=Vector;
      var v0=vector.Rotate90();
      _angle=vector.Angle();
      
      // Turns a thickness normal to the slope into a vertical drop: about 1.13 for the 280/150
      // step, so 120 puts m_ps[1] about 136 below m_ps[7].
      double xx=1/(v0*Vector2d.YAxis);
      m_ps[0]=new Point2d(0,0);
      m_ps[1]=new Point2d(0,_LW[1]-xx*_TB[0]);
      m_ps[7]=new Point2d(0,_LW[1]);
      m_ps[5]=new Point2d(XLen+_BU[2],m_ps[7].Y+YLen);
      m_ps[3]=new Point2d(m_ps[5].X,m_ps[5].Y-_TB[1]);
      m_ps[4]=new Point2d(m_ps[5].X,m_ps[5].Y-_LW[3]);
      m_ps[6]=new Point2d(m_ps[5].X-_BU[2],m_ps[5].Y);
      m_ps[2]=new Line2d(m_ps[3],Vector2d.XAxis)
        .IntersectPoint(new Line2d(m_ps[1],vector));
      var d=(int)Exp.Eval(Lae,false,"d",_GJ[0].ZJ);
      // m_jps1 starts at x = -_LW[0] on the line _BF inside the soffit and runs up the slope, cut
      // at the landing underside and then at the top cover line.
      m_jps1=new Point2d[3];
      m_jps1[0]=m_ps[1]+v0*_BF;
      m_jps1[0]=new Line2d(new Point2d(-_LW[0],0),Vector2d.YAxis)
        .IntersectPoint(new Line2d(m_jps1[0],vector));
      m_jps1[1]=new Line2d(m_ps[2],Vector2d.XAxis)
        .IntersectPoint(new Line2d(m_jps1[0],vector));
      m_jps1[2]=new Line2d(new Point2d(0,m_ps[5].Y-_BF-10),Vector2d.XAxis)
        .IntersectPoint(new Line2d(m_jps1[1],vector));
      // n is the slope length inside the landing; the horizontal leg adds the rest of the
      // anchorage, minimum 50: anchorage 350 with n = 190 gives 160.
      var vv=m_jps1[1]-m_jps1[2];
      var n=(int)vv.Length();
      m_jps1[1]=m_jps1[2];
      m_jps1[2]=m_jps1[1]+Vector2d.XAxis*Math.Max(d-n,50);

      // m_jps2 starts mid-stub _BF above the landing underside, runs left across the slab, then
      // continues down the slope by the remaining anchorage, minimum 50.
      m_jps2=new Point2d[3];
      m_jps2[0]=new Point2d(m_ps[3].X+_LW[2]/2+25,m_ps[3].Y+_BF);
      m_jps2[1]=new Line2d(m_jps2[0],Vector2d.XAxis)
        .IntersectPoint(new Line2d(m_ps[2],vector));
      m_jps2[2]=new Line2d(m_jps2[0],Vector2d.XAxis)
        .IntersectPoint(new Line2d(m_ps[2]+v0*(_TB[0]-_BF-10),vector));
      vv=m_jps2[1]-m_jps2[2];
      n=(int)vv.Length();
      m_jps2[1]=m_jps2[2];
      m_jps2[2]=m_jps2[1]-vector*Math.Max(d-n,50);

      d=(int)Exp.Eval(Lae,false,"d",_GJ[1].ZJ);
      // n is the slope length spanning the left stub: 200/0.88 ≈ 226 with the defaults.
      n=(int)(_LW[0]/vector.X);
      // If that length covers the anchorage, the bar ends straight; otherwise it stops _BF short
      // of the stub end and turns down a 15×ZJ leg, clamped at y = 0.
      if(n>=d){
        m_jps3=new Point2d[3];
        m_jps3[2]=m_ps[7]-v0*_BF;
        m_jps3[2]=new Line2d(new Point2d(0,0),Vector2d.YAxis)
          .IntersectPoint(new Line2d(m_jps3[2],vector));
        m_jps3[2]=m_jps3[2]-vector*d;
      }else{
        m_jps3=new Point2d[4];
        m_jps3[2]=m_ps[7]-v0*_BF;
        m_jps3[2]=new Line2d(new Point2d(-_LW[0]+_BF,0),Vector2d.YAxis)
          .IntersectPoint(new Line2d(m_jps3[2],vector));
        m_jps3[3]=m_jps3[2]-Vector2d.YAxis*(_GJ[1].ZJ*15);
        if(m_jps3[3].Y<0){m_jps3[3].Y=0;}
      }
      // The lower top bar reaches a quarter of the span (4240/4 = 1060) and hooks down by the
      // thickness less two covers.
      n=(int)((XLen+_BU[2])/4);
      m_jps3[1]=new Line2d(new Point2d(n,0),Vector2d.YAxis)
        .IntersectPoint(new Line2d(m_jps3[2],vector));
      m_jps3[0]=m_jps3[1]-v0*(_TB[0]-_BF*2);
      // The upper top bar reaches back at least _BU[2]+XLen/5 from the right edge: max(1060, 1328)
      // = 1328.
      n=(int)Math.Max(n,_BU[2]+XLen/5);
      //长度为_len[3,4]
      m_jps4=new Point2d[5];
      var vx=Vector2d.OffSet(new Vector2d(-1,0),vector)*_BF;
      // Starts one tread past the last riser, set in by vx, runs down to x = m_ps[5].X - n, and
      // crosses the top to _LW[2]-2·_BF beyond m_ps[5] with a down leg.
      m_jps4[2]=new Point2d(m_ps[6].X+_BU[0],m_ps[5].Y)-vx;
      m_jps4[1]=new Line2d(new Point2d((m_ps[5].X-n),0),Vector2d.YAxis)
        .IntersectPoint(new Line2d(m_jps4[2],vector));
      m_jps4[0]=m_jps4[1]-v0*(_TB[0]-_BF*2);
      m_jps4[3]=new Point2d(m_ps[5].X+_LW[2]-_BF*2,m_jps4[2].Y);
      m_jps4[4]=m_jps4[3]-Vector2d.YAxis*(_GJ[1].ZJ*15);
      // A top leg shorter than 50 is dropped; the slope is cut at the top cover line instead.
      if(m_jps4[3].X-m_jps4[2].X<50){
        m_jps4=new Point2d[]{m_jps4[0],m_jps4[1],
          new Line2d(new Point2d(0,m_ps[5].Y-_BF-10),Vector2d.XAxis)
          .IntersectPoint(new Line2d(m_jps4[1],vector)),new Point2d()};
        m_jps4[3]=m_jps4[2]-Vector2d.YAxis*(_GJ[1].ZJ*15);
      }
      
      // Labels sit at segment midpoints, shifted _BF+10 off the bar.
      m_txtps=new Point2d[5];
      m_txtps[0]=m_jps1[0].Mid(m_jps1[1]);
      m_txtps[1]=m_jps2[0].Mid(m_jps2[1]);
      m_txtps[2]=m_jps3[1].Mid(m_jps3[2]);
      m_txtps[3]=m_jps4[1].Mid(m_jps4[2]);
      m_txtps[4]=m_jps4[2].Mid(m_jps4[3]);
      m_txtps[0]-=Vector2d.YAxis*(_BF+10);
      m_txtps[1]-=v0*(_BF+10);
      m_txtps[2]+=Vector2d.YAxis*(_BF+10);
      m_txtps[3]+=v0*(_BF+10);
      m_txtps[4]+=v0*(_BF+10);
      
      _len=new int[5];
      _len[0]=UtilityB.GetLen_1((m_jps1[0]-m_jps1[1]).Length(),true);
      _len[1]=UtilityB.GetLen_1((m_jps2[0]-m_jps2[1]).Length(),true);
      _len[2]=UtilityB.GetLen_1((m_jps3[1]-m_jps3[2]).Length(),true);
      _len[3]=UtilityB.GetLen_1((m_jps4[1]-m_jps4[2]).Length(),true);
      _len[4]=UtilityB.GetLen_1((m_jps4[2]-m_jps4[3]).Length(),true);
      // The merge takes m_jps3 from its end back to index 2, dropping the hook, then m_jps4 from
      // index 2; the joining segment's length replaces _len[2].
      if(_tong){
        var v=new List<Point2d>();
        
        for(int i=m_jps3.Length-1;i>1;i--){
          v.Add(m_jps3[i]);
        }
        m_txtps[2]=v.Last().Mid(m_jps4[2])
          +Vector2d.YAxis*(_BF+10);
        _len[2]=UtilityB.GetLen_1((v.Last()-m_jps4[2]).Length(),true);
        for(int i=2;i<m_jps4.Length;i++){
          v.Add(m_jps4[i]);
        }
        m_jps3=v.ToArray();
      }
    }
    /// <summary>
    /// 长度，体积，排数，规格，根数，特征，备注
    /// </summary>
    ArrayList getJing(Point2d[] ps,JB_ZJ_JJ jb,int sl,string bz){
      // Row layout: a column array, points relative to the bound's X1/Y1 with Y negated, rounded
      // segment lengths, and {"0"}; ps must not be empty.
      var b=new Bound2d(ps);
      var a=new int[ps.Length*2];
      var d=new string[ps.Length-1];
      var di=0;
      for(int i=0;i<ps.Length;i++){
        a[di++]=(int)(ps[i].X-b.X1);
        a[di++]=-(int)(ps[i].Y-b.Y1);
        if(i>0){d[i-1]=UtilityB.GetLen_1((ps[i]-ps[i-1]).Length(),true).ToString();}
      }
      return new ArrayList(){new[]{"", "CAD", "", jb.JBZJ.ToString(),
          sl+(_jansl>1?"*"+_jansl:""),bz,""},a,d,new[]{"0"}};
    }
    /// <summary>
    /// Needs derived geometry; bar counts across the width come from GetSL over hb, the width less
    /// two covers (1460 by default).
    /// </summary>
    public List<object> WriteSheet(){
      var re=new List<object>();
      var hb=_TB[2]-_BF*2;
      var sl=UtilityB.GetSL(hb,(int)_GJ[0].JJ,0.3);
      var v=getJing(m_jps1,_GJ[0],sl,"底筋@"+_GJ[0].JJ);
      ((string[])v[0])[0]=_name+(_jansl>1?"<"+_jansl+">":"");
      re.Add(v);
      re.Add(getJing(m_jps2,_GJ[0],sl,"底筋@"+_GJ[0].JJ));
      sl=UtilityB.GetSL(hb,(int)_GJ[1].JJ,0.3);
      re.Add(getJing(m_jps3,_GJ[1],sl,(_tong?"":"下")+"盖筋@"+_GJ[1].JJ));
      if(!_tong){
        re.Add(getJing(m_jps4,_GJ[1],sl,"上盖筋@"+_GJ[1].JJ));
      }
      // Distribution count sums GetSL over the soffit and landing underside (each less 50), then
      // over top runs that differ when the top bar is continuous.
      sl=0;
      var vv=(m_ps[1]-m_ps[2]);
      var nn=(int)vv.Length();
      sl+=UtilityB.GetSL(nn-50,(int)_GJ[2].JJ,0.3);
      vv=(m_ps[2]-m_ps[3]);
      nn=(int)vv.Length();
      sl+=UtilityB.GetSL(nn-50,(int)_GJ[2].JJ,0.3);
      if(!_tong){
        vv=(m_ps[7]-m_jps3[1]);
        nn=(int)vv.Length();
        sl+=UtilityB.GetSL(nn,(int)_GJ[2].JJ,0.3);
        vv=(m_jps4[1]-m_jps4[2]);
        nn=(int)vv.Length();
        sl+=UtilityB.GetSL(nn,(int)_GJ[2].JJ,0.3);
        // The landing past the first tread, 600-280 = 320 by default, counts only when it is
        // longer than one spacing.
        nn=(int)(m_ps[5].X-m_ps[6].X-_BU[0]);
        if(nn>(int)_GJ[2].JJ){
          sl+=UtilityB.GetSL(nn,(int)_GJ[2].JJ,0.3);
        }
      }else{
        vv=(m_ps[7]-m_ps[6]+Vector2d.XAxis*_BU[0]);
        nn=(int)vv.Length();
        sl+=UtilityB.GetSL(nn,(int)_GJ[2].JJ,0.3);
        nn=(int)(m_ps[5].X-m_ps[6].X-_BU[0]);
        if(nn>(int)_GJ[2].JJ){
          sl+=UtilityB.GetSL(nn,(int)_GJ[2].JJ,0.3);
        }
      }
      re.Add(new[]{"","10000", hb.ToString(),_GJ[2].JBZJ.ToString(),
        sl+(_jansl>1?"*"+_jansl:""),"分布筋@"+_GJ[2].JJ,""});
      return re;
    }
    /// <summary>
    /// Only the insertion point moves; the derived geometry is local and needs no rebuild.
    /// </summary>
    public override void Transform(Matrax3d m) {
			_point=_point.Transform(m);
		}
    /// <summary>
    /// Places a default instance with a jig; any status other than OK adds nothing.
    /// </summary>
    public static void __DrawStairsMember_CT(Editor e){
      var d=new StairsMember_CT();
      var p=e.GetPoint("指插入点",new PlaceEntityJig(d));
      if(p.Status!=PromptStatus.OK)return;
      d._point=p.Value.To2d(); 
      e.StartRecord();
      e.AddEntity(d,true);
      e.EndRecord(); 
    }
  }
}
