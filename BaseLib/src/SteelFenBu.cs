/*
 * A drawing entity that shows an identifier inside a circle with a multi-line rebar description
 * beside it. Text arrives through the constructor, ReceiveInput, Text or Text2, and each path runs
 * through SetString, so stored text holds only lines that match the count, grade, diameter and
 * length pattern, joined by '\n'. Draw renders both strings in a frame moved to inPoint and
 * rotated by angle. GetLiaoBiao reparses the stored lines into JianTu records, and WriteFiele and
 * ReadFiele must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.ComponentModel;
using Snow;
using Grand;

namespace BaseLib
{
    [SnowAttribute(IsOutBook= true )]
    public class SteelFenBu : Entity
    {
        // 插入点
        Point2d inPoint;
        /// <summary>
        /// bianhao stays trimmed and empty when unset; text stays empty or holds only normalized
        /// lines.
        /// </summary>
        string bianhao,text;
        /// <summary>
        /// Index 0 is the identifier height and index 1 the description height; the public setters
        /// keep both at 10 or more.
        /// </summary>
        int[] textHeight;
        /// <summary>
        /// Held in radians; Angle exposes it as whole degrees.
        /// </summary>
        double angle;
        #region 构造及辅助功能
        public SteelFenBu()
        {
            bianhao = "";
            text = "";
            textHeight = new int[2] { 200, 200 };
        }
        /// <summary>
        /// hao must not be null, because it is trimmed before anything else is done with it.
        /// </summary>
        public SteelFenBu(Point2d pt, double a, string hao,string txt)
        {
            bianhao = "";
            text = "";
            textHeight = new int[2] { 200, 200 };
             
            this.bianhao = hao.Trim();
            this.text = SetString( txt);
            
            this.inPoint = pt;
            this.angle = a;
        }
        /// <summary>
        /// Only the description is compared, so entities that differ in identifier, position,
        /// heights or angle still count as identical.
        /// </summary>
        public bool Identical(object e)
        { 
            if (e == null || !(e is SteelFenBu)) return false;
            SteelFenBu ee = (SteelFenBu)e;
            return ee.text == text;
        }

        #endregion

         
        string SetString(string v)
        {
            if (string.IsNullOrWhiteSpace(v)) return "";
             
            // Each line is kept only if it starts with count, grade (JB.Exp), diameter,
            // "-" and length. Anything after the length is dropped and the line is rebuilt without
            // spaces, so " 12 Φ 16- 3500 x" becomes "12Φ16-3500".
            string format = @"^\s*(?<Count>\d+)\s*(?<Ch1>" + JB.Exp + @")\s*(?<Diameter>\d+)-\s*(?<Len>\d+)";
            // 根据 format 校正 txt
            string[] vs = v.Split('\n');
            string txt = "";
            foreach (string s in vs)
            {
                if (Regex.IsMatch(s, format))
                {
                    Match m = Regex.Match(s, format);
                    // A line whose count or length capture is exactly "0" is dropped entirely.
                    if (m.Groups["Count"].Value != "0" &&
                        m.Groups["Len"].Value != "0")
                    {
                        // The separator goes before every kept line except the first, so the
                        // result never ends in '\n'.
                        if (txt != "" ) txt += '\n';
                        txt += m.Groups["Count"].Value +
                            m.Groups["Ch1"].Value +
                        m.Groups["Diameter"].Value + "-" +
                        m.Groups["Len"].Value;
                    }
                }
            }
            return txt;
        }

        #region 过程
        public override void Draw(Geometry g)
        {
            g.PushMatrix();
            g.Translated(inPoint.To3d());
            g.Rotated(new Vector3d(0, 0, 1), angle);

            // h is half the diagonal of the name's box and serves as both the circle's centre
            // height and its radius, so the circle passes through the box corners; with w = 400
            // and height 200, h = √(200² + 100²) ≈ 223.6.
            double w = Geometry.GetStringWidth(Name, textHeight[0], 0.7);
            double h = new Vector2d(w / 2, textHeight[0] / 2).Length();

            // ReceiveInput branches on the same indices: 0 sets Name, and any other value sets
            // Text.
            g.EditText(0);
            g.DrawString(Name, new Point3d(0, h,0), textHeight[0], 0, 0.7, 5);
            g.DrawCircle(new Point3d(0, h, 0), h);

            g.EditText(1);
            // Input goes through JB.Replace with true and display with false, so each of the two
            // calls must stay paired with its direction.
            g.DrawMString(JB.Replace(Text,false),new Point3d(), textHeight[1], 0, 0.7, 9);
            g.PopMatrix();
        }

        public override bool ReceiveInput(string txt, object data)
        {
            // data must be a boxed int, or this cast throws.
            int t = (int)data;
            if (t == 0)
            {  
                Name = txt;
            }
            else
            {  
                Text = JB.Replace(txt,true); 
            }
            return true;
        }

        #endregion

        #region 属性部分 
        [Browsable(false)]
        internal string Name
        {
            get
            {
                // The placeholder keeps the circle from being empty, and the setter maps it back
                // to "" so that an unedited placeholder is never stored.
                if (string.IsNullOrWhiteSpace(bianhao)) return "未知编号";
                return bianhao;
            }
            set
            {
                value = value.Trim();
                if (value == "未知编号") value = "";
                bianhao = value.Trim();
            }
        }
        [Browsable(false)]
        internal string Text
        {
            get
            {
                if (string.IsNullOrWhiteSpace(text)) return "未知文字";
                return text;
            }
            set
            {
                // 校正
                text =SetString( value );
            }
        }

        /// <summary>
        /// Shares Name's setter, but its getter returns "" instead of the placeholder, for display
        /// in the property grid.
        /// </summary>
        [EntityAttribute(Matching = true), DisplayName("编号"), Category("钢筋文字")]
        public string NumString
        {
            get
            {
                if (string.IsNullOrWhiteSpace(bianhao)) return "";
                return bianhao;
            }
            set
            {
                value = value.Trim();
                if (value == "未知编号") value = "";
                bianhao = value.Trim();
            }
        }
        /// <summary>
        /// '@' is accepted as a line separator on input, so two entries joined by '@' are stored as
        /// two lines. A null value makes the setter throw.
        /// </summary>
        [DisplayName("钢筋描述"), Category("钢筋文字")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [Entity( Matching=true )]
        public string Text2 // 写，显示
        {
            get
            {
                if (string.IsNullOrWhiteSpace(text)) return "";
                
                return text.Replace("@", "\n");
            }
            set
            {
                // 校正
                text =SetString( value.Replace("@", "\n") );
            }
        }
        [DisplayName("编号字高"), Category("钢筋文字")]
        [Entity(Matching = true)]
        public int TextHeight1
        {
            get { return textHeight[0]; }
            // Negative values are mirrored and small ones are raised, so -300 becomes 300 and 5
            // becomes 10; Math.Abs throws on int.MinValue.
            set { textHeight[0] = Math.Max(10, Math.Abs(value)); }
        }
        [DisplayName("描述字高"), Category("钢筋文字")]
        [Entity( Matching=true )]
        public int TextHeight2
        {
            get { return textHeight[1]; }
            set { textHeight[1] = Math.Max(10, Math.Abs(value)); }
        }

        [EntityAttribute(Matching = true), Category("钢筋文字"), DisplayName("角度")]
        public int Angle
        {
            // Rounded to the nearest degree, so 0.5236 rad reads as 30.
            get { return (int)Math.Round(angle / Math.PI * 180); }
            set { angle = value / 180.0 * Math.PI; }
        }
        #endregion

        #region 夹点
        public override void GetGripPoints(List<Grip> grips)
        {
            // There is a single grip, and MoveGripPoints shifts inPoint by the offset whatever
            // grip it is given.
            grips.Add(new Grip(this, inPoint.To3d(), 0)); 
        }
        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            inPoint += offset;
        }
        #endregion

        #region IO
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // Version 1 is written; ReadFiele uses this short to decide whether an angle follows.
            f.WriteInt16(1);
            f.WritePoint2d(inPoint);
            f.WriteInt32(textHeight[0]);
            f.WriteInt32(textHeight[1]);
            f.WriteDouble(angle);
            f.WriteString(bianhao);
            f.WriteString(text);
        }
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            short s = f.ReadInt16();
            inPoint = f.ReadPoint2d();
            textHeight[0] = f.ReadInt32();
            textHeight[1] = f.ReadInt32();
            // Data at version 0 has no angle, so the field keeps its prior value, which is 0 on a
            // new instance.
            if (s > 0) angle = f.ReadDouble();
            bianhao = f.ReadString();
            text = f.ReadString();
        }
        public override void Transform(Grand.Matrax3d m)
        {
            // Only the insertion point is transformed; rotation and text heights stay as they are.
            inPoint=inPoint.Transform(m);
        }
        #endregion


        /// <summary>
        /// Each valid line of the stored text adds one JianTu to outS, and nothing is added when
        /// the text is empty.
        /// </summary>
        internal void GetLiaoBiao( List<Object> outS)
        { 
            if (string.IsNullOrWhiteSpace(text)) return;
            string format = @"^\s*(?<Count>\d+)\s*(?<Ch1>" + JB.Exp + @")\s*(?<Diameter>\d+)-\s*(?<Len>\d+)";
            string[] vs = text.Split('\n');

            foreach (string s in vs)
            {
                if (Regex.IsMatch(s, format))
                {
                    Match m = Regex.Match(s, format);
                    if (m.Groups["Count"].Value != "0" &&
                        m.Groups["Len"].Value != "0")
                    {
                        JianTu ji = new JianTu();
                        ji.BH = bianhao;
                        ji.BZ = "";
                        // The length fills both Cang and the single LEN entry, while grade and
                        // diameter are joined back into one string for JB_ZJ.
                        ji.Cang = (int)UtilityB.Val(m.Groups["Len"].Value);
                        ji.JB = new JB_ZJ(m.Groups["Ch1"].Value+ m.Groups["Diameter"].Value);
                        ji.SL = (int)UtilityB.Val(m.Groups["Count"].Value);
                        ji.LEN = new string[] { ji.Cang.ToString() };
                        outS.Add(ji);
                    }
                }
            }
             
        }
    }
}
