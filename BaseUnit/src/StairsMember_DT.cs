/*
 * Models a stair flight section as a stepped profile of _busl treads between a left and a right
 * support, with five reinforcement polylines, dimensions and editable labels. Jishan turns the
 * dimension arrays into outline points m_ps, bar polylines m_jps1 to m_jps5, label points m_txtps
 * and lengths _len. Draw, GetGripPoints and WriteSheet all read those arrays, so Jishan must run
 * first; Draw calls it only while m_ps is null. ReceiveInput and MoveGripPoints change fields and
 * then call Jishan again. WriteFiele and ReadFiele must keep the same field order, and ReadFiele
 * does not call Jishan.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Snow;
using Grand;
using System.Collections;
using System.Drawing;
using BaseLib;
using System.Linq;
using JB_ZJ_JJ = BaseLib.JB_ZJ_JJ;
namespace BaseUnit
{
    public class StairsMember_DT : Entity
    {
        /// <summary>
        /// Name drawn under the section and edited as id 19; ReceiveInput rejects blank text and
        /// stores it trimmed.
        /// </summary>
        string _name = "DT";//各构件属性
        /// <summary>
        /// Expression text passed to Exp.Eval with "d" bound to a bar spec's ZJ value; Jishan uses
        /// the integer result as the length i for bar tails. It is edited as id 18 and accepted
        /// only when the result with d = 10 is nonzero.
        /// </summary>
        string Lae = "35*d";
        /// <summary>
        /// Value shown beside the 保护层 label and used as the offset of the bars from the concrete
        /// edges. ReceiveInput keeps it in 10..50 and at most _TB[0] / 2.
        /// </summary>
        int _BF = 20;
        /// <summary>
        /// Count shown beside 构件数量. When it is above 1, the schedule appends "*" and this count to
        /// each bar count, and "&lt;count&gt;" to the name.
        /// </summary>
        int _jansl = 1;//几净

        /// <summary>
        /// Number of treads. The profile has _busl treads and _busl + 1 risers, so the default of
        /// 13 gives 14 risers.
        /// </summary>
        int _busl = 13;
        /// <summary>
        /// [0] is tread width, [1] is riser height, and [2] and [3] are the flat widths left and
        /// right of the steps. The values are float because inputs for ids 13 and 14 accept
        /// decimals.
        /// </summary>
        float[] _BU = {280,150,600,600};
        /// <summary>
        /// [0] and [1] are the width and height of the left support below m_ps[10]. [2] is the
        /// width of the right support and [3] is its depth below the top corner m_ps[6].
        /// </summary>
        int[] _LW = { 200, 400, 200, 400 };
        /// <summary>
        /// [0] and [2] are the thicknesses at the left and right ends, and [1] is the slab
        /// thickness square to the slope. [3] is the slab width that WriteSheet counts bars across;
        /// only [3] may exceed 500 when edited.
        /// </summary>
        int[] _TB ={120,120,120,1500};
        /// <summary>
        /// [0] holds the bottom bars, [1] the top bars and [2] the distribution bars, matching the
        /// labels drawn with edit ids 15 to 17.
        /// </summary>
        JB_ZJ_JJ[] _GJ ={"C10@150","C10@150","C8@200"};
     


        /// <summary>
        /// Insertion point. Draw translates to it, so all other coordinates are local, with m_ps[0]
        /// at the origin.
        /// </summary>
        Point2d _point;
        /// <summary>
        /// Flag bits stored as one byte: bit 0 is is_tong and bit 1 is is_slide. Each setter clears
        /// only its own bit before setting it, so the other flag is kept.
        /// </summary>
        int m_tong;
        bool is_tong { get { return (m_tong & 1) == 1; } set { m_tong = (m_tong & ~1) | (value ? 1 : 0); } }
        bool is_slide { get { return (m_tong & 2) == 2; } set { m_tong = (m_tong & ~2) | (value ? 2 : 0); } }
        /// <summary>
        /// Eleven outline points built by Jishan; their index order does not follow the drawing
        /// order (m_ps[9] and m_ps[10] belong to the left end).
        /// </summary>
        Point2d[] m_ps;
        Point2d[] m_jps1, m_jps2, m_jps3, m_jps4, m_jps5;
        /// <summary>
        /// Angle of the slope direction, used to rotate the length labels on sloped segments.
        /// </summary>
        double _angle;
        Point2d[] m_txtps;
        /// <summary>
        /// Seven bar segment lengths from UtilityB.GetLen_1, each drawn at the m_txtps point with
        /// the same index.
        /// </summary>
        int[] _len;

        public override void WriteFiele(Snow.SnowFile f)
        {
            base.WriteFiele(f);
            // Leading 16-bit zero that ReadFiele reads and discards, so both methods must keep it.
            f.WriteInt16(0);
            f.WritePoint2d(_point);
            f.WriteString(_name);
            f.WriteString(Lae);
            // Only the low byte of m_tong is stored; it holds both flag bits.
            f.WriteByte((byte)m_tong);
            f.WriteInt32(_jansl);
            f.WriteInt32(_busl);
            f.WriteInt32(_BF);
            f.WriteInt32(_LW[0]); f.WriteInt32(_LW[1]); f.WriteInt32(_LW[2]); f.WriteInt32(_LW[3]);
            f.WriteInt32(_TB[0]); f.WriteInt32(_TB[1]); f.WriteInt32(_TB[2]); f.WriteInt32(_TB[3]);
            f.WriteFloat(_BU[0]); f.WriteFloat(_BU[1]); f.WriteFloat(_BU[2]); f.WriteFloat(_BU[3]);
            // Each bar spec writes itself, and ReadFiele reads the specs back with JB_ZJ_JJ.Read
            // in the same order.
            _GJ[0].Write(f);
            _GJ[1].Write(f);
            _GJ[2].Write(f);

        }
        /// <summary>
        /// Reads fields in exactly the order WriteFiele writes them and fills the existing arrays
        /// in place. m_ps is left as it was, and Draw rebuilds it only when it is still null.
        /// </summary>
        public override void ReadFiele(Snow.SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadInt16();
            _point = f.ReadPoint2d();
            _name =f.ReadString();
            Lae=f.ReadString();
            m_tong = f.ReadByte();
            _jansl=f.ReadInt32();
            _busl = f.ReadInt32();
            _BF=f.ReadInt32();
            _LW[0] = f.ReadInt32(); _LW[1] = f.ReadInt32(); _LW[2] = f.ReadInt32(); _LW[3] = f.ReadInt32();
            _TB[0] = f.ReadInt32(); _TB[1] = f.ReadInt32(); _TB[2] = f.ReadInt32(); _TB[3] = f.ReadInt32();
            _BU[0] = f.ReadFloat(); _BU[1] = f.ReadFloat(); _BU[2] = f.ReadFloat(); _BU[3] = f.ReadFloat();
            _GJ[0] = JB_ZJ_JJ.Read(f);
             _GJ[1] = JB_ZJ_JJ.Read(f);
             _GJ[2] = JB_ZJ_JJ.Read(f);
        }
        /// <summary>
        /// Horizontal run of the steps, tread width times tread count: 280 * 13 = 3640 with the
        /// defaults.
        /// </summary>
        float XLen { get { return _BU[0] * _busl; } }
        /// <summary>
        /// Vertical rise, riser height times _busl + 1 risers: 150 * 14 = 2100 with the defaults.
        /// </summary>
        float YLen { get { return _BU[1] * (_busl + 1); } }
        /// <summary>
        /// Unit vector along the nosing line, taken from tread width and riser height; for the
        /// defaults it points along (280, 150).
        /// </summary>
        Vector2d Vector { get { return new Vector2d(_BU[0], _BU[1]).Normal();} }
        public override void Draw(Geometry g)
        {
            // Geometry is built lazily here; after that, edits rebuild it through ReceiveInput and
            // MoveGripPoints.
            if (m_ps == null) Jishan();
            DimType dt=new DimType();
            dt.ArrowType = 1;
            dt.TextHeight=100;
            dt.ArrowSize=50;

            double ang = Math.PI / 2;
            g.PushMatrix();
            try
            {
                // Everything below is drawn relative to _point. PopMatrix comes after the try, so
                // the transform is restored even when the catch swallows a failure.
                g.Translated(_point.To3d());
                double X= m_ps[9].X;
                double Y= m_ps[9].Y;
                // Starts at m_ps[9] and draws a riser then a tread on each pass. After the loop, X
                // equals m_ps[8].X, and the extra riser drawn next reaches m_ps[6].Y.
                for (int i = 0; i < _busl; i++)
                {
                    g.DrawLine(X, Y, X,Y+_BU[1]);
                    Y += _BU[1];

                    g.DrawLine(X, Y, X+_BU[0],Y);
                    X += _BU[0];
                }
                g.DrawLine(X, Y, X, Y + _BU[1]);
                // Right support outline, drawn from p, which lies _LW[2] to the right of the top
                // corner m_ps[6]. The dimension here carries edit id 7 for _TB[2].
                Point2d p = m_ps[6] + Vector2d.XAxis * _LW[2];

                g.DrawLine(m_ps[8], p+ Vector2d.XAxis * _LW[2]);
                g.EditText(7);
                Geometry.DrawRotatedDim(g, dt, p, new Point2d(p .X, p .Y- _TB[2]),new Point2d(p.X+200, p.Y - _TB[2]), null, ang);
                p -= Vector2d.YAxis * _TB[2];
                g.DrawLine(p, p + Vector2d.XAxis * _LW[2]);
                g.DrawLine(p, m_ps[5]+ Vector2d.XAxis * _LW[2]);
                g.DrawLine(m_ps[5], m_ps[5] + Vector2d.XAxis * _LW[2]);

                // Slab soffit: m_ps[0] up to m_ps[1], across to m_ps[2], up the slope to m_ps[3],
                // across to m_ps[4], then down to m_ps[5].
                g.DrawLine(m_ps[4], m_ps[5]);
                g.DrawLine(m_ps[0], m_ps[1]);
                g.DrawLine(m_ps[1], m_ps[2]);
                g.DrawLine(m_ps[2], m_ps[3]);
                g.DrawLine(m_ps[3], m_ps[4]);

                // Left support outline. p ends at x = -_LW[0] and at the height of m_ps[1], which
                // is _TB[0] below m_ps[10].
                p = m_ps[10]- Vector2d.XAxis * _LW[0];
                g.DrawLine(m_ps[9],p- Vector2d.XAxis * _LW[0]);
                p -= Vector2d.YAxis * _TB[0];
                // The left end is drawn differently with is_slide: p is joined to m_ps[1] and a
                // vertical of _TB[0] is drawn up from p.
                if (is_slide)
                {
                    g.DrawLine(p - Vector2d.XAxis * _LW[0],m_ps[0] - Vector2d.XAxis * _LW[0]);
                    g.DrawLine(p, m_ps[1]);
                    g.DrawLine(p, p+Vector2d.YAxis*_TB[0]);

                }
                else
                {
                    g.DrawLine(p, p- Vector2d.XAxis * _LW[0]);
                    g.DrawLine(p, m_ps[0]- Vector2d.XAxis * _LW[0]);
                }
                g.DrawLine(m_ps[0], m_ps[0] - Vector2d.XAxis * _LW[0]);

                // Horizontal dimensions sit 100 below the origin, with text 300 below. The
                // EditText ids are the flags ReceiveInput maps back: 1 is _LW[0], 9 is _BU[2], 13
                // is the treads, 10 is _BU[3] and 3 is _LW[2].
                g.EditText(1);
                Geometry.DrawRotatedDim(g, dt, new Point2d(-_LW[0],-100), new Point2d(m_ps[0].X , -100),
                    new Point2d(m_ps[0].X, -300),
                    null,
                    0);
                g.EditText(9);
                Geometry.DrawRotatedDim(g, dt,new Point2d(m_ps[0].X, -100), new Point2d(m_ps[9].X, -100),
                    new Point2d(m_ps[9].X, -300),
                    null,
                    0);

                g.EditText(13);
                // The text override shows a formula such as "280x13=3640", in the same "AxB" form
                // that id 13 parses.
                Geometry.DrawRotatedDim(g, dt, new Point2d(m_ps[9].X, -100), new Point2d(m_ps[8].X, -100),
                    new Point2d(m_ps[8].X, -300),
                    _BU[0].ToString() + "x" + _busl.ToString() + "=" + XLen.ToString(), 
                    0);
                g.EditText(10);
                Geometry.DrawRotatedDim(g, dt,new Point2d(m_ps[8].X, -100), new Point2d(m_ps[6].X, -100),
                    new Point2d(m_ps[6].X, -300),
                    null,
                    0);
                g.EditText(3);
                Geometry.DrawRotatedDim(g, dt,new Point2d(m_ps[6].X, -100), new Point2d(m_ps[6].X + _LW[2], -100),
                    new Point2d(m_ps[6].X + _LW[2], -300), 
                    null,
                    0);

                // Left vertical dimensions sit 100 outside the left support: id 2 is _LW[1] and id
                // 14 is the risers.
                double gx = m_ps[0].X - _LW[0] - 100;

                g.EditText(2);
                Geometry.DrawRotatedDim(g, dt, new Point2d(gx, m_ps[0].Y), new Point2d(gx, m_ps[10].Y),
                    new Point2d(gx - 300, m_ps[10].Y),
                    null,
                    ang);

                g.EditText(14);
                // Shows text such as "150x14=2100"; entering that form back sets _busl to 14 - 1.
                Geometry.DrawRotatedDim(g, dt, new Point2d(gx, m_ps[10].Y), new Point2d(gx, m_ps[6].Y),
                    new Point2d(gx - 300, m_ps[6].Y),
                    _BU[1].ToString() + "x" + (_busl + 1).ToString() + "=" + YLen.ToString(),
                    ang);

                // Right vertical dimension for _LW[3], with id 4.
                gx = m_ps[5].X + _LW[2] + 100;

                g.EditText(4);
                Geometry.DrawRotatedDim(g, dt, new Point2d(gx, m_ps[5].Y), new Point2d(gx, m_ps[6].Y),
                    new Point2d(gx + 300, m_ps[6].Y),
                    null,
                    ang);

                // Id 5 dimensions _TB[0], from m_ps[1] up to m_ps[10].
                gx = -_LW[0] - 100;
                g.EditText(5);
                Geometry.DrawRotatedDim(g, dt, new Point2d(gx, m_ps[1].Y), new Point2d(gx, m_ps[10].Y),
                    new Point2d(gx - 100, m_ps[10].Y),
                    null,
                    ang);
                // Bars are drawn in red and the previous colour is restored afterwards. m_jps5 and
                // its label are skipped when either flag is set, because Jishan has then merged
                // m_jps5 into m_jps4.
                Color c = g.GetColor();
                g.SetColor(255, 0, 0);
                g.DrawPolyline(m_jps1, 10, false);

                g.DrawPolyline(m_jps2, 10, false);
                g.DrawPolyline(m_jps3, 10, false);
                g.DrawPolyline(m_jps4, 10, false);
                if (!is_tong&& !is_slide) g.DrawPolyline(m_jps5, 10, false);


                // Labels 1, 4 and 5 are rotated by _angle because their segments run along the
                // slope.
                g.DrawString(_len[0].ToString(), m_txtps[0].To3d(), 100, 0, 0.7, 9);

                g.DrawString(_len[1].ToString(), m_txtps[1].To3d(), 100, _angle, 0.7, 9);
                g.DrawString(_len[2].ToString(), m_txtps[2].To3d(), 100, 0, 0.7, 9);

                g.DrawString(_len[3].ToString(), m_txtps[3].To3d(), 100, 0, 0.7);
                g.DrawString(_len[4].ToString(), m_txtps[4].To3d(), 100,_angle, 0.7);
                if (!is_tong && !is_slide) g.DrawString(_len[5].ToString(), m_txtps[5].To3d(), 100, _angle, 0.7);
                g.DrawString(_len[6].ToString(), m_txtps[6].To3d(), 100, 0, 0.7);
                g.SetColor(c);

                ////////////文字标注
                p = new Point2d( 150, m_ps[6].Y - 150);
                // Five stacked labels 180 apart. Each caption is drawn, then EditText sets the id
                // for the value drawn at the same point: 6 is _TB[1], 8 is _TB[3], and 15 to 17
                // are the bar specs.
                g.DrawString("板厚:", p.To3d(), 150, 0, 0.9, 2);
                g.EditText(6);
                g.DrawString(_TB[1].ToString(), p.To3d(), 150, 0, 0.7, 0);

                p.Y = p.Y - 180;
                g.DrawString("板宽:", p.To3d(), 150, 0, 0.9, 2);
                g.EditText(8);
                g.DrawString(_TB[3].ToString(), p.To3d(), 150, 0, 0.7, 0);


                p.Y = p.Y - 180;
                g.DrawString("底筋:", p.To3d(), 150, 0, 0.9, 2);
                g.EditText(15);
                g.DrawString(_GJ[0].RepString, p.To3d(), 150, 0, 0.7, 0);

                p.Y = p.Y - 180;
                g.DrawString("盖筋:", p.To3d(), 150, 0, 0.9, 2);
                g.EditText(16);
                g.DrawString(_GJ[1].RepString, p.To3d(), 150, 0, 0.7, 0);

                p.Y = p.Y - 180;
                g.DrawString("分布筋:", p.To3d(), 150, 0, 0.9, 2);
                g.EditText(17);
                g.DrawString(_GJ[2].RepString, p.To3d(), 150, 0, 0.7, 0);

                // Name and totals are centred over the full width XLen + _BU[2] + _BU[3], at y =
                // -600 below the dimensions.
                X = (XLen+_BU[2]+_BU[3]) / 2;
                Y = -600;
                g.EditText(19);
                g.DrawString(_name, new Point3d(X, Y, 0), 200, 0, 1, 1);
                Y -= 150;
                g.DrawString("构件数量：", new Point3d(X - 500, Y, 0), 100, 0, 1, 2);
                g.EditText(11);
                g.DrawString(_jansl.ToString(), new Point3d(X - 500, Y, 0), 100, 0,1, 0);
                
                g.DrawString("保护层：",new Point3d(X, Y, 0), 100, 0, 1, 2);
                g.EditText(12);
                g.DrawString(_BF.ToString(), new Point3d(X, Y, 0), 100, 0, 1, 0);
                g.DrawString("锚固长度：", new Point3d(X + 700, Y, 0), 100, 0, 1, 2);
                g.EditText(18);
                g.DrawString(Lae, new Point3d(X + 700, Y, 0), 100, 0, 1, 0);


            }
            catch { }
            g.PopMatrix();
        }

        /// <summary>
        /// Maps the edit id in data back to one field. Out-of-range input returns false before any
        /// field changes, and unknown ids also return false. Accepted input rebuilds the geometry.
        /// </summary>
        public override bool ReceiveInput(string txt,object data)
        {
            // data must be a boxed int; any other type makes this cast throw.
            int flag = (int)data;
            if (flag > 0 && flag < 13)
            {
                // For ids 1 to 12 the sign is dropped and the value is truncated to an int.
                int num = (int)Math.Abs(Text.Val(txt));
                if (flag < 5)
                {
                    if (num < 100) return false;
                    _LW[flag - 1] = num;
                }
                else if (flag < 9)
                {
                    // _TB[3] (id 8) has no upper bound; the other thicknesses must be between 50
                    // and 500.
                    if (num<50 || flag !=8 && num > 500) return false;
                    _TB[flag - 5] = num;
                }
                else if (flag < 11)
                {
                    if (num < 50) return false;
                    // Ids 9 and 10 map to _BU[2] and _BU[3] through flag - 7.
                    _BU[flag - 7] = num;
                }
                else if (flag ==11)
                {
                    if (num < 1) return false;
                    _jansl = num;
                }
                else if (flag ==12)
                {
                    // With _TB[0] = 120 the allowed range is 10..50; with _TB[0] = 60 the limit
                    // drops to 30.
                    if (num < 10 || num > 50 || num>_TB[0]/2) return false;
                    _BF = num;
                }
                
            }
            else if (flag ==13 || flag==14)
            {
                // Accepts "AxB" with x, X or * and optional spaces, where A may have decimals;
                // only the first match is used.
                string reg = @"(?<A>\d+(\.\d+)?)\s*[xX*]\s*(?<B>\d+)";
                if (!Regex.IsMatch(txt, reg)) return false;
                Match m = Regex.Match(txt, reg);
                float x = (float)Text.Val(m.Groups["A"].Value);
                int y = (int)Text.Val(m.Groups["B"].Value);
                // A must be in 20..1000 and B in 2..50. B counts treads for id 13 and risers for
                // id 14.
                if ((x > 1000 || x < 20 || y > 50 || y < 2)) return false;
                if (flag == 13)
                {
                    _BU[0] = x; _busl = y;
                }
                else
                {
                    // There is one more riser than _busl, so "150x14" gives _busl = 13.
                    _BU[1] = x; _busl = y -1;
                }

            }
            else if (flag > 14 && flag < 18)
            {
                // Leading spaces are removed before JB.Replace and JB_ZJ_JJ.Extract run. A null
                // result rejects the input; ids 15 to 17 map to _GJ[0] to _GJ[2].
                txt = txt.TrimStart ();
                txt = JB.Replace(txt, true);
                JB_ZJ_JJ? gj = JB_ZJ_JJ.Extract(ref txt, false);
                if (gj == null) return false;
                _GJ[flag - 15] = gj.Value;
            }
            else if (flag ==19)
            {
                if (string.IsNullOrWhiteSpace(txt)) return false;
                _name = txt.Trim();
            }else if (flag==18)
            {
                // The expression is only test-evaluated here with d = 10. The text itself is
                // stored, and Jishan evaluates it again for each bar spec.
                int num = (int)Exp.Eval(txt, false,"d",10);
                if (num == 0) return false;
                Lae = txt.Trim();
            }
            else return false;
            // Every accepted edit rebuilds all derived geometry.
            Jishan();
            return true;
        }
        public override void GetGripPoints(List<Grip> grips)
        {
            // Two check boxes: data 2 toggles is_tong and sits under the text labels, and data 3
            // toggles is_slide near the left support. Their positions read m_ps, so Jishan must
            // have run.
            CheckBoxGrip g1 = new CheckBoxGrip(new Point2d(_point.X + 150, _point.Y + m_ps[6].Y - 150 - 900), "盖筋通长", 100, is_tong, 2, false);
            grips.Add(g1);
            CheckBoxGrip g2 = new CheckBoxGrip(new Point2d(_point.X - _LW[0], _point.Y +_LW[1]+200), "滑动支座", 100, is_slide, 3, false);
            grips.Add(g2);
        }
        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            // Only check box grips react, and offset is ignored. Data values other than 2 and 3
            // change nothing.
            if (g is CheckBoxGrip)
            {
                CheckBoxGrip b = g as CheckBoxGrip;
                if ((int)b.Data == 2)
                {
                    is_tong = b.Checked;
                    Jishan();
                }else if ((int)b.Data==3)
                {
                    is_slide = b.Checked;
                    Jishan();
                }
            }
        }
        /// <summary>
        /// Rebuilds the outline, the bars, the label points and the lengths, in that order, because
        /// each step uses points from the ones before it.
        /// </summary>
        void Jishan()
        {
            
            // Defaults give m_ps[1] = (0,280), m_ps[10] = (0,400), m_ps[9] = (600,400), m_ps[6] =
            // (4840,2500), m_ps[8] = (4240,2500), m_ps[7] = (4520,2500), m_ps[4] = (4840,2380) and
            // m_ps[5] = (4840,2100).
            m_ps = new Point2d[11];
            Vector2d YX = Vector;
            Vector2d XY = YX.Rotate90();
            _angle = YX.Angle();
            m_ps[0] = Point2d.Zero;
            m_ps[1] = new Point2d(0, _LW[1] - _TB[0]);
            m_ps[10] = new Point2d(0,   _LW[1]);
            m_ps[9] = new Point2d(_BU[2],   _LW[1]);
            m_ps[6] = new Point2d(XLen + _BU[2] + _BU[3],   m_ps[10].Y+YLen);
            m_ps[8] = new Point2d(m_ps[6].X -_BU[3], m_ps[6].Y);
            m_ps[7] = new Point2d(m_ps[8].X + _BU[0], m_ps[6].Y);
            m_ps[4] = new Point2d(m_ps[6].X, m_ps[6].Y - _TB[2]);
            m_ps[5] = new Point2d(m_ps[6].X,   m_ps[6].Y - _LW[3]);


            // The soffit is the nosing line through m_ps[9], moved _TB[1] square to the slope.
            // Where it crosses the horizontals through m_ps[1] and m_ps[4] gives the soffit
            // corners m_ps[2] and m_ps[3].
            m_ps[2] = m_ps[9] - XY * _TB[1];
            m_ps[2] = new Line2d(m_ps[1], Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[2], YX));
            m_ps[3] = new Line2d(m_ps[4],Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[2], YX));


            // i is the anchorage length from Lae for the bottom bar spec. Tails below are i minus
            // the stretch already covered, never under 50.
            int i = (int)Exp.Eval(Lae, false, "d", _GJ[0].ZJ);
            Vector2d v = Vector2d.OffSet(new Vector2d(-1, 0), YX) * _BF;
            m_jps1 = new Point2d[4];
            // The first bottom bar starts _LW[0] / 2 + 25 into the left support, one cover above
            // the soffit, then runs along the slope offset by v.
            m_jps1[0] = new Point2d(m_ps[1].X - (_LW[0]) / 2-25, m_ps[1].Y + _BF);
            m_jps1[1] = m_ps[2] + v;
            m_jps1[2] = new Line2d(m_ps[3], Vector2d.XAxis).IntersectPoint(new Line2d(m_jps1[1], YX));
            m_jps1[3] = new Line2d(new Point2d(0, m_ps[6].Y - _BF-10), Vector2d.XAxis).IntersectPoint(new Line2d(m_jps1[1], YX));

            // len is the sloped distance between the level of m_ps[3] and just below the top. The
            // upper point replaces m_jps1[2] and the horizontal tail becomes max(i - len, 50); for
            // example, i = 350 and len = 120 give a tail of 230, and len = 400 gives 50.
            Vector2d vlx = m_jps1[2] - m_jps1[3];//水平段长度验证
            int len = (int)vlx.Length();
            m_jps1[2] = m_jps1[3];

            m_jps1[3] = m_jps1[2] + Vector2d.XAxis * Math.Max(i - len, 50);

            if (is_slide)
            {
                // With is_slide, the bar starts one cover inside the outer edge of the left
                // support instead.
                m_jps1[0] = new Point2d(m_ps[1].X - _LW[0]+_BF, m_ps[1].Y + _BF);
            }
            m_jps2 = new Point2d[3];
            // The second bottom bar starts halfway into the right support plus 25, at cover
            // height. It runs left to the slope-parallel line near m_ps[7], then turns down the
            // slope for max(i - len, 50).
            m_jps2[0] = new Point2d(m_ps[4].X + (_LW[2]) / 2 + 25, m_ps[4].Y + _BF);
            m_jps2[1] = new Line2d(m_jps2[0], Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[2], YX));
            m_jps2[2] = new Line2d(m_jps2[0], Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[7] - XY * (_BF + 10), YX));
            vlx = m_jps2[1] - m_jps2[2];//水平段长度验证
            len = (int)vlx.Length();
            m_jps2[1] = m_jps2[2];
            m_jps2[2] = m_jps2[1] - YX * Math.Max(i - len, 50);
            if (is_slide)
            {
                // When i exceeds _LW[2] - 10, the bar starts one cover from the outer edge and
                // gets a vertical leg of max(50, i - (_LW[2] - _BF - 10)), making four points.
                // Otherwise it starts i into the support.
                if (i > _LW[2] - 10)
                {
                    m_jps2[0] = new Point2d(m_ps[4].X + _LW[2] - _BF - 10, m_ps[4].Y + _BF);

                    int k = Math.Max(50, i - (_LW[2] - _BF - 10));
                    m_jps2 = new Point2d[] { m_jps2[0] - Vector2d.YAxis*k, m_jps2[0], m_jps2[1], m_jps2[2] };
                }
                else
                    m_jps2[0] = new Point2d(m_ps[4].X + i, m_ps[4].Y + _BF);
            }
            // Top bars use the same Lae, evaluated with _GJ[1].ZJ.
            i = (int)Exp.Eval(Lae, false, "d", _GJ[1].ZJ);
            //底筋完成


            m_jps3 = new Point2d[4];
            // The lower top bar at the left has its corner two covers in from the support edge and
            // one cover below the top. Its downward leg is 15 times _GJ[1].ZJ, clamped so it stops
            // at y = 0.
            m_jps3[1] = new Point2d(m_ps[10].X - _LW[0] + _BF*2, m_ps[10].Y - _BF);
            m_jps3[0] = m_jps3[1] - Vector2d.YAxis * (_GJ[1].ZJ*15);
            if (m_jps3[0].Y < 0) m_jps3[0].Y = 0;
            // The bar keeps the crossing with the line near the soffit, then extends up the slope
            // by max(i - len, 50).
            m_jps3[2] = new Line2d(m_jps3[1], Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[9] - XY * _BF, YX));
            m_jps3[3] = new Line2d(m_jps3[1], Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[2] + XY * (_BF + 10), YX));
            vlx = m_jps3[2] - m_jps3[3];//水平段长度验证
            len = (int)vlx.Length();
            m_jps3[2] = m_jps3[3];
            m_jps3[3] = m_jps3[2] + YX * Math.Max(i - len, 50);
            if (is_slide)
            {
                // With is_slide, the corner moves to one cover from the edge and the leg spans
                // _TB[0] minus two covers.
                m_jps3[1] = new Point2d(m_ps[10].X - _LW[0] +_BF, m_ps[10].Y - _BF);
                m_jps3[0] = m_jps3[1] - Vector2d.YAxis * (_TB[0]-_BF*2);
            }

            // The hook position is the larger of a quarter of the full width and _BU[2] plus a
            // fifth of XLen; the defaults give max(1210, 1328) = 1328.
            len = (int)Math.Max((_BU[2] + _BU[3] + XLen) / 4, _BU[2] + XLen / 5);
            m_jps4 = new Point2d[4];
            // The upper top bar at the left has its hook at x = len, one cover inside the nosing
            // line, turned square to the slope by _TB[1] - 2 * _BF. It runs down the slope to the
            // level m_ps[2].Y + _BF + 10, then takes a leftward tail of max(i - len, 50).
            m_jps4[1] = new Line2d(new Point2d(len, 0), Vector2d.YAxis).IntersectPoint(new Line2d(m_ps[9] - XY * _BF, YX));
            m_jps4[0] = m_jps4[1] - XY * (_TB[1] - _BF * 2);
            m_jps4[2] = new Line2d(m_ps[9], Vector2d.XAxis).IntersectPoint(new Line2d(m_jps4[1], YX));
            m_jps4[3] = new Line2d(new Point2d(0, m_ps[2].Y + _BF + 10), Vector2d.XAxis).IntersectPoint(new Line2d(m_jps4[1], YX));
            vlx = m_jps4[2] - m_jps4[3];//水平段长度验证
            len = (int)vlx.Length();
            m_jps4[2] = m_jps4[3];


            m_jps4[3] = m_jps4[2] - Vector2d.XAxis * Math.Max(i - len, 50);
            // The right-hand hook uses the mirror rule: the larger of a quarter of the full width
            // and _BU[3] plus a fifth of XLen.
            len = (int)Math.Max((_BU[2] + _BU[3] + XLen) / 4, _BU[3] + XLen / 5);
            m_jps5 = new Point2d[5];
            // The upper top bar at the right runs from its hook up the slope to m_ps[7] offset by
            // v, across to two covers inside the right support edge, then down 15 times _GJ[1].ZJ.
            m_jps5[2] = m_ps[7] - v;
            m_jps5[1] = new Line2d(new Point2d(m_ps[6].X - len, 0), Vector2d.YAxis).IntersectPoint(new Line2d(m_jps5[2], YX));
            m_jps5[0] = m_jps5[1] - XY * (_TB[1] - _BF * 2);
            m_jps5[3] = new Point2d(m_ps[6].X + _LW[2] - _BF*2, m_ps[6].Y - _BF);
            m_jps5[4] = m_jps5[3] - Vector2d.YAxis * (_GJ[1].ZJ * 15);

            // Label points are segment midpoints pushed _BF + 10 off the bar, vertically for flat
            // segments and square to the slope for sloped ones.
            m_txtps = new Point2d[7];

            m_txtps[0] = m_jps1[0].Mid(m_jps1[1]);
            m_txtps[1] = m_jps1[1].Mid(m_jps1[2]);
            m_txtps[2] = m_jps2[0].Mid(m_jps2[1]);
            // A four-point m_jps2 from the is_slide case holds its horizontal segment at indices 1
            // and 2.
            if (m_jps2.Length > 3) m_txtps[2] = m_jps2[1].Mid(m_jps2[2]);
            m_txtps[3] = m_jps3[1].Mid(m_jps3[2]);
            m_txtps[4] = m_jps4[1].Mid(m_jps4[2]);
            m_txtps[5] = m_jps5[1].Mid(m_jps5[2]);
            m_txtps[6] = m_jps5[2].Mid(m_jps5[3]);

            m_txtps[0] -= Vector2d.YAxis * (_BF + 10);
            m_txtps[1] -= XY * (_BF + 10);
            m_txtps[2] -= Vector2d.YAxis * (_BF + 10);
            m_txtps[3] += Vector2d.YAxis * (_BF + 10);

            m_txtps[4] += XY * (_BF + 10);
            m_txtps[5] += XY * (_BF + 10);
            m_txtps[6] += Vector2d.YAxis * (_BF + 10);
            _len = new int[7];


            _len[0] = UtilityB.GetLen_1((m_jps1[0] - m_jps1[1]).Length (),true );
            _len[1] = UtilityB.GetLen_1((m_jps1[1] - m_jps1[2]).Length (), true);
            _len[2] = UtilityB.GetLen_1((m_jps2[0] - m_jps2[1]).Length (), true);
             if (m_jps2.Length > 3)
                _len[2] = UtilityB.GetLen_1((m_jps2[1] - m_jps2[2]).Length (), true);
            _len[3] = UtilityB.GetLen_1((m_jps3[1] - m_jps3[2]).Length (), true);
            _len[4] = UtilityB.GetLen_1((m_jps4[1] - m_jps4[2]).Length (), true);
            _len[5] = UtilityB.GetLen_1((m_jps5[1] - m_jps5[2]).Length (), true);
            _len[6] = UtilityB.GetLen_1((m_jps5[2] - m_jps5[3]).Length (), true);
            // With either flag set, m_jps4 becomes one continuous bar: its tail and end (indices 3
            // and 2), then m_jps5 from index 2 onward. The hooks m_jps4[0..1] and m_jps5[0..1] are
            // dropped, and label and length 4 then span m_jps4[2] to m_jps5[2].
            if (is_tong||is_slide)
            {
                List<Point2d> ps = new List<Point2d>();
                for (int j = m_jps4.Length - 1; j > 1; j--) ps.Add(m_jps4[j]);
                m_txtps[4] = ps.Last().Mid(m_jps5[2]);
                m_txtps[4] += XY * (_BF + 10);
                _len[4] = UtilityB.GetLen_1((ps.Last()- m_jps5[2]).Length(), true);
                for (int j = 2; j < m_jps5.Length; j++) ps.Add(m_jps5[j]);
                m_jps4 = ps.ToArray();
            }
        }
        /// <summary>
        /// Builds one schedule entry from a polyline. It holds a text row with count and note, the
        /// points relative to their bounding box with Y negated (two slots each), the segment
        /// lengths from UtilityB.GetLen_1, and a fixed {"0"}.
        /// </summary>
        ArrayList getJing(Point2d[] ps, JB_ZJ_JJ jb,int sl, string bz)
        {

            Bound2d b = new Bound2d(ps);
            int[] tdm = new int[ps.Length * 2];
            string[] gc = new string[ps.Length - 1];
            int j = 0;
            for (int i = 0; i < ps.Length; i++)
            {
                tdm[j++] = (int)(ps[i].X - b.X1);
                tdm[j++] = -(int)(ps[i].Y - b.Y1);

                if (i > 0)
                    gc[i - 1] = UtilityB.GetLen_1((ps[i] - ps[i - 1]).Length(), true).ToString();
            }
            // The count text is sl alone, or "12*3" when sl is 12 and _jansl is 3. The first slot
            // is left empty, and WriteSheet fills the name into the first entry only.
            return new ArrayList { new string[] { "", "CAD",
                "", jb.JBZJ.ToString (),sl+(_jansl>1?"*"+_jansl:""),bz,
                ""},
                 tdm,
                 gc,
                new string[]{"0"}
            };
        }
        /// <summary>
        /// Lists the two bottom bars, the top bars and one distribution bar row. It reads Jishan's
        /// arrays without rebuilding them.
        /// </summary>
        public List<object> WriteSheet()
        {
             List<object> jss = new List<object>();
            
            


            ////算底筋根数
            int len = _TB[3] - _BF * 2;
            // Counts bars across the slab width _TB[3] minus two covers, at the bar spacing, using
            // UtilityB.GetSL with 0.3.
            int sl = UtilityB.GetSL(len, (int)_GJ[0].JJ, 0.3);

            ArrayList ajg = getJing(m_jps1, _GJ[0], sl, "底筋@" + _GJ[0].JJ.ToString());
            ((string[])ajg[0])[0] = _name + (_jansl > 1 ? "<" + _jansl + ">" : "");
            jss.Add(ajg);
            jss.Add(getJing(m_jps2, _GJ[0], sl, "底筋@" + _GJ[0].JJ.ToString()));
            /////////盖筋
            sl = UtilityB.GetSL(len, (int)_GJ[1].JJ, 0.3);
            jss.Add(getJing(m_jps3, _GJ[1], sl, "下盖筋@" + _GJ[1].JJ.ToString()));
            // When either flag is set, the merged m_jps4 is noted 上, since m_jps5 is then part of
            // it and is not listed separately.
            jss.Add(getJing(m_jps4, _GJ[1], sl, (is_tong||is_slide?"上":"下")+"盖筋@" + _GJ[1].JJ.ToString()));
            if (!is_tong&& !is_slide)
                jss.Add(getJing(m_jps5, _GJ[1], sl, "上盖筋@" + _GJ[1].JJ.ToString()));
            ////求分布筋根数
            int xx;
            // The distribution count sums GetSL over each flat or sloped run, each shortened by
            // 50: the bottom runs m_ps[1]-m_ps[2], m_ps[2]-m_ps[3] and m_ps[3]-m_ps[4], and the
            // top runs m_ps[9]-m_ps[10] and m_ps[6]-m_ps[7]. With is_slide, the left runs grow by
            // _LW[0] - _BF.
            Vector2d v = m_ps[1] - m_ps[2];
            xx = (int)v.Length();
            if (is_slide) xx += _LW[0] - _BF;
            sl = UtilityB.GetSL(xx - 50, (int)_GJ[2].JJ, 0.3);

            v = m_ps[2] - m_ps[3];
            xx = (int)v.Length();
            sl += UtilityB.GetSL(xx - 50, (int)_GJ[2].JJ, 0.3);


            v = m_ps[3] - m_ps[4];
            xx = (int)v.Length();
            sl += UtilityB.GetSL(xx - 50, (int)_GJ[2].JJ, 0.3);
            v = m_ps[9] - m_ps[10];
            xx = (int)v.Length();
            if (is_slide) xx += _LW[0] - _BF;
            sl += UtilityB.GetSL(xx - 50, (int)_GJ[2].JJ, 0.3);

            v = m_ps[6] - m_ps[7];
            xx = (int)v.Length();
            sl += UtilityB.GetSL(xx - 50, (int)_GJ[2].JJ, 0.3);
            // Without the flags, the two top bar stretches are counted; otherwise the whole nosing
            // line from m_ps[9] to m_ps[7] is counted.
            if (!is_tong&& !is_slide)
            {
                v = m_jps4[1] - m_ps[9];
                xx = (int)v.Length();
                sl += UtilityB.GetSL(xx - 50, (int)_GJ[2].JJ, 0.3);
                v = m_jps5[1] - m_ps[7];
                xx = (int)v.Length();
                sl += UtilityB.GetSL(xx - 50, (int)_GJ[2].JJ, 0.3);
            }
            else
            {
                v = m_ps[7] - m_ps[9];
                xx = (int)v.Length();
                sl += UtilityB.GetSL(xx - 50, (int)_GJ[2].JJ, 0.3);
            }

            // Counts above 4 are reduced by 4. The row uses the slab-width length len and the code
            // "10000".
            if (sl > 4) sl -= 4;
            jss.Add(new string[] { "","10000", len.ToString (),_GJ[2].JBZJ.ToString(),sl+(_jansl>1?"*"+_jansl:""), "分布筋@"+_GJ[2].JJ.ToString(),
                ""});
            return jss;
        }
        public override void Transform(Matrax3d m)
        {
            // Only the insertion point moves. Draw works relative to _point, so the profile keeps
            // its orientation under rotation.
            _point = _point.Transform(m);
        }

     


        /// <summary>
        /// Asks for an insertion point with a jig that shows the entity, stops on any status other
        /// than OK, then adds the entity inside a record.
        /// </summary>
        public static void __DrawStairsMember_DT(Editor e)
        {
            StairsMember_DT ent = new StairsMember_DT();
            PromptPointResult r1 = e.GetPoint("指插入点", new PlaceEntityJig(ent));
            if (r1.Status != PromptStatus.OK) return;
            ent._point = r1.Value.To2d();
            e.StartRecord(); e.AddEntity(ent, true);
            e.EndRecord();
        }
    }
}
