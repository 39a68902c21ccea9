/*
 * Represents one storey of a drawing: its entity list, view offset and zoom, base elevation,
 * storey height and repeat count, plus a floor-level Setting whose non-empty or positive values
 * override the shared Engineering.Setting. The XML constructor and both AddEntityS overloads turn
 * child nodes into objects through GetEntity, which tries the hand-built primitives of
 * GetInstance_new first and then a reflection constructor taking the XmlNode; ToString writes the
 * same element shape back out. When a QuaveroT is pasted, SetQuaveroT sets each bar's SY, CY and
 * EY from SBGAO, CENGAO, insertion, joint and anchorage expressions, then Reconnect and Lian1 pair
 * its bars with those of a QuaveroT returned by FindQuavero_B. The OutRowS methods group QuaveroT
 * items or DBText labels by name and sameness and turn each group into export rows and optional
 * images.
 */
using Bamboo;
using Cherry;
using Enchor;
using Etable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using WallColumn.柱大样;

namespace WallColumn
{
    /// <summary>
    /// Each Floor is tied to one Engineering, whose Setting supplies the values the floor's own
    /// Setting leaves empty (strings) or non-positive (numbers); SetQuaveroT and the OutRowS
    /// methods also ask that Engineering for the neighbouring floors.
    /// </summary>
    public class Floor
    {
        public string Name = "";
        public string fileName = "";
        /// <summary>
        /// Drawing entities in load order, or reverse document order on the large-file loading
        /// path; serialised by ToString and searched by FindQuavero, DBox and the OutRowS methods.
        /// </summary>
        public List<Entity> Blocks;
        /// <summary>
        /// Vx, Vy and Zoom are loaded from the XML attributes and written back by ToString; no
        /// other method in this class reads them.
        /// </summary>
        public double Vx = 0;
        public double Vy = 0;
        private double _Zoom = 1;
        //层高
        public Engineering Engineering = null;
        /// <summary>
        /// SBGAO and CENGAO are in units 1000 times the bar elevations: SetQuaveroT multiplies by
        /// 1000, so SBGAO 3 and CENGAO 3.3 give a bar range from 3000 to 6300 before insertion and
        /// anchorage are applied.
        /// </summary>
        private float _SBGAO = 0;
        private float _CENGAO = 3;
        /// <summary>
        /// _CENSU can hold zero or a negative value when loaded from XML; the CENSU getter reads it
        /// back as at least 1.
        /// </summary>
        private int _CENSU = 1;
        // 构件信息
        public List<PiPei> PipeiS = new List<PiPei>();
        /// <summary>
        /// Floor-level overrides; replaced by a Setting child node when one is found during XML
        /// loading.
        /// </summary>
        public Setting Setting = new Setting(false);
        public float nSY = 0;
        public float nEY = 3;

        /// <summary>
        /// Binds the floor to the shared WallData.Engineering, which must exist before any fallback
        /// property such as Bf1 or JD1 is read.
        /// </summary>
        public Floor() {
            Blocks = new List<Entity>();
            Setting = new Setting(false);
            Engineering = WallData.Engineering;
        }

        public float SBGAO {
            get => _SBGAO;
            // Stored rounded to two decimals, so 3.14159 becomes 3.14; the float cast happens
            // after rounding.
            set { _SBGAO = (float)System.Math.Round(value, 2); }
        }
        public float CENGAO {
            get => _CENGAO;
            set { _CENGAO = (float)System.Math.Round(value, 2); }
        }
        public int CENSU {
            get { if (_CENSU < 1) return 1; return _CENSU; }
            // Negative counts are stored as their absolute value, e.g. -2 becomes 2; zero is kept
            // but the getter reports 1.
            set { _CENSU = System.Math.Abs(value); }
        }

        public double Zoom {
            // A zero or negative stored zoom reads back as 1, so a missing XML attribute cannot
            // yield a zero scale; the setter stores the value unchecked.
            get => _Zoom <= 0 ? 1 : _Zoom;
            set { _Zoom = value; }
        }

        /// <summary>
        /// 边柜1
        /// </summary>
        public int Bf1 {
            // The floor value wins only when positive; otherwise the engineering value is returned
            // as is, even if that is also zero. Bf2, LH, BJM and TJM follow the same rule.
            get {
                if (Setting.Bf1 > 0) return Setting.Bf1;
                else return Engineering.Setting.Bf1;
            }
        }
        /// <summary>
        /// 边柜2
        /// </summary>
        public int Bf2 {
            get {
                if (Setting.Bf2 > 0) return Setting.Bf2;
                else return Engineering.Setting.Bf2;
            }
        }
        /// <summary>
        /// 梁宽
        /// </summary>
        public int LH {
            get {
                if (Setting.LH > 0) return Setting.LH;
                else return Engineering.Setting.LH;
            }
        }
        /// <summary>
        /// 保护层距离
        /// </summary>
        public int BJM {
            get {
                if (Setting.BJM > 0) return Setting.BJM;
                else return Engineering.Setting.BJM;
            }
        }
        public int TJM {
            get {
                if (Setting.TJM > 0) return Setting.TJM;
                else return Engineering.Setting.TJM;
            }
        }

        /// <summary>
        /// 基础配筋下返
        /// </summary>
        public int JD1 {
            // Three-level fallback: floor, then engineering, then 1500 when both are zero or
            // negative; JD2 does the same with 750. SetQuaveroT and SetZ_BarCa add these to the
            // base elevation to get CY.
            get {
                if (Setting.Jd1 > 0) return Setting.Jd1;
                else if (Engineering.Setting.Jd1 > 0) return Engineering.Setting.Jd1;
                else return 1500;
            }
        }
        public int JD2 {
            get {
                if (Setting.Jd2 > 0) return Setting.Jd2;
                else if (Engineering.Setting.Jd2 > 0) return Engineering.Setting.Jd2;
                else return 750;
            }
        }
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="Z"></param>
        /// <returns></returns>
        public int ChaRu(Z_Bar Z) => ChaRu(Z.JBZJ);
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="Z"></param>
        /// <returns></returns>
        public int ChaRu(V_Bar Z) => ChaRu(Z.JBZJ);
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="Z"></param>
        /// <returns></returns>
        public int ChaRu(V_Arc Z) => ChaRu(Z.JBZJ);
        /// <summary>
        /// 拉А
        /// </summary>
        /// <param name="J"></param>
        /// <returns></returns>
        public int Lae(JB_ZJ J) => CalLae(J);


        /// <summary>
        /// Uses the pair from the engineering getKZT unless the floor's Kz string is non-empty, in
        /// which case the floor's own getKZT is used; the pair and the bar's JB_ZJ text go to
        /// Etable.Dgv.GetLae_Lie. The array needs at least two entries or the indexing throws.
        /// </summary>
        public int CalLae(JB_ZJ jb) {
            string[] a = WallData.Engineering.Setting.getKZT();
            if (Setting.Kz != "") a = Setting.getKZT();
            return Etable.Dgv.GetLae_Lie(a[0], a[1], jb.ToString(), 1);
        }

        public override string ToString() {
            try {
                string endSp = "#CZ_END#" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + Environment.NewLine;
                // Placeholders 0 to 6 become the attributes the XML constructor reads back, 7
                // holds Setting.ToString() and 8 the block lines.
                string retString = "<WallColumn.Floor Name=\"{0}\" Vx=\"{1}\" Vy=\"{2}\" Zoom=\"{3}\" SBGAO=\"{4}\" CENGAO=\"{5}\" CENSU=\"{6}\">{7}" + Environment.NewLine + "{8}</WallColumn.Floor>";
                string[] ss = (from p in Blocks select p.ToString()).ToArray();
                string str2 = "";
                    // Blocks whose text is null or empty are dropped, so they leave no blank line
                    // and do not come back on reload.
                    foreach (string str in ss) {
                        if (str !=null && str.Length > 0)
                            str2 += str + Environment.NewLine;
                    }
                // Only shows a notice; the count includes the empty block strings skipped above.
                if (ss.Length > 10000) MessageBox.Show("构件[" + Name + "]段落[" + ss.Length + "]超长，后面的构件信息丢失",
                    "保护措施提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return string.Format(retString, Name.Xtxt(), Vx, Vy, Zoom, SBGAO, CENGAO, CENSU,
                    Setting.ToString(), str2);
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
                return "";
            }

        }

        /// <summary>
        /// QuaveroT items get a back reference to this floor; other entities are added without one.
        /// </summary>
        public void Add(Entity e) {
            Blocks.Add(e);
            if (e is QuaveroT) (e as QuaveroT).Floor = this;
        }

        /// <summary>
        /// 数据加载XML
        /// </summary>
        /// <param name="Node"></param>
        public Floor(XmlNode Node) {
            // Engineering is bound first, as in the parameterless constructor, so the Setting
            // fallbacks work as soon as loading ends.
            Engineering = WallData.Engineering;
            Blocks = new List<Entity>();
            Setting = new Setting(false);
            Name = Node.AttrVal<string>("Name");
            Vx = Node.AttrVal<double>("Vx");
            Vy = Node.AttrVal<double>("Vy");
            Zoom = Node.AttrVal<double>("Zoom");
            SBGAO = Node.AttrVal<float>("SBGAO");
            CENGAO = Node.AttrVal<float>("CENGAO");
            // Written to the field directly, so the Abs in the CENSU setter is bypassed; the
            // getter still reports at least 1.
            _CENSU = Node.AttrVal<int>("CENSU");
            // A node without children gives an empty floor with the default Setting.
            if (!Node.HasChildNodes) return;
            // 构件
            var nodes = Node.ChildNodes;
            int dicount = 0;
            // More than 8000 child nodes selects a capped path that walks from the last node to
            // the first, so Blocks ends up in reverse document order.
            if (nodes.Count > 8000)
            {
                // The first node is parsed up front so a leading Setting is in place before the
                // loop; the loop parses that node again and, if it is a Setting, assigns a second
                // instance.
                object ss = GetEntity(nodes[0]);
                if (ss is Setting) Setting = (Setting)ss;
                for (int i = nodes.Count - 1; i >= 0; i--)
                {
                    string strName = nodes[i].Name;
                    string strValue = nodes[i].Value;
                    object noded = GetEntity(nodes[i]);

                    if (noded is Setting) Setting = (Setting)noded;
                    else if (noded is Entity)
                    {
                        if (noded is QuaveroT)
                        {
                            var dayangt_ = noded as QuaveroT;
                            dayangt_.Floor = this;
                            var pt = dayangt_.InsertionPoint;
                            // A QuaveroT with a NaN insertion coordinate is reported and left out,
                            // although its Floor was already set to this floor.
                            if (double.IsNaN(pt.Y) || double.IsNaN(pt.X))
                            {
                                MessageBox.Show("支架" + dayangt_.Name + "位置坐标异常，构件已被剔除错位风险");
                                continue;
                            }
                            else
                            {
                                Blocks.Add((Entity)noded);
                                dicount++;
                            }
                        }
                        else
                        {
                            // Non-QuaveroT entities stop being added once Blocks holds 20000; past
                            // that point the loop breaks with a message only when more than 20
                            // QuaveroT items were kept, otherwise the extra entities are skipped
                            // and the walk goes on.
                            if (Blocks.Count < 20000) Blocks.Add((Entity)noded);
                            else if (dicount > 20)
                            {
                                MessageBox.Show("构件[" + Name + "]段落[" + nodes.Count + "]超长，后面的构件信息丢失",
                                    "保护措施提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Normal path: nodes are processed in document order with no cap on Blocks.
                for (int i = 0; i < nodes.Count; i++)
                {
                    string strName = nodes[i].Name;
                    string strValue = nodes[i].Value;
                    object noded = GetEntity(nodes[i]);
                    if (noded is Setting) Setting = (Setting)noded;
                    else if (noded is Entity)
                    {
                        if (noded is QuaveroT)
                        {
                            var dayangt_ = noded as QuaveroT;
                            dayangt_.Floor = this;
                            var pt = dayangt_.InsertionPoint;
                            if (double.IsNaN(pt.Y) || double.IsNaN(pt.X))
                            {
                                MessageBox.Show("支架" + dayangt_.Name + "位置坐标异常，构件已被剔除错位风险");
                                continue;
                            }
                            else
                            {
                                Blocks.Add((Entity)noded);
                                dicount++;
                            }
                        }
                        else
                        {
                            Blocks.Add((Entity)noded);
                        }
                    }
                }
            }
            // Notice shown for any load above 10000 child nodes, whichever path ran.
            if (nodes.Count > 10000)
            {
                MessageBox.Show("构件[" + Name + "]段落[" + nodes.Count + "]超长，后面"
                    + dicount + "个构件信息丢失",
                    "保护措施提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Resolves the node name as a type name: names starting with "Cherry." in any case are
        /// looked up in the assembly that defines Entity, others through Type.GetType, both
        /// ignoring case and without throwing on a miss. A result from GetInstance_new takes
        /// precedence; otherwise the type is built through its constructor taking an XmlNode, and
        /// null means the node is unknown.
        /// </summary>
        object GetEntity(XmlNode Node) {
            object ob = null;
            Type t = null;
            try {
                string sTy = Node.Name;
                if (sTy.StartsWith("Cherry.", true, null))
                    t = typeof(Entity).Assembly.GetType(sTy, false, true);
                else
                    t = Type.GetType(sTy, false, true);
                ob = GetInstance_new(Node);
            }
            catch (Exception u) {
                MessageBox.Show(u.Message);
            }
            if (ob != null) return ob;
            if (t == null) return null;
            // Exceptions from this constructor call are not caught here and reach the caller.
            return Activator.CreateInstance(t, new object[] { Node });
        }
        /// <summary>
        /// 缩放添加
        /// </summary>
        /// <param name="Node"></param>
        /// <returns></returns>
        public bool AddEntityS(XmlNode Node) {
            // Parses every child, linking QuaveroT items to this floor, and replaces Blocks only
            // when at least one entity came out; with none, Blocks is left as it was and false is
            // returned. Setting nodes are ignored here.
            if (!Node.HasChildNodes) return false;
            List<Entity> es = new List<Entity>();
            var nodes = Node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++) {
                var objss = GetEntity(nodes[i]);
                if (objss is Entity) es.Add((Entity)objss);
                if (objss is QuaveroT)
                {
                    (objss as QuaveroT).Floor = this;
                }
            }
            if (es.Count == 0) return false;
            // Blocks is cleared only after parsing finishes, so an exception thrown by GetEntity
            // leaves the old content intact.
            Blocks.Clear();
            Blocks.AddRange(es);
            return true;
        }
        /// <summary>
        /// 缩放添加,剪贴板,复制粘贴
        /// </summary>
        /// <param name="Node"></param>
        /// <returns></returns>
        public object GetInstance_new(XmlNode Node) {
            // Readers for the primitive drawing types, chosen by substring match on the node name,
            // so the first matching test wins; each copies Color and Layer. Any other name returns
            // null and GetEntity falls back to reflection.
            if (Node.Name.Contains("Cherry.DBText"))
                return new DBText(Node.AttrVal<string>("TextString"), TransPt(Node.AttrVal<string>("InsertionPoint2D")),
                 Node.AttrVal<double>("Height"), Node.AttrVal<double>("Oblique"), Node.AttrVal<double>("Align"))
                { Color = new Color3ub(Node.AttrVal<string>("Color")), Layer = Node.AttrVal<string>("Layer") };
            // A Line3D node is read into a DBLine from its FromPoint and ToPoint attributes.
            if (Node.Name.Contains("Cherry.Line3D"))
                return new DBLine(TransPt(Node.AttrVal<string>("FromPoint")), TransPt(Node.AttrVal<string>("ToPoint")))
                { Color = new Color3ub(Node.AttrVal<string>("Color")), Layer = Node.AttrVal<string>("Layer") };
            if (Node.Name.Contains("Cherry.Polyline"))
                return new Polyline(TransPt2(Node.AttrVal<string>("Points")))
                { Width = Node.AttrVal<double>("Width"), Closed = Node.AttrVal<bool>("Closed"), Color = new Color3ub(Node.AttrVal<string>("Color")), Layer = Node.AttrVal<string>("Layer") };
            if (Node.Name.Contains("Cherry.Circle"))
                return new Circle(TransPt(Node.AttrVal<string>("Center")), Node.AttrVal<double>("Radius"))
                { Color = new Color3ub(Node.AttrVal<string>("Color")), Layer = Node.AttrVal<string>("Layer") };
            // The arc's Center is converted by a cast from the attribute string rather than
            // through TransPt.
            if (Node.Name.Contains("Cherry.Arc"))
                return new Arc()
                {
                    Center = (Point2D)Node.AttrVal<string>("Center"),
                    Radius = Node.AttrVal<double>("Radius"),
                    StartAngle = Node.AttrVal<double>("StartAngle"),
                    EndAngle = Node.AttrVal<double>("EndAngle"),
                    Color = new Color3ub(Node.AttrVal<string>("Color")),
                    Layer = Node.AttrVal<string>("Layer")
                };

            return null;
        }
        /// <summary>
        /// Reads "x,y"; a part that does not parse becomes 0, so "12.5,abc" gives (12.5, 0). A
        /// string without a comma throws on ss[1], which GetEntity catches and shows when the call
        /// comes from GetInstance_new.
        /// </summary>
        public Point2D TransPt(string str) {
            var ss = str.Split(',');
            double[] ts = new double[2];
            double.TryParse(ss[0], out ts[0]);
            double.TryParse(ss[1], out ts[1]);
            return new Point2D(ts);
        }
        public double[] TransPt2(string str) {
            var ss = str.Split(',');
            // The array length is the part count rounded down to even, so "1,2,3,4,5" gives
            // [1,2,3,4] and a trailing odd value is dropped; unparsable parts become 0.
            double[] ts = new double[(ss.Length / 2) * 2];
            for (int i = 0; i < Math.Min(ss.Length, ts.Length); i++) {
                double.TryParse(ss[i], out ts[i]);
            }
            return ts;
        }
        /// <summary>
        /// Chooses the length expression by joint type, taking the floor string when non-empty and
        /// the engineering string otherwise; types without a case here, and an empty expression,
        /// keep length 0.
        /// </summary>
        public void JointLen(JB_ZJ J, ref Joint t) {
            string espre = "";
            // Reset first so every early exit leaves 0 rather than a stale length from the
            // caller's joint.
            t.Length = 0;
            switch (t.Type) {
                case JointType.搭接: espre = this.Setting.Jdajie == "" ? Engineering.Setting.Jdajie : this.Setting.Jdajie; break;
                case JointType.单焊: espre = this.Setting.Jdan == "" ? Engineering.Setting.Jdan : this.Setting.Jdan; break;
                case JointType.双焊: espre = this.Setting.Jsm == "" ? Engineering.Setting.Jsm : this.Setting.Jsm; break;
                default: t.Length = 0; break;

            }
            if (espre == "") return;
            //设置接头长度的时候
            int val = Script.CalLae(espre, J, this);
            // Positive results are rounded to the nearest 10 with halves going up: 347 becomes 350
            // and 344 becomes 340; zero and negative values pass unchanged.
            if (val > 0)
            {
                int ling = val % 10;
                val -= ling;
                if (ling >= 5) val += 10;//进位
            }
            t.Length = val;
        }
        /// <summary>
        /// Floor lists are searched before engineering lists and, within each, in the order DA, DB,
        /// DC, DD; the first list containing the bar's ZJ decides, and a ZJ in none of them falls
        /// back to 搭接.
        /// </summary>
        public JointType GetJointType(JB_ZJ Z) {
            if (this.Setting.DA.Contains(Z.ZJ)) return JointType.套筒;
            if (this.Setting.DB.Contains(Z.ZJ)) return JointType.对焊;
            if (this.Setting.DC.Contains(Z.ZJ)) return JointType.单焊;
            if (this.Setting.DD.Contains(Z.ZJ)) return JointType.双焊;

            if (this.Engineering.Setting.DA.Contains(Z.ZJ)) return JointType.套筒;
            if (this.Engineering.Setting.DB.Contains(Z.ZJ)) return JointType.对焊;
            if (this.Engineering.Setting.DC.Contains(Z.ZJ)) return JointType.单焊;
            if (this.Engineering.Setting.DD.Contains(Z.ZJ)) return JointType.双焊;

            return JointType.搭接;
        }
        /// <summary>
        /// The type is set first because JointLen switches on the type already stored in the joint.
        /// </summary>
        public Joint GetJoint(JB_ZJ Z) {
            JointType jt = GetJointType(Z);
            Joint jo = new Joint(jt);
            JointLen(Z, ref jo);
            return jo;
        }
        public Joint GetJoint(Z_Bar Z) => GetJoint(Z.JBZJ);
        public Joint GetJoint(V_Bar Z) => GetJoint(Z.JBZJ);
        public Joint GetJoint(V_Arc Z) => GetJoint(Z.JBZJ);
        /// <summary>
        /// Floor expression, else engineering expression; when both are empty the result is 0
        /// without calling Script. GetTWG works the same way with TWG.
        /// </summary>
        public int GetBWG(JB_ZJ Z) {
            string es = this.Setting.BWG;
            if (es == "") es = this.Engineering.Setting.BWG;
            if (es == "") return 0;
            return Script.CalLae(es, Z, this);
        }
        public int GetTWG(JB_ZJ Z) {
            string es = this.Setting.TWG;
            if (es == "") es = this.Engineering.Setting.TWG;
            if (es == "") return 0;
            return Script.CalLae(es, Z, this);
        }
        /// <summary>
        /// Returns null rather than an empty array when bx has no Boxs, the floor has no QuaveroT,
        /// or none intersects bx; otherwise the intersecting QuaveroT items in Blocks order.
        /// </summary>
        public QuaveroT[] FindQuavero(QuaveroT bx) {
            if (bx.Boxs == null) return null;
            var items0 = Blocks.OfType<QuaveroT>().ToList();
            if (items0.Count == 0) return null;
            var items = items0.Where(z => bx.Intersect(z)).ToList();
            if (items.Count == 0) return null;
            return items.ToArray();
        }

        /// <summary>
        /// 柱贴图文件
        /// </summary>
        /// <param name="Data"></param>
        public void AddEntityS(string Data) {
            // Text starting with "<XData" in any case is a wrapper whose children are each parsed;
            // other text is parsed as a single entity node. Errors in either branch are swallowed
            // silently, and entities added before the failure stay in Blocks.
            if (Data.StartsWith("<XData", true, null)) {
                XmlNode Node = Data.XmlNode();
                if (Node == null) return;
                try {
                    if (!Node.HasChildNodes) return;
                    var nodes = Node.ChildNodes;
                    for (int i = 0; i < nodes.Count; i++) {
                        var objss = GetEntity(nodes[i]);
                        if (objss is Entity) {
                            Blocks.Add((Entity)objss);
                            if (objss is QuaveroT) {
                                QuaveroT dy = (QuaveroT)objss;
                                // Pasted bars lose their position links and both anchorages.
                                // SetQuaveroT then works them out again against the storeys above
                                // and below.
                                foreach (var item in dy.Arcs) {
                                    var o = item as Z_Bar;
                                    o.BPoint = new Point2D();
                                    o.TWG = 0;
                                    o.BWG = 0;
                                }
                                SetQuaveroT(dy);
                            }
                        }
                    }
                }
                catch {
                }
            }
            else {
                // Single-node form, with the same bar reset and SetQuaveroT call as the wrapper
                // branch.
                XmlNode Node = Data.XmlNode();
                if (Node == null) return;
                try {
                    var objss = GetEntity(Node);
                    if (objss is Entity) {
                        Blocks.Add((Entity)objss);
                        if (objss is QuaveroT) {
                            QuaveroT dy = (QuaveroT)objss;
                            foreach (var item in dy.Arcs) {
                                var o = item as Z_Bar;
                                o.BPoint = new Point2D();
                                o.TWG = 0;
                                o.BWG = 0;
                            }
                            SetQuaveroT(dy);
                        }
                    }
                }
                catch {
                }
            }
        }
        /// <summary>
        /// Unions each block's DBox; the first block seeds the extremes so the origin is not pulled
        /// into the box. With no blocks the result is a box at (0,0,0,0).
        /// </summary>
        public Box2D DBox() {
            double xmin = 0, ymin = 0, xmax = 0, ymax = 0;
            for (int i = 0; i < Blocks.Count; i++) {
                var ss = Blocks[i].DBox();
                if (i == 0) {
                    xmin = ss.X1; ymin = ss.Y1;
                    xmax = ss.X2; ymax = ss.Y2;
                }
                else {
                    xmin = Math.Min(ss.X1, xmin);
                    ymin = Math.Min(ss.Y1, ymin);
                    xmax = Math.Max(ss.X2, xmax);
                    ymax = Math.Max(ss.Y2, ymax);
                }
            }
            return new Box2D(xmin, ymin, xmax, ymax);
        }

        /// <summary>
        /// Sets each bar's vertical range: SY start, CY stagger point and EY end, from base
        /// SBGAO*1000 and top (SBGAO+CENGAO)*1000. FT and FB come from Engineering.FindFloor_T and
        /// FindFloor_B and may be null, in which case this floor's own values are used.
        /// </summary>
        public void SetQuaveroT(QuaveroT dy) {
            dy.Floor = this;
            Floor FT = Engineering.FindFloor_T(this);
            Floor FB = Engineering.FindFloor_B(this);
            double BZGZ = this.SBGAO * 1000;
            double BCGZ = (this.SBGAO + this.CENGAO) * 1000;
            for (int j = 0; j < dy.Arcs.Count; j++) {
                var cz = dy.Arcs[j];
                Z_Bar dBar = null, tBar = null;
                // dBar is a bar in FT whose absolute SBPoint lands within 30 of this bar's
                // absolute Point; tBar is a bar in FB whose absolute Point lands within 30 of this
                // bar's absolute SBPoint.
                if (FT != null) dBar = FT.FindBar_T(cz.Point + dy.InsertionPoint, dy);
                if (FB != null) tBar = FB.FindBar_B(cz.SBPoint + dy.InsertionPoint, dy);
                cz.SY = (long)BZGZ;
                cz.CY = cz.SY;
                cz.EY = (long)BCGZ;

                // The joint is fetched before SY and CY are adjusted because its length is
                // subtracted from CY below and added to the matched FB bar's EY.
                Joint J = GetJoint(cz);

                cz.SY -= ChaRu(cz);
                // Worked example: BZGZ 3000, ChaRu 0, isC false, JD2 750 and joint 350 give SY
                // 3000 and CY 3750 - 350 = 3400.
                cz.CY = (long)(cz.isC ? (BZGZ + JD1) : (BZGZ + JD2));
                cz.Joint = J;
                cz.CY -= J.Length;
                // BWG is set only when FB is null; otherwise the bar keeps whatever BWG it already
                // had.
                if (FB == null) {
                    cz.BWG = GetBWG(cz.JBZJ);
                }
                // EY extends past the top by the FT floor's JD1 or JD2 when FT exists, else by
                // this floor's; with top 6000 and JD2 750 that is 6750.
                if (FT != null) cz.EY += (cz.isC ? FT.JD1 : FT.JD2);
                else cz.EY += (cz.isC ? JD1 : JD2);
                  // Engineering.SetZbar receives the bar and both elevations; when it returns
                  // false, the defaults below are applied again.
                  var dd=  Engineering.SetZbar(cz, BZGZ, BCGZ);
                // With an FB bar matched, that bar's EY becomes this bar's SY plus the joint
                // length so the two overlap by one joint, and CY is collapsed onto SY; in the
                // example, with SetZbar false, SY becomes 3400 and the FB bar ends at 3750.
                if (tBar != null) {
                    if (!dd) cz.SY = cz.CY;
                    tBar.EY = cz.SY + J.Length;
                    cz.CY = cz.SY;
                }
                else {
                    // Without an FB bar and with SetZbar false, CY goes back to base plus JD1 or
                    // JD2 without the joint deduction, e.g. 3750.
                    if (!dd ) cz.CY = (long)(cz.isC ? (BZGZ + JD1) : (BZGZ + JD2));
                }
                // With a matched FT bar: if that bar's CY lies above its SY, EY is trimmed by 50;
                // otherwise EY drops to that bar's CY when it lies more than 100 above this bar's
                // CY.
                if (dBar != null) {
                    if (dBar.CY > dBar.SY) {
                        cz.EY -= 50;
                    }
                    else {
                        if ((dBar.CY - 100) > cz.CY) {
                            cz.EY = dBar.CY;
                        }
                    }
                }
            }
            //下层东西
            var dys = this.Engineering.FindQuavero_B(this, dy);
            if (dys != null && dys.Length > 0) {
                List<Z_Bar> bbb = new List<Z_Bar>();
                bbb.AddRange(dys[0].Arcs);
                Reconnect(dy.Arcs.ToList(), bbb);
            }
            dy.JiShanGujin();
        }
        /// <summary>
        /// Runs matching passes at growing radii so close pairs bind before farther ones. The
        /// radius comes from evaluating barLJ with d = LH, and below 30 nothing is matched. Above
        /// 80, extra passes every 50 run first: 180 gives 50, 100, 150 then 180; for 120, 120 % 50
        /// = 20 &lt; 30 drops one step, giving 50 then 120.
        /// </summary>
        void Reconnect(List<Z_Bar> lis1, List<Z_Bar> lisB) {
            double len = EString.Eval(Engineering.Setting.barLJ, new object[] { "d", LH });
            if (len < 30) return;
            if (len > 80) {
                int c = (int)len / 50;
                if (len % 50 < 30) c--;
                for (int i = 0; i < c; i++) {
                    Lian1(lis1, lisB, (i + 1) * 50);
                }
            }
            Lian1(lis1, lisB, len);

        }
        /// <summary>
        /// Walks this QuaveroT's bars from the end so removing the current bar does not shift
        /// unvisited ones. Positions are made absolute by adding each side's insertion point; pB
        /// comes from the first remaining bar in lisB, so lisB must hold bars of one QuaveroT.
        /// </summary>
        public void Lian1(List<Z_Bar> lis1, List<Z_Bar> lisB, double len) {
            for (int i = lis1.Count - 1; i >= 0; i--) {
                // Stops as soon as lisB is used up.
                if (lisB.Count == 0) return;
                var bar = lis1[i];
                var p1 = bar.QuaveroT.InsertionPoint;
                var pB = lisB[0].QuaveroT.InsertionPoint;
                // Picks the nearest candidate within len, measured between absolute positions.
                var bar0 = lisB.Where(u => (pB + u.Point - (p1 + bar.Point)).Length <= len).OrderBy(u => (pB + u.Point - (p1 + bar.Point)).Length).FirstOrDefault();
                if (bar0 != null) {
                    bar.BWG = 0;
                    // SBPoint stores the partner's position relative to this bar's QuaveroT:
                    // partner Point (10,0), pB (100,0) and p1 (95,0) give (15,0).
                    bar.SBPoint = new Point2D(bar0.Point.X + pB.X - p1.X, bar0.Point.Y + pB.Y - p1.Y);
                    var xfg = bar.BPoint.X;
                    var xfdg = bar.BPoint.Y;
                    // A bar whose CY lies above SY is lowered by its joint length and SY is moved
                    // to that same point.
                    if (bar.CY > bar.SY) {
                        bar.CY -= bar.Joint.Length;
                        bar.SY = bar.CY;
                    }
                    bar.Created();
                    // The partner loses its top anchorage and ends one joint length above this
                    // bar's SY; both bars then leave the lists, so each bar pairs at most once.
                    bar0.TWG = 0;
                    Joint J = GetJoint(bar.JBZJ);
                    bar0.EY = bar.SY + J.Length;
                    lisB.Remove(bar0);
                    lis1.Remove(bar);
                }
            }
        }
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="Z"></param>
        /// <returns></returns>
        public int ChaRu(JB_ZJ Z) {
            if (this.Setting.CRU != "") {
                return Script.CalLae(this.Setting.CRU, Z, this);
            }
            if (this.Engineering.Setting.CRU == "") return 0;
            return Script.CalLae(this.Engineering.Setting.CRU, Z, this);
        }
        /// <summary>
        /// Start values for a bar: SY is SBGAO*1000 minus ChaRu, e.g. SBGAO 3 and ChaRu 500 give
        /// 2500; CY is base plus JD1 or JD2 with no joint deduction, unlike SetQuaveroT.
        /// </summary>
        public void SetZ_BarCa(Z_Bar JJ) {
            JJ.SY = (long)(SBGAO * 1000f - ChaRu(JJ));
            Joint J = GetJoint(JJ);
            JJ.CY = (long)(JJ.isC ? (SBGAO * 1000f + JD1) : (SBGAO * 1000f + JD2));
            JJ.Joint = J;
            JJ.BWG = GetBWG(JJ.JBZJ);
        }
        /// <summary>
        /// Like SetZ_BarCa but keeps the existing CY unless it leaves less than one joint length
        /// above the base: base 3000, CY 3200 and joint 350 move CY to 3350.
        /// </summary>
        public void SetZ_BarCa2(Z_Bar JJ) {
            JJ.SY = (long)(SBGAO * 1000f - ChaRu(JJ));
            Joint J = GetJoint(JJ);
            JJ.Joint = J;
            if (J.Length > (JJ.CY - (SBGAO * 1000f))) JJ.CY = (long)(SBGAO * 1000f + J.Length);
            JJ.BWG = GetBWG(JJ.JBZJ);
        }
        /// <summary>
        /// Returns the first bar, taking intersecting QuaveroT items in Blocks order, whose
        /// absolute Point is within LJlen of Z, not the nearest one; FindBar_T does the same
        /// against SBPoint.
        /// </summary>
        public Z_Bar FindBar_B(Point2D Z, QuaveroT bx) {
            var dys = FindQuavero(bx);
            if (dys == null) return null;
            foreach (var item in dys) {
                Z_Bar d = item.Arcs.FirstOrDefault(m => (Z - (item.InsertionPoint + m.Point)).Length <= this.LJlen);
                if (d != null) return d;
            }
            return null;
        }
        /// <summary>
        /// 连接查下返筋
        /// </summary>
        public int LJlen {
            // Fixed match radius of 30, used by FindBar_B and FindBar_T.
            get {
                return 30;
            }
        }

        /// <summary>
        /// 连接查下返筋
        /// </summary>
        /// <param name="Z"></param>
        /// <returns></returns>
        public Z_Bar FindBar_T(Point2D Z, QuaveroT bx) {
            var dys = FindQuavero(bx);
            if (dys == null) return null;
            foreach (var item in dys) {
                Z_Bar d = item.Arcs.FirstOrDefault(m => (Z - (item.InsertionPoint + m.SBPoint)).Length <= this.LJlen);
                if (d != null) return d;
            }
            return null;
        }
        /// <summary>
        /// 导出明细
        /// </summary>
        /// <param name="isTU"></param>
        /// <param name="isBook"></param>
        /// <returns></returns>
        public ArrayList OutRowS_T(bool isTU, bool isBook, bool isSl) {
            // Groups QuaveroT items, optionally only the selected ones, by equal Name and
            // NearEqual in SJ mode against the group's first item, then emits an image and/or a
            // row block per group that has data. Returns null instead of an empty list.
            ArrayList arsOut = new ArrayList();
            var dyss = Blocks.OfType<QuaveroT>().ToList();
            if (dyss.Count == 0) return null;
            if (isSl) {
                dyss = dyss.Where(e => e.isSelected).ToList();
                if (dyss.Count == 0) return null;
            }

            Cherry.ZAN.OrderBy(dyss, (d1, d2) => Cherry.ZAN.CompareName(d1.Name, d2.Name));
            var fb = this.Engineering.FindFloor_B(this);
            var ft = this.Engineering.FindFloor_T(this);
            int allN = dyss.Count;
            // allN caps the passes at the starting count; each pass removes at least dy0, so the
            // loop ends either way.
            while (dyss.Count > 0) {
                if (allN <= 0) break;
                allN--;
                string N = "";
                var dy0 = dyss[0];
                N = dy0.Name;
                var dyL = new List<QuaveroT> { dy0 };
                dyss.Remove(dy0);
                // The same predicate runs twice, once to collect the group and once to remove it
                // from dyss; the two must stay identical or items could be counted twice or lost.
                dyL.AddRange(dyss.Where(dy => dy.Name == N && this.NearEqual(dy0, dy, fb, this, ft, true)).ToList());
                // lianglib counts every group member, even those whose GetData_T gives nothing;
                // OutRowS_B counts only members that produce data.
                int lianglib = dyL.Count;
                dyss.RemoveAll(dy => dy.Name == N && this.NearEqual(dy0, dy, fb, this, ft, true));
                List<OutBookData> datas = new List<OutBookData>();
                for (int j = 0; j < lianglib; j++)
                {
                    var lld= dyL[j].GetData_T(fb, ft);
                    if (lld != null && lld.Count > 0) datas.AddRange(lld);
                }
                    if (datas.Count > 0) {
                    // A group of more than one gets its size appended to the name.
                    N += (lianglib > 1) ? ("*" + lianglib.ToString() + "个") : "";
                    var mzs = new List<string> { N + "#" +
                       dyL[0].GuJinZJ.RepString};
                    // Area of the first item times CENGAO, rounded to two decimals, e.g. 0.25 * 3
                    // = 0.75.
                    string mianji1 = (Math.Round(dy0.Area() * CENGAO, 2)).ToString();
                    var arKEY = OutBookData.OutRow(datas, mzs, N, mianji1, 1);
                    if (isTU) {
                        var ss = SetImage.GetImage(dyL[0], mzs);
                        if (ss != null) arsOut.Add(ss);
                    }
                    if (isBook && arKEY.Count > 0) arsOut.AddRange(arKEY);
                }
            }
            if (arsOut.Count > 0) return arsOut;
            return null;
        }

        /// <summary>
        /// 导出配筋明细
        /// </summary>
        /// <param name="isTU"></param>
        /// <param name="isBook"></param>
        /// <returns></returns>
        public ArrayList OutRowS_B(int[] GSL, bool isTU, bool isBook, bool isSl) {
            // Same grouping as OutRowS_T, but compares with NearEqual in non-SJ mode, passes GSL
            // to GetData_B, runs the GuJinZJ text through ZAN.CR and sends an empty area.
            ArrayList arsOut = new ArrayList();
            var dyss = Blocks.OfType<QuaveroT>().ToList();
            if (dyss.Count == 0) return null;
            if (isSl) {
                dyss = dyss.Where(e => e.isSelected).ToList();
                if (dyss.Count == 0) return null;
            }
            Cherry.ZAN.OrderBy(dyss, (d1, d2) => Cherry.ZAN.CompareName(d1.Name, d2.Name));
            var fb = this.Engineering.FindFloor_B(this);
            var ft = this.Engineering.FindFloor_T(this);
            int allN = dyss.Count;
            while (dyss.Count > 0) {
                if (allN <= 0) break;
                allN--;

                string N = "";
                var dy0 = dyss[0];
                N = dy0.Name;
                var dyL = new List<QuaveroT> { dy0 };
                dyss.Remove(dy0);
                dyL.AddRange(dyss.Where(dy => dy.Name == N && this.NearEqual(dy0, dy, fb, this, ft, false)));
                int lianglib = 0; dyss.RemoveAll(dy =>
                    dy.Name == N && this.NearEqual(dy0, dy, fb, this, ft, false));
                List<OutBookData> datas = new List<OutBookData>();
                foreach (var item in dyL) {
                    var dps = item.GetData_B(fb, ft, GSL);
                    if (dps == null) continue;
                    // Only members with data count toward the group size appended to the name.
                    lianglib++;
                    datas.AddRange(dps);
                }
                if (datas.Count > 0) {
                    N += lianglib > 1 ? ("*" + lianglib.ToString() + "个") : "";
                  
                    var mzs = new List<string> { N + "#" +
                      Cherry.ZAN.CR( dyL[0].GuJinZJ.ToString()) };
                    var arKEY = new ArrayList();
                    arKEY = OutBookData.OutRow(datas, mzs, N, "", 1);
                    if (isTU) {

                        var ss = SetImage.GetImage(dyL[0], mzs);
                        if (ss != null) arsOut.Add(ss);
                    }
                    if (isBook && arKEY.Count > 0) arsOut.AddRange(arKEY);
                }
            }
            if (arsOut.Count > 0) return arsOut;
            return null;

        }

        /// <summary>
        /// 比较两个遍历是否相同,是否修改过
        /// </summary>
        /// <param name="dy1"></param>
        /// <param name="dy2"></param>
        /// <returns></returns>
        private bool NearEqual(QuaveroT dy1, QuaveroT dy2, Floor FB, Floor F, Floor FT, bool SJ = true) {
            // Two items match when their gujinZJ text is equal and either both have no bars or
            // both have the same count of at least two bars whose first two data rows agree. Bars
            // beyond index 1 are not compared, and items with exactly one bar each fall through to
            // false, so such items never share a group.
            if (dy1.gujinZJ.ToString() != dy2.gujinZJ.ToString()) return false;
            if (dy1.Arcs == null && dy2.Arcs == null) return true;
            if (dy1.Arcs.Count == 0 && dy2.Arcs.Count == 0) return true;
            if (dy1.Arcs == null || dy2.Arcs == null || dy1.Arcs.Count != dy2.Arcs.Count) return false;
            {
                if (dy1.Arcs.Count > 1 && dy1.Arcs.Count > 1)
                {
                    OutBookData d1 = GetData0(dy1, FB, F, FT, 0, SJ), d2 = GetData0(dy1, FB, F, FT, 1, SJ);
                    OutBookData d3 = GetData0(dy2, FB, F, FT, 0, SJ), d4 = GetData0(dy2, FB, F, FT, 1, SJ);
                    // The crossed test lets the two bars appear in either order.
                    if (DEqual(d1, d3) && DEqual(d2, d4)) return true;
                    if (DEqual(d1, d4) && DEqual(d2, d3)) return true;
                    return false;
                }
            }
            return false;

        }
        public OutBookData GetData0(QuaveroT dy, Floor FB, Floor Floor, Floor FT, int index, bool SJ) {
            // SJ selects GetData_T, called with the QuaveroT and all three floors, or GetData_B,
            // called with the floors and dy.GetSBGAO.
            if (SJ)
                return dy.Arcs[index].GetData_T(dy, FB, Floor, FT);
            else
                return dy.Arcs[index].GetData_B(FB, Floor, FT, dy.GetSBGAO);
        }
        private bool DEqual(OutBookData d1, OutBookData d2) {
            // Null on either side counts as different; otherwise six fields must match exactly.
            if (d1 == null || d2 == null) return false;
            if (d1.ZJ == d2.ZJ && d1.L == d2.L && d1.BWG == d2.BWG && d1.TWG == d2.TWG &&
                d1.J1 == d2.J1 && d1.J2 == d2.J2) return true;
            return false;
        }

        /// <summary>
        /// 导出柜筋加长明细
        /// </summary>
        /// <param name="isTU"></param>
        /// <param name="isBook"></param>
        /// <returns></returns>
        public ArrayList OutRowS_N(
            SortedList<string, int[]> LS, bool isT, int[] GSL,
            bool isTU, bool isBook, bool isSl) {
            // Counts QuaveroT names from DBText labels: ZAN.GouJinan extracts a name from each
            // text, labels giving an empty name are skipped, and copies of a label are removed
            // before counting. Each name is looked up in QuaveroKu.QuaveroES; hits become row
            // blocks with the count as multiplier, misses are collected into Message_.
            string Message_ = "";
            var txs0 = new SortedList<string, int>();
            var txss = Blocks.OfType<DBText>().ToList();
            if (txss.Count == 0) return null;
            if (isSl) {
                txss = txss.Where(e => e.isSelected).ToList();
                if (txss.Count == 0) return null;
            }
            while (txss.Count > 0) {
                var tx = txss[0];
                txss.RemoveAt(0);
                string s1 = tx.TextString;
                string jin = Cherry.ZAN.GouJinan("|YT|ET|", ref s1, false);
                if (jin == "") continue;
                // Copies equal to tx under Remove are dropped so one label counts once, while
                // separate labels for the same name raise its count.
                txss.RemoveAll(t => Remove(tx, t));
                if (txs0.ContainsKey(jin)) {
                    txs0[jin] = txs0[jin] + 1;
                }
                else txs0.Add(jin, 1);

            }
            if (txs0.Count == 0) return null;
            var keys0 = txs0.Keys.ToList();
            Cherry.ZAN.OrderBy(keys0, Cherry.ZAN.CompareName);
            var lsess = this.Engineering.QuaveroKu.QuaveroES(this);
            ArrayList arsOut = new ArrayList();
            for (int i = 0; i < txs0.Count; i++) {
                string N = keys0[i];
                int slead = txs0[N];
                var gj0 = lsess.FirstOrDefault(d => d.Name == N);
                if (gj0 == null) {
                    Message_ += string.Format("音拓定义里未包含该组骨筋[{0}] ", N);
                    continue;
                }
                List<OutBookData> datas = null;
                // isT passes the storey height times 1000 and the floor's LH, BJM and TJM;
                // otherwise these are zeros and the last flag is true. Bf1, Bf2 and the joint-type
                // and Lae callbacks are passed in both cases.
                if (isT) datas = gj0.GetData_C(LS, GSL, (int)(CENGAO * 1000),
                    LH, BJM, TJM, Bf1, Bf2, false, this.GetJointType, this.Lae);
                else datas = gj0.GetData_C(LS, GSL, 0, 0, 0, 0, Bf1, Bf2, true, this.GetJointType, this.Lae);
                if (datas == null) { continue; }
                if (datas.Count <= 0) { continue; }
                N += slead > 1 ? "*" + slead.ToString() + "个" : "";
                var mzs = new List<string> { N + "#" + gj0.GuJin.RepString };
                string mianji1 = (Math.Round(gj0.Area() * CENGAO, 2)).ToString();
                var arKEY = OutBookData.OutRow(datas, mzs, N, mianji1, slead);
                if (isTU) {
                    var ss = SetImage.GetImage(gj0, mzs);
                    if (ss != null) arsOut.Add(ss);
                }
                if (isBook && arKEY.Count > 0) arsOut.AddRange(arKEY);
            }
            // When names were missing, the user is asked whether to ignore them; No, the default
            // button, discards every row and returns null.
            if (Message_ != "")
                if (System.Windows.Forms.MessageBox.Show("部分固筋构件未输出,请检查"
                + Message_ + "确认忽略这些构件不导出吗?", "提示", System.Windows.Forms.MessageBoxButtons.YesNo,
            System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No) return null;
            if (arsOut.Count > 0) return arsOut;
            return null;

        }

        /// <summary>
        /// Two labels count as copies when text, oblique and height are equal and the &amp; of
        /// their Position values is below 401; that &amp; operator belongs to the Position type.
        /// </summary>
        bool Remove(DBText t1, DBText t2) {
            if (t1.TextString != t2.TextString) return false;
            if (t1.Oblique != t2.Oblique) return false;
            if (t1.Height != t2.Height) return false;
            if ((t1.Position & t2.Position) < 1 + 400) return true;
            return false;
        }
        /// <summary>
        /// Same label counting as OutRowS_N; for each name found in QuaveroES it adds the GuJin JJ
        /// and JJ2 pair and the pair of each Labeling's BiaoZhu to data. Names not found are
        /// skipped without a message.
        /// </summary>
        public void SetGuJinTaoZengDataB(GuJinTaoZengData data, bool isSl) {
            var txs0 = new SortedList<string, int>();
            var txss = Blocks.OfType<DBText>().ToList();
            if (txss.Count == 0) return;
            if (isSl) {
                txss = txss.Where(e => e.isSelected).ToList();
                if (txss.Count == 0) return;
            }
            while (txss.Count > 0) {
                var tx = txss[0];
                txss.RemoveAt(0);
                string s1 = tx.TextString;
                string jin = Cherry.ZAN.GouJinan("|YT|ET|", ref s1, false);
                if (jin == "") continue;
                txss.RemoveAll(t => Remove(tx, t));
                if (txs0.ContainsKey(jin)) {
                    txs0[jin] = txs0[jin] + 1;
                }
                else txs0.Add(jin, 1);

            }
            if (txs0.Count == 0) return;
            var keys0 = txs0.Keys.ToList();
            Cherry.ZAN.OrderBy(keys0, Cherry.ZAN.CompareName);
            var lsess = this.Engineering.QuaveroKu.QuaveroES(this);
            for (int i = 0; i < txs0.Count; i++) {
                string N = keys0[i];
                int slead = txs0[N];
                var gj0 = lsess.FirstOrDefault(d => d.Name == N);
                if (gj0 == null) continue;
                var 绑扎节点 = gj0.GuJin;
                data.Add(绑扎节点.JJ, 绑扎节点.JJ2);
                var bzG = gj0.Blocks.OfType<Labeling>().ToList();
                foreach (var item in bzG)
                {
                    var 绑扎点 = item.BiaoZhu;
                    data.Add(绑扎点.JJ, 绑扎点.JJ2);
                }
            }
        }
    }
}
