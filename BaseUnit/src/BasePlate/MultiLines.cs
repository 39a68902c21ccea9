/*
 * Models a drawn polyline that carries per-segment length overrides, split markers, end symbols
 * and a leader label, and renders it to several kinds of target. Draw builds the outline with the
 * start and end symbols from Draw4 and Draw5. Draw1 and Draw9 are shared by drawing, grip
 * collection and BookOutput export, and they branch on the runtime type of their argument. Text
 * grips tag their data as "JB", "N", an int segment index or a (segment, piece) tuple, and
 * ReceiveInput and MoveGripPoints turn edits back into state by those same tags. WriteFiele and
 * ReadFiele must keep the same field order.
 */
using Snow;
using Grand;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using System.Text.RegularExpressions;

namespace BasePlate
{

	public class MultiLines : Snow.Entity
	{
		/// <summary>
		/// 单位
		/// </summary>
		public static UNTI UNTI=UNTI.mm;
		/// <summary>
		/// Indices 0 to 9 are the stored end types; GuiFan folds indices 10 to 12 onto 7 to 9.
		/// Lookup order matters because GuiFan takes the first entry that prefixes the input.
		/// </summary>
		private static string[] ENDNAMES = new string[] { "", "90", "135", "180", "-90", "-135", "-180", "S", "F", "T", "丝", "反", "套" };
		/// <summary>
		/// One vertex with its bulge (PT.C), an optional fixed length for the segment starting here
		/// (LEN, zero means use geometry) and the split markers on that segment.
		/// </summary>
		internal class MPT{
			public Snow.PolyPoint PT;
			public SLength LEN;
			public  List<JETOU> Jtous;
			
			public MPT(PolyPoint pt)
			{
				this.PT = pt;
				LEN = 0;
			}
			
			public static implicit operator MPT(PolyPoint v)
			{
				return new MPT(v);
			}
			public static explicit operator PolyPoint(MPT v)
			{
				return v.PT;
			}
			
			public static explicit operator Point2d(MPT v)
			{
				return v.PT.Point();
			}
			
			public void Transform(Matrax3d m)
			{
				var p=PT.Point().Transform(m);
				this.PT.X=p.X;
				this.PT.Y=p.Y;
			}

			/// <summary>
			/// Writes the point, LEN, a count byte and then the markers. The count is capped at 255
			/// and only that many are written, so the constructor below reads back exactly what was
			/// written.
			/// </summary>
			public void Write(SnowFile f)
			{
				f.WritePolyPoint(PT);
				LEN.Write(f);
				if(Jtous==null || Jtous.Count==0){
					f.WriteByte(0);
					return;
				}
				byte len=(byte)(Jtous.Count>255?255:Jtous.Count);
				f.WriteByte(len);
				for (int i = 0; i < len; i++) {
					Jtous[i].Write(f);
				}
			}
			
			public MPT(SnowFile f)
			{
				this.PT = f.ReadPolyPoint();
				LEN=f.ReadObject<SLength>();
				int len=f.ReadByte();
				if(len==0){
					Jtous=null;
					return;
				}
				Jtous=new List<JETOU>(len);
				for (int i = 0; i < len; i++) {
					Jtous.Add(new JETOU(f));
				}

			}

			/// <summary>
			/// 反转
			/// </summary>
			public void Reverse()
			{
				if(Jtous==null)return;
				for (int i = 0; i < Jtous.Count; i++) {
					Jtous[i]=Jtous[i].SetX(1-Jtous[i].X);
				}
				Jtous.Reverse();
			}

			public void Remove(int i)
			{
				if(Jtous==null || i>=Jtous.Count)return;
				Jtous.RemoveAt(i);
				// An emptied list goes back to null, because other code tests Jtous==null to mean
				// "no markers".
				if(Jtous.Count==0)Jtous=null;
			}

			/// <summary>
			/// Sorts markers by fraction, then checks them from last to first. A removal at index i
			/// then only shifts entries already checked, never the lower ones still to come.
			/// </summary>
			public void Inspect(double len)
			{
				if(Jtous==null)return;
				if(Jtous.Count==0){
					Jtous=null;
					return;
				}
				Jtous.Sort((JETOU a, JETOU b) => (a.X.CompareTo(b.X))
				           );
				for (int i = Jtous.Count - 1; i >=0; i--) {
					Inspect(i,len);
				}
			}
			public void Inspect(int i,double len)
			{
				if(i==-1){
					this.Reverse();
					this.SetX(0,0,len);
					this.Reverse();
				}
				// Drops a marker if its fraction is outside (0,1), if its half length comes within
				// 100 of either end, or if it comes within 100 of a neighbour. Example: len 1000,
				// X 0.05, LEN 0 gives x1=50, and 50<100, so it is removed.
				if(Jtous[i].X<=0 || Jtous[i].X>=1 ){
					Remove(i);
					return;
				}
				var x1=len*Jtous[i].X;
				if(x1-Jtous[i].L2<100 || x1+Jtous[i].L2>len-100){
					Remove(i);
					return;
				}
				
				if(i>0){
					if (x1-Jtous[i].L2<Jtous[i-1].X*len+Jtous[i-1].L2+100) {
						Remove(i);
						return;
					}
				}
				if(i<Jtous.Count-1){
					if (x1+Jtous[i].L2>Jtous[i+1].X*len-Jtous[i+1].L2-100) {
						Remove(i);
						return;
					}
				}
			
					
			}
			/// <summary>
			/// Moves one marker and re-validates only that one, which may remove it.
			/// </summary>
			public void SetX(int i,double x,double len)
			{
				Jtous[i]=Jtous[i].SetX(x);
				Inspect(i,len);
			}
			
			public void MovePoint(double x,double y)
			{
				PT.X+=x;
				PT.Y+=y;
			}

		}
		/// <summary>
		/// A split marker: X is a fraction along its segment, not an absolute distance.
		/// </summary>
		internal struct JETOU{
			public float X;// 横坐标
			public byte TY;// 种类
			public ushort LEN;// 长度
			public JETOU(double x,byte ty,int len)
			{
				X=(float)x;
				TY=ty;
				LEN=(ushort)len;
			}
			
			/// <summary>
			/// Integer division, so an odd LEN loses half a unit (LEN 101 gives 50).
			/// </summary>
			public int L2 {
				get {
					return LEN/2;
				}
			}
			public JETOU SetX(double x)
			{
				return new JETOU(x,this.TY,(int)this.LEN);
			}
			
			
			
			public void Write(SnowFile f)
			{
				f.WriteFloat(X);
				f.WriteByte(TY);
				f.WriteUInt16(LEN);
			}
			public JETOU(SnowFile f)
			{
				this.X=f.ReadFloat();
				TY=(byte)f.ReadByte();
				LEN=f.ReadUInt16();
			}

		}
		/// <summary>
		/// 长度计算
		/// </summary>
		class CHANG
		{
			/// <summary>
			/// 增量
			/// </summary>
			int ZJ;
			List<SLength> LENS;
			List<int> ANGS;
			Vector2d? myVE=null;
			
			public CHANG(int zj)
			{
				ZJ=zj;
			}
			
			public MulJeTouGrip Grip;
			public void AddLen(SLength len)
			{
				if(LENS==null)LENS=new List<SLength>(6);
				LENS.Add(len);
			}
			

			/// <summary>
			/// Inputs are unit vectors, so Acos of the dot product is the turning angle. A
			/// right-angle bend records 90.
			/// </summary>
			public void AddVector(Vector2d v)
			{
				if(!myVE.HasValue){
					myVE=v;
					return;
				}
				var db=Math.Acos(v*myVE.Value);
				myVE=v;
				var angs=(int)Math.Round(db/Math.PI*180);
				if(ANGS==null) ANGS=new List<int>(4);
				ANGS.Add(angs);
			}
			
			/// <summary>
			/// Forgets the previous direction, so no angle is recorded across an arc.
			/// </summary>
			public void Ignore()
			{
				myVE=null;
			}
			
			/// <summary>
			/// Sum of lengths plus the rounded sum of Koujian(angle)*ZJ over the recorded bends. It
			/// clears both lists, but the last direction is kept, so a later bend is still measured
			/// against it.
			/// </summary>
			public SLength GetLen()
			{
				if(LENS==null)return 0;
				SLength all=0;
				foreach (var item in LENS) {
					all+=item;
				}
				if(ANGS!=null){
					var db=0d;
					foreach (var item in ANGS) {
						db+=Grand.ZJ.Koujian(item)*ZJ;
					}
					var ii=(int)Math.Round(db);
					all+=ii;
				}
				LENS=null;
				ANGS=null;
				return all;
			}
		}
		/// <summary>
		/// 钢筋级别种类
		/// </summary>
		internal SL_JB_ZJ JBZJ=((SL_JB_ZJ)"2C25");
		/// <summary>
		/// 编号
		/// </summary>
		internal string Name="13a";
		[DisplayName("编号")]
		[Category("钢筋")]
		public  string BianHao {
			get {
				return Name;
			}
			set {
				
				Name = value.Trim();
			}
		}
		/// <summary>
		/// 备注
		/// </summary>
		internal string BZText="";
		/// <summary>
		/// 线宽
		/// </summary>
		internal byte lineWidth=50;//线宽
		[DisplayName("线宽")]
		[Category("钢筋")]
		public byte LineWidth {
			get {
				return lineWidth;
			}
			set {
				lineWidth = Math.Max((byte)1,value);
			}
		}
		//文字高度、编号、基本信息、长度
		internal int textHeight = 209920200;
		
		[DisplayName("字高(编号)")]
		[Category("钢筋")]
		public int nameTextH{
			get{
				return (textHeight>>20)&0x3ff;
			}
			set{
				if(value<0)value=-value;
				if(value>1023)value=1023;
				// The 0xfffff mask keeps the two lower fields. Example: value 250 is stored as
				// 250<<20.
				textHeight=(textHeight&0xfffff)|(value<<20);
			}
		}
		[DisplayName("字高(直径)")]
		[Category("钢筋")]
		public int zhiJinH{
			get{
				return (textHeight>>10)&0x3ff;
			}
			set{
				if(value<0)value=-value;
				if(value>1023)value=1023;
				// The mask 0x3ff003ff keeps the name and length fields and clears bits 10-19
				// before the new value is placed there.
				textHeight=(textHeight&0x3ff003ff)|(value<<10);
			}
		}
		[DisplayName("字高(长度)")]
		[Category("钢筋")]
		public int lengthH{
			get{
				return textHeight&0x3ff;
			}
			set{
				// Unlike the other two heights, this one has a minimum of 10.
				if(value<10)value=10;
				if(value>1023)value=1023;
				textHeight=(textHeight&0x3ffffc00)|value;
			}
		}

		[DisplayName("单位")]
		[Category("钢筋")]
		public UNTI Danwei {
			get {
				return UNTI;
			}
			set {
				UNTI=value;
			}
		}
		//两头的类型
		internal byte MEndType;
		internal ushort MEnd_L,MEnd_R;
		[Category("钢筋")]
		[DisplayName("起端")]
		public string L_End {
			get{
				int at=MEndType&0xf;
				// Type 9 shows its stored length after the name when that length is non-zero.
				return ENDNAMES[at]+(at==9 && MEnd_L!=0?MEnd_L.ToString():"");
			}
			set{
				// An unrecognised string returns -1 and leaves the type unchanged, but MEnd_L has
				// already been reset through the out parameter.
				int at=GuiFan(value,out MEnd_L);
				if(at!=-1){
					MEndType=(byte)((MEndType&0xf0)|at);
				}
			}
		}
		[DisplayName("止端")]
		[Category("钢筋")]
		public string R_End {
			get{
				int at=MEndType>>4;
				return ENDNAMES[at]+(at==9 && MEnd_R!=0?MEnd_R.ToString():"");
			}
			set{
				int at=GuiFan(value,out MEnd_R);
				if(at!=-1){
					MEndType=(byte)((MEndType&0xf)|at<<4);
				}
			}
		}
		
		[DisplayName("备注")]
		[Category("钢筋")]
		public string BeiZhu {
			get {
				return BZText;
			}
			set {
				BZText=value.Trim();
			}
		}
		
		
		/// <summary>
		/// Normalises end-type text to an ENDNAMES index and extracts a length for type 9. Empty
		/// input returns 0, and no matching prefix returns -1.
		/// </summary>
		private int GuiFan(string value,out ushort len)
		{
			len=0;
			value=value.Trim().ToUpper();
			if(value==""){
				return 0;
			}
			var at=-1;
			for (int i = 1; i < ENDNAMES.Length; i++) {
				if(value.StartsWith(ENDNAMES[i])){
					at=i;
					break;
				}
			}
			if(at==-1)return at;
			// Indices 10, 11 and 12 fold onto 7, 8 and 9, and the text is then rewritten to the
			// Latin letters so the regex below can match. Example: "套25" becomes index 9 and text
			// "T25".
			if(at>9)at-=3;
			if(at>6){
				value=value.Replace("丝","S");
				value=value.Replace("反","F");
				value=value.Replace("套","T");
			}
			if(at==9){
				// Exactly the first two digits after T are read: "T250" gives 25, while "T5" does
				// not match and leaves len at 0.
				const string patF="^[T](?<A>\\d\\d)";
				if(Regex.IsMatch(value,patF)){
					var mat=Regex.Match(value,patF);
					len=(ushort)Grand.Text.Val(mat.Groups["A"].Value);
					
				}
			}
			
			return at;
		}
		internal MPT[] Points;
		/// <summary>
		///编号文字的坐标
		/// </summary>
		internal Point2d NPoint1;
		/// <summary>
		/// 基本信息文字的坐标
		/// </summary>
		internal Point2d NPoint2;
		
		public MultiLines(){
		}
		
		
		/// <summary>
		/// Copies the polyline vertices after Collinear, then places the label anchor from the
		/// bounding box. A wide shape puts it near the top middle, otherwise it goes near the right
		/// middle.
		/// </summary>
		public MultiLines(Snow.DbPolyline pl)
		{
			pl.Collinear();
			this.Points=new MPT[pl.PointCount];
			
			Point2d p1=pl.GetVertex(0).Point();
			Bound2d bd=new Bound2d(p1);
			for (int i = 0; i < pl.PointCount; i++) {
				this.Points[i]=(MPT)pl.GetVertex(i);
				bd.Add((Point2d)this.Points[i]);
			}
			//参考点的选择，交由程序操作

			if(bd.X2-bd.X1>bd.Y2-bd.Y1){
				p1=new Point2d(bd.X1+(bd.X2-bd.X1)*0.5-1,bd.Y2-1);
			}else{
				p1=new Point2d(bd.X2-1,bd.Y1+(bd.Y2-bd.Y1)*0.5-1);
			}
			// The Point setter also sets NPoint2 to the nearest point on the outline, so this
			// assignment must come before the vector below is taken.
			this.Point=p1;
			
			// The leader is turned by R() when it points left or down, then NPoint1 is set 500
			// units from NPoint2 along that direction.
			Vector2d ve=NPoint1-NPoint2;
			if(ve.Y<0 || ve.X<0){
				ve=ve.R();
			}
			NPoint1=NPoint2+ve.Normal()*500;
		}
		
		///<summary>
		/// 输出
		/// </summary>
		public override void Draw(Snow.Geometry g)
		{
			// Draw4 adds the first point or its substitute and Draw5 adds the last. Only the
			// interior vertices are added here, so at least two points are required.
			var paStr=new List<PolyPoint>(Points.Length+6);
			
			//绘制根部
			Draw4(g,paStr);
			for (int i = 1; i < Points.Length-1; i++) {
				paStr.Add(Points[i].PT);
			}
			//绘制末端
			this.Draw5(g,paStr);
			
			//绘制钢筋
			g.DrawPolyline(paStr,(double)LineWidth,false);
			
			//绘制分段数
			this.Draw1(g);
			//绘制基本信息及编号
			this.Draw9(g);
		}
		
		/// <summary>
		/// 绘制编号及基本信息
		/// </summary>
		/// <param name="g"></param>
		public void Draw9(object  g)
		{
			// When both the name and diameter heights are zero, nothing is drawn and no text grips
			// are produced.
			if(zhiJinH==0 && nameTextH==0){
				return;
			}
			
		
			if(g is Geometry){
				(g as Geometry).DrawPolyline(new Point2d[]{ this.NPoint2,NPoint1,NPoint1+new Vector2d(600,0)
				},1,false);
			}
			//绘制基本信息
			Point3d pi=(NPoint1+((Name!="" && this.nameTextH>0)?new Vector2d(50,-30):new Vector2d(50,zhiJinH+30))).To3d();
			//显示直径文字
			string bastr;
			if(g is Geometry){
				bastr=JBZJ.RepString+(BZText==""?"":" "+BZText);
				var gg=(g as Geometry);
				gg.EditText("JB");
				gg.DrawString(bastr,pi,zhiJinH,0,0.7,8);

			}else if(g is List<Grip>){
				(g as List<Grip>).Add(new FindTextGrip(this,pi+new Vector3d(zhiJinH/2,-zhiJinH/2,0),"JB"));
			}
			
			//编号
			if(Name!="" && this.nameTextH>0){
				if(g is Geometry){
					var gg=(g as Geometry);
					gg.EditText("N");
					gg.DrawString(this.Name,(NPoint1+new Vector2d(50,30)).To3d(),nameTextH,0,0.7,0);
				}else if(g is List<Grip>){
					var c=this.nameTextH/2;
					(g as List<Grip>).Add(new FindTextGrip(this,(NPoint1+new Vector2d(c+50,c+30)).To3d(),"N"));

				}
			}
		}
		
		/// <summary>
		/// Walks every segment for one of three targets. Geometry draws the length texts,
		/// List&lt;Grip&gt; collects vertex and text grips, and BookOutput receives points, end
		/// names and lengths. CHANG is created only for grips, which Draw3 depends on.
		/// </summary>
		public void Draw1(object g)
		{
			CHANG chang = (g is List<Grip>)?new CHANG((int)JBZJ.ZJ ):null;
			MPT p1=null,p2=null;
			int i;
			for (i = 0; i < Points.Length - 1; i++) {
				p1=Points[i];
				p2=Points[i+1];
				if(g is List<Grip>){
					(g as List<Grip>).Add(new Grip(this,p1.PT.To3d(),i));
				}else if(g is Grand.BookOutput){
					(g as Grand.BookOutput).AddPoint(p1.PT.X,p1.PT.Y,p1.PT.C);
					(g as Grand.BookOutput).AddJentou(i==0?this.L_End:"",0);
				}
				// A zero bulge means a straight segment; any other value is an arc built by
				// Arc2d.CreatorArc.
				if(p1.PT.C==0){
					//绘制直线
					this.Draw3(g,p1,p2,i,chang);
					if(g is List<Grip>){
						this.AddGrip(p1.PT.Point(),p2.PT.Point(),lengthH/2+30,i,g); 
					}
				}else{
					//绘制弧线
					if(chang !=null){
						chang.Ignore();
					}
					if(g is Geometry){
						(g as Geometry).EditText(i);
					}
					// If the arc cannot be built, the chord length is used instead. In both cases
					// a non-zero LEN replaces the measured value.
					var arco=Arc2d.CreatorArc(p1.PT.Point(),p2.PT.Point(),p1.PT.C);
					if(arco !=null){
						var ar=(Arc2d)arco;
						var len=(int)Math.Round(ar.Length());
						if(p1.LEN!=SLength.ZERO){
							len=(int)p1.LEN;
						}
						if(g is Geometry){
							Geometry.DrawLineString(g as Geometry,Grand.Text.ToUnitString(len.ToString(),(int)UNTI),
							                        p1.PT.Point(),p2.PT.Point(),lengthH,(p1.PT.C<0),ar.Height()+30,0.7);
						}else if(g is Grand.BookOutput){
							(g as Grand.BookOutput).AddLength(len);
						}else if(g is List<Grip>){
							this.AddGrip(p1.PT.Point(),p2.PT.Point(),ar.Height()+this.lengthH/2+30,i,g);
						}
						if(chang!=null) chang.AddLen(len);
					}else{
						SLength len= Math.Round((p1.PT.Point()-p2.PT.Point()).Length());
						if(p1.LEN!=SLength.ZERO){
							len=p1.LEN;
						}
						if(g is Geometry){
							Geometry.DrawLineString(g as Geometry,len.ToString((int)(UNTI)),p1.PT.Point(),p2.PT.Point(),lengthH,30,0.7);
						}else if(g is Grand.BookOutput){
							(g as Grand.BookOutput).AddLength(len);
						}else if(g is List<Grip>){
							this.AddGrip(p1.PT.Point(),p2.PT.Point(),lengthH/2+30,i,g);
						}
						if(chang!=null) chang.AddLen(len);
					}
				}				
			}
			// After the loop, i equals Points.Length-1, so the closing vertex grip gets the last
			// index.
			if(g is List<Grip>){
				(g as List<Grip>).Add(new Grip(this,p2.PT.To3d(),i));
			}else if(g is Grand.BookOutput){
				(g as Grand.BookOutput).AddPoint(p2.PT.X,p2.PT.Y,p2.PT.C);
				(g as Grand.BookOutput).AddJentou(this.R_End,0);
			}
			
			// Whatever accumulated after the last split marker becomes that marker grip's Right
			// length.
			if(chang !=null && chang.Grip!=null){
				chang.Grip.Right=(SLength?)chang.GetLen();
			}
		}
		
		/// <summary>
		/// 添加分段长度文字的夹点
		/// </summary>
		private void AddGrip(Point2d sp,Point2d ep,double off,int id,object gs)
		{
			var seg=new SegmentLine2d(sp,ep);
			var mp=seg.MidPoint;
			var ve=seg.Vector().Normal();
			ve*=Geometry.Reading(ve);
			ve=ve.Rotate90();
			mp+=ve*off;
			(gs as List<Grip>).Add(new FindTextGrip(this,mp.To3d(),id));
		}
		
		/// <summary>
		/// Labels one straight segment. With no markers, it shows LEN or the rounded geometric
		/// length. With markers, each piece is measured between marker fractions and gets half of
		/// each adjacent marker's LEN added. Example: length 3000 with one marker at X 0.5 and LEN
		/// 100 gives pieces of 1500+50=1550 and 1500+50=1550.
		/// </summary>
		private void Draw3(object g,MPT spt,MPT ept,int ui,CHANG CHANGS)
		{
			var sp=(Point2d)spt;
			var ep=(Point2d)ept;
			if(spt.Jtous==null && spt.LEN!=SLength.ZERO){
				if(g is Geometry){
					var gg=g as Geometry;
					gg.EditText(ui);
					Geometry.DrawLineString(g as Geometry,spt.LEN.ToString((int)UNTI),sp,ep,lengthH,30,0.7);
				}else if(g is Grand.BookOutput){
					(g as Grand.BookOutput).AddLength(spt.LEN);
				}
				if(CHANGS!=null)CHANGS.AddLen(spt.LEN);
				if(CHANGS!=null)CHANGS.AddVector((ep-sp).Normal());
			}else{
				var ve=(ep-sp).Normal();
				var len=ve*(ep-sp);
				if(CHANGS!=null)CHANGS.AddVector(ve);
				if(spt.Jtous==null){
					var ilen=(int)Math.Round(len);
					if(g is Geometry){
						var gg=g as Geometry;
						gg.EditText(ui);
						Geometry.DrawLineString(g as Geometry,Grand.Text.ToUnitString(ilen.ToString(),(int)UNTI),sp,ep,lengthH,30,0.7);
					}else if(g is Grand.BookOutput){
						(g as Grand.BookOutput).AddLength(ilen);
					}
					if(CHANGS!=null)CHANGS.AddLen(ilen);
				}else{
					var sum=0.0;
					var sp2=sp;
					var sumListLen=0;
					for (int i = 0; i < spt.Jtous.Count; i++) {
						var aLen=len*spt.Jtous[i].X;
						double len2=0;
						// With a fixed LEN, piece lengths are scaled from LEN.Min rather than from
						// the drawn length, so the labels follow the override.
						if(spt.LEN!=SLength.ZERO){
							len2=(double)spt.LEN.Min*spt.Jtous[i].X;
							var cur=len2;
							len2=len2-sum;
							sum=cur;
						}else{
							len2=aLen-sum;
							sum=aLen;
						}
	 					var p2=sp+ve*aLen;
					
						var the2=spt.Jtous[i].LEN/2;
						// A marker with LEN 0 still gets a visible tick of 80 each side, but adds
						// nothing to the piece lengths.
						var half=the2==0?80:the2;
						var ilen=(int)Math.Round(len2)+sumListLen+the2;
						if(g is Geometry){
							var dg=g as Geometry;
							dg.DrawPolyline(new Point2d[]{p2-ve*half,p2+ve*half},100,false);
							dg.EditText(new Tuple<int, int>(ui,i));
							Geometry.DrawLineString(g as Geometry,Grand.Text.ToUnitString(ilen.ToString(),(int)UNTI),sp2,p2+ve*the2,lengthH,30,0.7);
						}else if(g is List<Grip>){
							// The grip branch uses CHANGS without a null check, which holds
							// because Draw1 creates it whenever g is a grip list. GetLen here
							// closes the run ending at this marker and starts the next one.
							CHANGS.AddLen(ilen);
							CHANGS.Grip=new MulJeTouGrip(this,p2.To3d(),ve,ui,i,CHANGS.GetLen());
							(g as List<Grip>).Add(CHANGS.Grip);
						}else if(g is Grand.BookOutput){
							(g as Grand.BookOutput).AddPoint(p2.X,p2.Y,0);
							(g as Grand.BookOutput).AddJentou("套",0);
							(g as Grand.BookOutput).AddLength(ilen);
						}
						// The next piece starts at the far half of this marker, and its half
						// length is carried into the next piece.
						sp2=p2-ve*the2;
						sumListLen=the2;
					}
					SLength len3=0;
					if(spt.LEN!=SLength.ZERO){
						// The last piece is the remainder after the last marker, plus that
						// marker's half length.
						var len4=spt.LEN-(int)Math.Round(sum);
						len4+=sumListLen;
						len3=len4;
					}else{
						len3=(int)Math.Round(len-sum)+sumListLen;
					}
					if(CHANGS!=null)CHANGS.AddLen(len3);
					if(g is Geometry){
						var dg=g as Geometry;
						dg.EditText(new Tuple<int, int>(ui,-1));
						Geometry.DrawLineString(g as Geometry,len3.ToString((int)UNTI),sp2,ep,lengthH,30,0.7);
					}else if(g is Grand.BookOutput){
						(g as Grand.BookOutput).AddLength(len3);
					}
				}
				
			}
		}
		/// <summary>
		/// 末尾弧度
		/// </summary>
		/// <param name="g"></param>
		private void Draw6(Geometry g,Grand.Point2d sp ,Vector2d v)
		{
			g.DrawPolyline(new Point2d[]{sp,sp+v*150},100,false);
		}
		/// <summary>
		/// T字
		/// </summary>
		/// <param name="g"></param>
		/// <param name="sp"></param>
		/// <param name="v"></param>
		private void Draw7(Geometry g,Grand.Point2d sp ,Vector2d v)
		{
			var rv=v.Rotate90();
			for (int i = 0; i < 3; i++) {
				g.DrawLine(sp+rv*70,sp-rv*70);
				sp+=v*70;
			}
		}
		/// <summary>
		/// Like Draw7, but starting 30 in and slanted by adding v to the perpendicular.
		/// </summary>
		private void Draw8(Geometry g,Grand.Point2d sp ,Vector2d v)
		{
			sp+=v*30;
			var rv=v.Rotate90()+v;
			var sp1=sp+rv*70;
			var sp2=sp-rv*70;
			for (int i = 0; i < 3; i++) {
				
				g.DrawLine(sp1,sp2);
				sp1+=v*70;
				sp2+=v*70;
			}
		}
		
		/// <summary>
		/// 根部
		/// </summary>
		/// <param name="g"></param>
		private void Draw4(Geometry g,List<PolyPoint> pts)
		{
			var ty=MEndType&15;
			if(ty==0 ){
				pts.Add(Points[0].PT);
				return;
			}
			//根部方向
			Vector2d ve=Vector2d.ZERO;
			var sp=Points[0].PT.Point();
			
			if(Points[0].PT.C==0){
				var ve1=Points[1].PT.Point()-sp;
				ve=ve1.Normal();
			}else{
				var arco=Arc2d.CreatorArc(sp,Points[1].PT.Point(),Points[0].PT.C);
				if(arco!=null){
					var arc=(Arc2d)arco;
					var veo=(arc.Circle-sp);
					var veo2=veo.Normal();
					ve=veo2.Rotate90();
					if(Points[0].PT.C>0){
						ve=ve.R();
					}
				}else{
					ve=(Points[1].PT.Point()-sp).Normal();
				}
			}
			// Types 7 to 9 keep the real start point and draw a separate symbol on top.
			if(ty>6){
				pts.Add(Points[0].PT);
				if(ty==7)Draw7(g,sp,ve);
				else if(ty==8)Draw8(g,sp,ve);
				else if(ty==9)Draw6(g,sp,ve);
				return;
			}
			
			//垂直比例
			var ve2=ve.Rotate90();
			var fu=1;
			if(ty>3){
				ve2=ve2.R();
				ty-=3;
				fu=-1;
			}
			
			
			// On a straight first segment, hooks other than type 1 start 70 along the bar. Cases 2
			// and 3 end with this shifted point, which carries the original bulge, in place of
			// Points[0].
			sp=Points[0].PT.C==0 && ty!=1?sp+ve*70:sp;
			int kuan=150;
			switch (ty) {
				case 1:
					pts.Add(new PolyPoint(sp+ve2*kuan));
					pts.Add(Points[0].PT);
					break;
				case 2:
					pts.Add(new PolyPoint(sp+ve*30+ve2*(kuan+50)));
					pts.Add(new PolyPoint(sp-ve*50+ve2*(kuan-30),0.6745*fu));
					pts.Add(new PolyPoint(sp,Points[0].PT.C));
					break;
				case 3:
					pts.Add(new PolyPoint(sp+ve*70+ve2*(kuan-10)));
					pts.Add(new PolyPoint(sp+ve2*(kuan-10),(fu)));
					pts.Add(new PolyPoint(sp,Points[0].PT.C));
					break;
				default:
					pts.Add(Points[0].PT);
					break;
			}
		
		}
		/// <summary>
		/// 绘制末端
		/// </summary>
		/// <param name="g"></param>
		private void Draw5(Geometry g,List<PolyPoint> pts)
		{
			int ty=MEndType>>4;
		
			if(ty==0){
				pts.Add(Points[Points.Length-1].PT);
				return;
			}
			var tps=1;
			//根部方向
			Vector2d ve=Vector2d.ZERO;
			var Ps=Points[Points.Length-1].PT;
			
			var Ps2=Points[Points.Length-2].PT;
			
			var sp=Ps.Point();
			
			if(Ps2.C==0){
				var ve1=Ps2.Point()-sp;
				ve=ve1.Normal();
			}else{
				var arco=Arc2d.CreatorArc(Ps2.Point(),sp,Ps2.C);
				if(arco!=null){
					var arc=(Arc2d)arco;
					var veo=(arc.Circle-sp);
					var veo2=veo.Normal();
					ve=veo2.Rotate90();
					if(Ps2.C>0){
						ve=ve.R();
					}
					// When the last segment is a real arc, the symbol direction for types 7 to 9
					// is inverted.
					tps=-1;
				}else{
					ve=(Ps2.Point()-sp).Normal();
				}
			}
			if(ty>6){
				pts.Add(Points[Points.Length-1].PT);
				if(ty==7)Draw7(g,sp,ve*tps);
				else if(ty==8)Draw8(g,sp,ve*tps);
				else if(ty==9)Draw6(g,sp,ve*tps);
				return ;
			}
			
			//垂直比例
			var ve2=ve.Rotate90();
			var fu=1;
			if(ty>3){
				ve2=ve2.R();
				ty-=3;
				fu=-1;
			}
			sp=Ps2.C==0 && ty!=1?sp+ve*70:sp;
			int kuan=150;
			switch (ty) {
				case 1:
					pts.Add(Ps);
					pts.Add(new PolyPoint(sp-ve2*kuan));
					break;
				case 2:
					pts.Add(new PolyPoint(sp,0.6745*fu));
					pts.Add(new PolyPoint(sp-ve*50-ve2*(kuan-30)));
					pts.Add(new PolyPoint(sp+ve*30-ve2*(kuan+50)));
					break;
				case 3:
					pts.Add(new PolyPoint(sp,(fu)));
					pts.Add(new PolyPoint(sp-ve2*(kuan-10)));
					pts.Add(new PolyPoint(sp+ve*70-ve2*(kuan-10)));
					break;
				default:
					pts.Add(Ps);
					break;
			}
	
		}
		
		/// <summary>
		/// Rounded geometric length of segment i, ignoring any LEN override; it falls back to the
		/// chord when the arc cannot be built.
		/// </summary>
		int Length(int i)
		{
			var P1=(PolyPoint)Points[i];
			var P2=(PolyPoint)Points[i+1];
			if(P1.C==0){
				var len=(P1.Point()-P2.Point());
				return (int)Math.Round(len.Length());
			}else{
				var arco=Arc2d.CreatorArc(P1.Point(),P2.Point(),P1.C);
				if(arco!=null){
					var ar=(Arc2d)arco;
					return((int)Math.Round(ar.Length()));
				}else{
					return((int)Math.Round((P1.Point()-P2.Point()).Length()));
				}
			}	
		}
		/// <summary>
		/// 输出第一坐标点
		/// </summary>
		public Grand.Point2d Point {
			set { 
				this.NPoint1=value;
				this.SetPoint2();
			}
		}
		
		/// <summary>
		/// NPoint2 is the point on the outline nearest to NPoint1, where the leader starts.
		/// </summary>
		void SetPoint2()
		{
			var pl=ToDbPolyline();
			this.NPoint2=pl.Lately(NPoint1);
		}
		
		/// <summary>
		/// 转换为DbPolyline
		/// </summary>
		/// <returns></returns>
		public Snow.DbPolyline ToDbPolyline()
		{
			var pts=(from p in this.Points select p.PT).ToArray();
			return new Snow.DbPolyline(pts,1,false);
		}
		
		

		/// <summary>
		/// Layout: base data, version byte 1, point count and points, grade, name, remark, both
		/// label points, end types, line width, packed heights, then the end lengths only for type
		/// 9. ReadFiele reads in exactly this order.
		/// </summary>
		public override void WriteFiele(SnowFile f)
		{
			base.WriteFiele(f);
			f.WriteByte(1);//Str版本标记
			// No points is written as count 0, which ReadFiele turns into a null array.
			if(this.Points==null || this.Points.Length==0){
				f.WriteInt32(0);
			}else{
				f.WriteInt32(Points.Length);
				for (int i = 0; i < Points.Length; i++) {
					Points[i].Write(f);
				}
				
			}

			JBZJ.Write(f);
			f.WriteText(this.Name,System.Text.Encoding.UTF8);
			f.WriteText(this.BZText,System.Text.Encoding.UTF8);
			f.WritePoint2d(NPoint1);
			f.WritePoint2d(NPoint2);
			f.WriteByte(this.MEndType);
			f.WriteByte(this.lineWidth);
			f.WriteInt32(this.textHeight);
			if((MEndType&0xf)==9){
				f.WriteUInt16(this.MEnd_L);
			}
			if((MEndType>>4)==9){
				f.WriteUInt16(this.MEnd_R);
			}
		}
		
		public override void ReadFiele(SnowFile f)
		{
			base.ReadFiele(f);
			var ver=f.ReadByte();
			var len =f.ReadInt32();
			if(len==0){
				Points=null;
			}else{
				Points=new MPT[len];
				for (int i = 0; i < len; i++) {
					Points[i]=new MPT(f);
				}
			}

			JBZJ=f.ReadObject<SL_JB_ZJ>();
			// Files with version below 1 store text in the default encoding; newer ones use UTF-8.
			this.Name=ver<1?f.ReadText():f.ReadText(System.Text.Encoding.UTF8);
			this.BZText=ver<1?f.ReadText():f.ReadText(System.Text.Encoding.UTF8);
			NPoint1=f.ReadPoint2d();
			NPoint2=f.ReadPoint2d();
			this.MEndType=								 (byte)f.ReadByte();
			this.lineWidth=(byte)f.ReadByte();
			this.textHeight=f.ReadInt32();
			if((MEndType&0xf)==9){
				this.MEnd_L=f.ReadUInt16();
			}
			if((MEndType>>4)==9){
				this.MEnd_R=f.ReadUInt16();
			}
		}
		
		
		/// <summary>
		/// The "A" grip for the label anchor is offered only when both the diameter and name texts
		/// are shown. It is followed by the segment grips and the text grips.
		/// </summary>
		public override void GetGripPoints(List<Snow.Grip> grips)
		{
			if(this.zhiJinH>0 && nameTextH>0){
				grips.Add(new Snow.Grip(this,this.NPoint1.To3d(),"A"));
			}
			this.Draw1(grips);
			this.Draw9(grips);
		}
		
		public override void MoveGripPoints(Snow.Grip g,Vector3d offset)
		{

			// Dragging a split marker removes it and re-adds it at the dropped point, which may
			// land on a different segment or be rejected by AddJeTou.
			if(g as MulJeTouGrip!=null){
				var fi=(MulJeTouGrip)g;
				var pt=this.Points[fi.ID1].Jtous[fi.ID2];
				this.Points[fi.ID1].Remove(fi.ID2);
				var pt2=g.Point+offset;
				this.AddJeTou(pt2.To2d());
				
			}else if(g as FindTextGrip!=null){
				if(!g.entity.Equals(this)){
					return ;
				}
                // Text grips take their new text from a text entity found at the drop point. A
                // non-tag grip is accepted only when that text parses to a value above 10.
                var s=PointSele(g.Point+offset);
				if(s!=null){
					if(g.Data is string|| Text.Val(s)>10){
						if(g.Data is string){
							if((string)g.Data=="JB"){
								// If no grade is found in the text, the whole text becomes the
								// remark instead.
								s=Grand.JB.Replace(s,true);
								var js=SL_JB_ZJ.Extract(ref s,false);
								if(js==null){
									BZText=s.Trim();
								}else{
									JBZJ=(SL_JB_ZJ)js;
								}
							}else{
								this.ReceiveInput(s,g.Data);
							}
							this.Created();
						}else{
							if(this.ReceiveInput(s,g.Data)){
								this.Created();
							}
						}
					}
					
				}
			}else{
				if(g.Data is string){
					string st=(string)g.Data;
					if(st=="A"){
						this.Point=NPoint1+offset;
					}
				}else if(g.Data is int){
					int i=(int)g.Data;
					this.Points[i].MovePoint(offset.X,offset.Y);
				}

			}
		}
		
		
		
		 /// <summary>
		 /// Returns the text of the first IText entity found at the point, or null when there is no
		 /// document or no match. The callback accepts only that first one.
		 /// </summary>
		 string PointSele(Grand.Point3d pt) {
			if (this.Doc()==null) {
				return null;
			}
			var doc=(SnowDraw)Doc();
			string txt=null;
			
			Func<Snow.Entity,bool> fun=(et)=>{
				if(txt==null && et is IText){
					txt=((IText)et).Text;
					return true;
				}
				return false;
			};
			

			doc.SeleEntityFun(doc.FormPoint(pt),fun);
			return txt;
		}

		/// <summary>
		/// 坐标变换
		/// </summary>
		/// <param name="m"></param>
		public override void Transform(Grand.Matrax3d m)
		{
            for (int i = 0; i < Points.Length; i++) {
				Points[i].Transform(m);
			}
			NPoint1=NPoint1.Transform(m);
			NPoint2=NPoint2.Transform(m);
		}


		/// <summary>
		/// Applies edited text by tag. "JB" sets the grade and remark, and may also set the name
		/// when none exists. "N" sets the name. An int sets the segment override length. A tuple
		/// sets one split piece's length. The return value reports whether a change was flagged.
		/// </summary>
		public override bool ReceiveInput(string txt, object data)
		{
			if(data is string){
				string st=(string)data;
				if(st=="JB"){
					string xinName="";
					var flag=false;
					// With no name yet, a leading word followed by a space becomes the new name,
					// but only if a grade is also found.
					if(this.Name==""){
						var k0=txt.IndexOf(' ');
						if(k0>0){
							var xinName1=txt.Substring(0,k0).Trim();
							if(xinName1!=this.Name){
								xinName=xinName1;
								flag=true;
							}
							txt=txt.Substring(k0+1);
						}
						
					}
					
					txt=Grand.JB.Replace(txt,true);

					var jbzj=SL_JB_ZJ.Extract(ref txt,true);
					if(flag && jbzj!=null){
						this.Name=xinName;
					}
					if(jbzj!=null){
						var strs=txt.Split('\n');
						// The second line of the remaining text, trimmed, becomes the remark; with
						// a single line the remark is cleared.
						var bastr=(strs!=null && strs.Length>1)?(BZText=strs[1].Trim()):"";
						if(BZText!=bastr){
							BZText=bastr;
							flag=true;
						}
					}
					if(jbzj!=null && jbzj!=JBZJ){
						
						this.JBZJ=(SL_JB_ZJ)jbzj;
						flag=true;
					}
					return flag;
				}else if(st=="N"){
					txt=txt.Trim();
					if(txt!=Name){
						this.Name=txt;
						return true;
					}
				}
				
			}else if(data is int){
				int i=(int)data;
				var len =Grand.SLength.Extract(ref txt, (int)UNTI, false)??SLength.ZERO;
				var sp =this.Points[i];
				var flag=false;
				// Zero clears the override. A new value is kept only if it differs from the
				// geometric length, exceeds 10 and differs from the current override.
				if(len==SLength.ZERO){
					if(sp.LEN!=SLength.ZERO){
						sp.LEN=0;
						flag=true;
					}
				}else if(len!=this.Length(i) && len.Min>10 && sp.LEN!=len){
					sp.LEN=len;
					flag=true;
				}
				Points[i]=sp;
				return flag;
			}else if(data is Tuple<int,int>){
				var t=(Tuple<int,int>)data;
				//上一段的长度
				var L1=0.0;
				// L1 is the segment length that marker fractions are measured against: LEN.Min
				// when overridden, otherwise geometric.
				if(Points[t.Item1].LEN==SLength.ZERO){
					L1=((Point2d)Points[t.Item1+1]-(Point2d)Points[t.Item1]).Length();
				}else{
					L1=Points[t.Item1].LEN.Min;
				}
				var ic=t.Item2;
				// A negative piece index means the last piece. Reversing makes that piece the
				// first one, measured from the far end, and the second Reverse undoes this.
				var adou=t.Item2<0;
				if(adou){
					Points[t.Item1].Reverse();
					ic=0;
				}
				
				var len =Grand.SLength.Extract(ref txt, (int)UNTI, false)??SLength.ZERO;
				// The typed length minus the adjacent markers' halves gives the gap to the
				// previous marker. Example: L1 3000, first marker with L2 50, typed 1000, gives
				// X=950/3000.
				var jlen=len.Min-Points[t.Item1].Jtous[ic].L2;
				if(ic>0){
					jlen-=Points[t.Item1].Jtous[ic-1].L2;
				}
				//上一段的长度
				var L1X=ic==0?0:(Points[t.Item1].Jtous[ic-1].X*L1);
				L1X+=jlen;
				//分段百分比
				
				Points[t.Item1].SetX(ic,L1X/L1,L1);
				if(adou){
					Points[t.Item1].Reverse();
				}
				return true;
			}
			return false;
		}
		
        /// <summary>
        /// Export writes the header fields and then reuses Draw1 to emit points, end names and
        /// lengths between Start and End.
        /// </summary>
        public void SendOut(Grand.BookOutput bk)
		{
			bk.Start();
			bk.SLJBZJ=this.JBZJ;
			bk.Name=this.Name;
			bk.BeiZhu=this.BZText;
			this.Draw1(bk);
			bk.End();
		}
		
		/// <summary>
		/// Returns true even when Inspect removes the new marker.
		/// </summary>
		bool AddJeTou(int k,JETOU j,double len)
		{
			var p=this.Points[k];
			if(p.Jtous==null){
				p.Jtous=new List<JETOU>(1);
			}
			
			p.Jtous.Add(j);
			p.Inspect(len);
			return true;
		}
		/// <summary>
		/// Snaps the point to the outline and splits only a straight segment, at least 100 from
		/// either end. Example: a 2000-long segment clicked 500 from its start gets a marker with X
		/// 0.25, type 1 and LEN 0.
		/// </summary>
		public bool AddJeTou(Grand.Point2d pf)
		{
			var pl=ToDbPolyline();
			int k=0;
			var pf2=pl.Lately(pf,out k);
			var p1=(PolyPoint)this.Points[k];
			var p2=(PolyPoint)this.Points[k+1];
			if(p1.C!=0)return false;
			var ve=(p2.Point()-p1.Point()).Normal();
			var len=ve*(p2.Point()-p1.Point());
			var len2=ve*(pf2-p1.Point());
			if(len2<100 || len2>len-100)return false;
			var j=new JETOU(len2/len,1,0);
			return AddJeTou(k,j,Points[k].LEN==SLength.ZERO?len:Points[k].LEN.Min);
		}
		
	}
}
