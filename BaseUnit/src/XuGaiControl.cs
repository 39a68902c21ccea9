using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Grand;
using Snow;
using BaseLib;
using System.Text.RegularExpressions;
using System.Reflection;
using System.ComponentModel;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;
namespace BaseUnit
{
    [Snow.Snow(ControlName = "钢筋修改",ImageName = "")]
    public class XuGaiControl : UserControl
    {
        public XuGaiControl()
        {
            InitializeComponent();
            EntityPropertyControl.EntityPiPenTool_SetValue = EntityPiPenTool.SetValue;
            EntityPropertyControl.EntityPiPenTool_Draw = EntityPiPenTool.Draw;
        }

        private void XuGaiControl_Load(object sender, EventArgs e)
        {
            // A fresh XuGaiData is enough here because all its values come from ConfigKeeper.
            this.propertyGrid1.SelectedObject = new XuGaiData();
        }
        /// <summary>
        /// 修改数据
        /// </summary>
        public XuGaiData Setup = new XuGaiData();
        /// <summary>
        /// 修改数据
        /// </summary>
        public XuGaiData Setup2
        {
            get
            {
                return (XuGaiData)this.propertyGrid1.SelectedObject;
            }
        }
        public void 修改编号_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null)
            {
                return;
            }
            // Single-bar increment. GetHao runs once per entity, so every bar in the pick gets its
            // own number. Returning false ends the tool after one pick.
            XiuGaiTool.SetValue((ES, doc) =>
            {
                foreach (Entity en in ES)
                {
                    System.Reflection.PropertyInfo p = en.GetType().GetProperty("NumString");
                    if (p!=null)
                    {
                        doc.AddRecord(new RevokeModify(en));
                        p.SetValue(en, this.GetHao(), null);
                        en.Created();
                    }
                }
                return false;//不再重复
            }, null);
            draw.Command(XiuGaiTool.Draw,true);
        }
        public void 修改编号2_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null)
            {
                return;
            }

            // Single-pick increment. One number is shared by all bars in a pick. Returning true
            // keeps the tool picking until an empty selection ends it.
            XiuGaiTool.SetValue((ES, doc) =>
            {
                if (ES.Length == 0)
                {
                    return false;
                }
                // The number is taken once, before the loop, so the counter advances only once per
                // pick.
                string n=this.GetHao();
                foreach (Entity en in ES)
                {
                    System.Reflection.PropertyInfo p = en.GetType().GetProperty("NumString");
                    if (p != null)
                    {
                        doc.AddRecord(new RevokeModify(en));
                        p.SetValue(en, n, null);
                        en.Created();
                    }
                }
                return true;//可以继续
            }, null);
            draw.Command(XiuGaiTool.Draw, true);
        }
        public void 修改编号3_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null)
            {
                return;
            }

            XiuGaiTool.SetValue((ES, doc) =>
            {
                if (ES.Length == 0)
                {
                    return false;
                }
                // The undo record is added before the number changes, so undo restores the old
                // number.
                Action<Entity, string> SetBH = (Entity e2, string n) =>
                {
                    System.Reflection.PropertyInfo p = e2.GetType().GetProperty("NumString");
                    if (p != null)
                    {
                        doc.AddRecord(new RevokeModify(e2));
                        p.SetValue(e2, n, null);
                        e2.Created();
                    }
                };

                //钢筋
                List<SteelLine> ls1 = ES.Where(m => m is SteelLine).Select(m => (SteelLine)m).ToList();
                // Longest bars get the lowest numbers. OrderBy is stable, so after Reverse, bars
                // of equal length come in reverse selection order. Groups are numbered in this
                // order: steel lines, SLGJ, special lines, walls. Reordering the blocks changes
                // which group receives the lower numbers.
                ls1 = ls1.OrderBy(k=>k.Length).ToList();
                ls1.Reverse();
                // Each pass uses one number, so n distinct shapes use n numbers.
                while(ls1.Count>0)
                {
                    string n = this.GetHao();
                    SteelLine l1 = ls1[0];
                    SetBH(l1,n);
                    ls1.RemoveAt(0);
                    // Every bar Identical to the current one takes the same number and leaves the
                    // list. The i-- keeps the index on the element that slid into the removed
                    // slot.
                    for (int i = 0 ; i < ls1.Count; i++)
                    {
                        if (ls1[i].Identical(l1))
                        {
                            SetBH(ls1[i], n);
                            ls1.RemoveAt(i--);
                        }
                    }
                }

                //SLGJ
                List<SteelFenBu> ls2 = ES.Where(m => m is SteelFenBu).Select(m => (SteelFenBu)m).ToList();
                while (ls2.Count > 0)
                {
                    string n = this.GetHao();
                    SteelFenBu l2 = ls2[0];
                    SetBH(l2, n);
                    ls2.RemoveAt(0);
                    for (int i = 0; i < ls2.Count; i++)
                    {
                        if (ls2[i].Identical(l2))
                        {
                            SetBH(ls2[i], n);
                            ls2.RemoveAt(i--);
                        }
                    }
                }

                //特殊构造线
                List<SpecialLine> ls5 = ES.Where(m => m is SpecialLine).Select(m => (SpecialLine)m).ToList();
                // Special lines are never grouped; each one gets its own number.
                for (int i = 0; i < ls5.Count; i++)
                {
                    SetBH(ls5[i], this.GetHao());
                }

                //桥墩
                List<WallGrap> ls3 = ES.Where(m => m is WallGrap).Select(m => (WallGrap)m).ToList();

                string n2 = "";
                for (int i = 0; i < ls3.Count; i++)
                {
                    if (ls3[i] == null)
                    {
                        continue;
                    }
                    n2 = this.GetHao();
                    WallGrap w = ls3[i];
                    // Walls are nulled out instead of removed. Nulls are skipped in both loops, so
                    // identical walls are grouped the same way the removal loops above group bars.
                    ls3[i] = null;
                    SetBH(w,n2);
                    for (int j = i + 1; j < ls3.Count; j++)
                    {
                        if (ls3[j] == null)
                        {
                            continue;
                        }
                        if (w.Identical(ls3[j]))
                        {
                            SetBH(ls3[j], n2);
                            ls3[j] = null;
                        }
                    }
                }
                return false;//不再重复
            }, null);
            draw.Command(XiuGaiTool.Draw, true);
        }


        /// <summary>
        /// ZJ is read in three forms, tried in this order: a full spec with count (isMethod), a
        /// diameter spec without count (ZJ1 != 0), or a bare count. The first form that parses
        /// decides what gets changed.
        /// </summary>
        public void 修改直径数量_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null)
            {
                return;
            }
            string zj = this.Setup.ZJ;
            if (string.IsNullOrWhiteSpace(zj))
            {
                return;
            }
            SL_2JB_2ZJ zj2 = new SL_2JB_2ZJ(zj);
            if (zj2.isMethod)
            {
                XiuGaiTool.SetValue((ES, doc)=>
                {
                    if (ES.Length == 0)
                    {
                        return false;
                    }
                    // Setup.ZJ is parsed again at each pick, so the value in the grid at that
                    // moment is used, not the one at click time. If it no longer parses in this
                    // form, the tool ends.
                    SL_2JB_2ZJ jz=new SL_2JB_2ZJ(Setup.ZJ);
                    if (!jz.isMethod)
                    {
                        return false;
                    }
                    foreach (Entity en in ES)
                    {
                        if (en is SteelLine)
                        {
                            var sl = (SteelLine)en;
                            // Bars that already match get no undo record and no redraw.
                            if (sl.JBZJ.SL == jz.SL && sl.JBZJ.JB1 == jz.JB1 && sl.JBZJ.ZJ1 == jz.ZJ1 && sl.JBZJ.JB2 == jz.JB2 && sl.JBZJ.ZJ2 == jz.ZJ2)
                            { }
                            else
                            {
                                doc.AddRecord(new RevokeModify(en));
                                sl.JBZJ = jz;
                                en.Created();
                            }
                        }
                    }
                    return false;//不再重复
                }, null);
                draw.Command(XiuGaiTool.Draw, true);
                return;
            }
            else
            {
                Grand.JB_2ZJ zj3 = (Grand.JB_2ZJ)zj;
                if (zj3.ZJ1 != 0)
                {
                    XiuGaiTool.SetValue((ES, doc) =>
                    {
                        if (ES.Length == 0)
                        {
                            return false;
                        }
                        Grand.JB_2ZJ JBZJ = (Grand.JB_2ZJ)Setup.ZJ;
                        if (JBZJ.ZJ1 == 0)
                        {
                            return false;
                        }
                        doc.StartRecord();
                        foreach (Entity en in ES)
                        {
                            if (en is SteelLine)
                            {
                                var sl = (SteelLine)en;
                                var a = sl.JBZJ;
                                if (a.JB1 == JBZJ.JB1 && a.ZJ1 == JBZJ.ZJ1 && a.JB2 == JBZJ.JB2 && a.ZJ2 == JBZJ.ZJ2)
                                {
                                    continue;
                                }
                                doc.AddRecord(new RevokeModify(en));
                                // The bar keeps its own count: its SL is put in front of the new
                                // diameter spec.
                                sl.JBZJ = new SL_2JB_2ZJ(sl.JBZJ.SL + JBZJ.ToString());
                                en.Created();
                            }
                            else if (en is SpecialLine)
                            {
                                var sl = (SpecialLine)en;
                                var a = sl.JBZJ;
                                if (a.JB1 == JBZJ.JB1 && a.ZJ1 == JBZJ.ZJ1 && a.JB2 == JBZJ.JB2 && a.ZJ2 == JBZJ.ZJ2)
                                {
                                    continue;
                                }
                                doc.AddRecord(new RevokeModify(en));
                                // Special lines keep their own spacing JJ after the "@".
                                sl.JBZJ = new JB_2ZJ_JJ(JBZJ + "@" + sl.JBZJ.JJ);
                                en.Created();
                            }
                        }
                        doc.EndRecord();
                        return false;//不再重复
                    }, null);
                    draw.Command(XiuGaiTool.Draw, true);
                    return;
                }
                else
                {
                    // Last form: only the digits are used, as the bar count. If there is no
                    // positive number, nothing starts.
                    string n = UtilityB.Extract(ref zj, @"\d+", "");
                    if (n == "" || (int)Grand.Text.Val(n) <= 0)
                    {
                        return;
                    }
                    XiuGaiTool.SetValue((ES, doc) =>
                    {
                        if (ES.Length == 0)
                        {
                            return false;
                        }
                        string s = this.Setup.ZJ;
                        s = UtilityB.Extract(ref s, @"\d+", "");
                        int count = (int)Grand.Text.Val(s);
                        if (count <= 0)
                        {
                            return false;
                        }
                        // In this form only SteelLine counts change; other entities are ignored.
                        foreach (Entity en in ES)
                        {
                            if (en is SteelLine)
                            {
                                var sl = (SteelLine)en;
                                if (sl.SL == count)
                                {
                                    continue;
                                }
                                doc.AddRecord(new RevokeModify(en));
                                sl.SL = count;
                                en.Created();
                            }
                        }
                        return false;//不再重复
                    }, null);
                    draw.Command(XiuGaiTool.Draw, true);
                }
            }
        }

        public void 修改弯钩_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null)
            {
                return;
            }
            // The hook set in the grid is captured here. Grid edits made while the command runs
            // apply only after the next click.
            XuGaiControl._Data = Setup.LEnd;
            XuGaiControl._ZhiGaiChang = false;
            draw.Command(XuGaiWanGou, true);
        }
        public void 修改弯钩_Click2(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null)
            {
                return;
            }
            XuGaiControl._Data = Setup.LEnd;
            XuGaiControl._ZhiGaiChang = true;
            draw.Command(XuGaiWanGou, true);
        }
        public static SteelEnd _Data;
        public static bool _ZhiGaiChang;
        /// <summary>
        /// Hook replacement command. It repeats picks until one is cancelled, and each pick is one
        /// undo group. _Data and _ZhiGaiChang are static because the command is static. They are
        /// set by the click handlers, so the hook used is the one in the grid at click time.
        /// </summary>
        internal static void XuGaiWanGou(Editor t)
        {
            while (true)
            {
                PromptEntitySResult en = t.PickEntityS("选择要修改的钢筋", e2 => e2 is SteelLine || e2 is SpecialLine || e2 is SteelFenBu || e2 is WallGrap);
                if (en.Status!= PromptStatus.OK)
                {
                    return;
                }
                // The box centre is used to choose an end when neither end lies inside the box.
                Point2d core = en.Bound.Core;
                SteelEnd end= _Data;
                t.StartRecord();
                foreach (Entity e in en.Value)
                {
                    if (e is SteelLine)
                    {
                        SteelLine j = (SteelLine)e;
                        bool s1;
                        bool s2;
                        XuGaiWanGou2(en.Bound, core, j, end, out s1, out s2);
                        if (s1||s2)
                        {
                            t.AddRecord(new RevokeModify(e));
                        }
                        if (s1)
                        {
                            j.LEnd = GaiEnd(j.LEnd, end);
                        }

                        if (s2)
                        {
                            j.REnd = GaiEnd(j.REnd, end);
                        }
                        if (s1||s2)
                        {
                            e.Created();
                        }
                    }
                    else if (e is WallGrap)
                    {
                        bool revok = false;
                        WallGrap wg = (WallGrap)e;
                        // For a wall, the box picks the inner bars. The undo record and the redraw
                        // go on the wall itself.
                        SteelLine[] ss = wg.PickSteelLines(t, en.Bound);
                        if (ss != null)
                        {
                            for (int i = 0; i < ss.Length; i++)
                            {
                                bool s1;
                                bool s2;
                                XuGaiWanGou2(en.Bound, core, ss[i], end, out s1, out s2);
                                if ((s1 || s2) && !revok)
                                {
                                    t.AddRecord(new RevokeModify(e));
                                }
                                if (s1 || s2)
                                {
                                    revok = true;
                                }
                                if (s1)
                                {
                                    ss[i].LEnd = GaiEnd(ss[i].LEnd, end);
                                }

                                if (s2)
                                {
                                    ss[i].REnd = GaiEnd(ss[i].REnd, end);
                                }
                            }
                        }
                        if (revok)
                        {
                            e.Created();
                        }
                    }
                    else if (e is SpecialLine)
                    {
                        SpecialLine en33 = (SpecialLine)e;
                        // Pure red special lines are left untouched.
                        if (en33.Color.R == 255 && en33.Color.G == 0 && en33.Color.B == 0)
                        {
                            continue;
                        }
                        Point2d p1 = default(Point2d);
                        Point2d p2 = default(Point2d);
                        en33.GetGeometry(ref p1,ref p2);
                        bool s1 = en.Bound.Contain(p1);
                        bool s2 = en.Bound.Contain(p2);
                        if (!s1 && !s2)
                        {
                            double R = (p2 - p1).Length();
                            double div = (p2 - p1).Normal() * (core - p1);
                            s1 = div < R / 2;
                            s2 = !s1;
                        }
                        s1 = s1 && !SteelEnd.Identical(end, en33.LEnd);
                        s2 = s2 && !SteelEnd.Identical(end, en33.REnd);
                        if (s1 || s2)
                        {
                            t.AddRecord(new RevokeModify(e));
                        }
                        if (s1)
                        {
                            en33.LEnd = GaiEnd(en33.LEnd, end);
                        }
                        if (s2)
                        {
                            en33.REnd = GaiEnd(en33.REnd, end);
                        }
                        if (s1 || s2)
                        {
                            e.Created();
                        }
                    }
                }
                t.EndRecord();
            }
        }
        //返回修改后的，end：被修改的，nend:修改值
        private static SteelEnd GaiEnd(SteelEnd end,SteelEnd nend)
        {
            // In no-direction-change mode (_ZhiGaiChang), the old end's isUP is copied onto the
            // new end so the hook stays on its side. An end that had no hook simply takes the new
            // one.
            if (end == null||!_ZhiGaiChang)
            {
                return nend;
             }
            nend.isUP = end.isUP;
             return nend;
        }
        /// <summary>
        /// Decides which ends of a bar get the new hook. Ends inside the box are chosen. If neither
        /// is inside, div is compared with half the bar length R. With R = 3000, div = 1000 chooses
        /// the left end and div = 2000 the right end. Ends already Identical to the target are
        /// dropped, so unchanged bars record no undo.
        /// </summary>
        private static void XuGaiWanGou2(Bound2d bound, Point2d core,SteelLine j,SteelEnd end,out bool s1,out bool s2)
        {
            s1 = bound.Contain(j.StartPoint);
            s2 = bound.Contain(j.EndPoint);
            if (!s1 && !s2)
            {
                double R = j.Vector.Length();
                double div = j.Vector.Normal() * (core - j.StartPoint);
                s1 = div < R / 2;
                s2 = !s1;
            }
            s1 = s1 ? !SteelEnd.Identical(end, j.LEnd) : false;
            s2 = s2 ? !SteelEnd.Identical(end, j.REnd) : false;
        }

        public void 修改接头_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            // An unknown joint type returns before any tool starts.
            if (draw == null || Setup.JeTou == ChineJointType.未知)
            {
                return;
            }
            XuGaiJieTouTool.SetValue((JointType)Setup.JeTou,Setup.JeTouLong);
            draw.Command(XuGaiJieTouTool.Draw, true);
        }

        static void PlaceJoin(object dc)
        {

        }

        public void 放接头_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null || Setup.JeTou == ChineJointType.未知)
            {
                return;
            }
            FangJeTouTool.SetValue((JointType)Setup.JeTou, Setup.JeTouLong);
            draw.Command(FangJeTouTool.Draw, true);
        }

        public void 重算接头_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null || Setup.JeTou == ChineJointType.未知)
            {
                return;
            }
            CuongShanJieTouTool.SetValue((JointType)Setup.JeTou, Setup.JeTouLong);
            draw.Command(CuongShanJieTouTool.Draw, true);
        }

        public void button1_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null)
            {
                return;
            }
            draw.Command(SteelLineZhaKaiTool.Draw, true);
        }

        public void button2_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null)
            {
                return;
            }
            // Reverse tool. For a wall, the wall's bar at the clicked point is reversed. The undo
            // record is on the picked entity, which is the wall itself. Returning true means a bar
            // was reversed.
            XiuGaiTool.SetValue(null,(en,doc,fpt) =>
                {
                    SteelLine line = null;
                    if (en is WallGrap)
                    {
                        WallGrap w = (WallGrap)en;
                        line = w.PickSteelLine(doc,  fpt);
                    }
                    else if (en is SteelLine)
                    {
                        line = (SteelLine)en;
                    }
                    if (line != null)
                    {
                        doc.AddRecord(new RevokeModify(en));
                        line.FanXiang();
                        return true;
                    }
                    return false;
                }
            );
            draw.Command(XiuGaiTool.Draw, true);
        }

        public void button3_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null)
            {
                return;
            }
            draw.Command(DaDuanGangJinTool.Draw, true);
        }



        /// <summary>
        /// Returns the number for the next bar and advances the stored counter. The first "digits
        /// +" in BHao is the counter. For "A12+" it returns "A12" and stores "A13+". A "?" right
        /// after the plus is carried over, so "12+?" returns "12" and stores "13+?". Text without a
        /// plus is returned unchanged and never advances. Blank text returns "".
        /// </summary>
        private string GetHao()
        {
            string bh0 = Setup.BHao;
            string bh = bh0;
            if (string.IsNullOrWhiteSpace( bh0))
            {
                return "";
            }
            string x = @"(?<A>\d+)\s*[+](?<B>[?])?";
            if (Regex.IsMatch(bh0, x))
            {
                Match m = Regex.Match(bh0, x);
                string n = m.Groups["A"].Value;
                // Only the first match is rewritten, so any later "digits +" in the text stays as
                // typed.
                bh = new Regex(x).Replace(bh0, n, 1);
                int n2 = (int)Grand.Text.Val(n) + 1;
                bh0 = new Regex(x).Replace(bh0, n2.ToString() + "+" + m.Groups["B"].Value, 1);
                Setup.BHao = bh0;
                // Assigning the same object again makes the grid re-read its properties, so the
                // advanced number shows at once.
                this.propertyGrid1.SelectedObject = this.propertyGrid1.SelectedObject;
            }
            return bh.Trim();
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // The menu is rebuilt for the selected grid row each time it opens. Rows without
            // actions cancel the opening, so no menu shows.
            PropertyGrid p = (PropertyGrid)this.contextMenuStrip1.SourceControl;
            GridItem g = p.SelectedGridItem;
            string n = g.PropertyDescriptor.Name;
            this.contextMenuStrip1.Items.Clear();
            if (n == "JeTou" || n == "JeTouLong")
            {
                ToolStripMenuItem t1 = new ToolStripMenuItem("修改接头");
                ToolStripMenuItem t2 = new ToolStripMenuItem("放置接头");
                ToolStripMenuItem t3 = new ToolStripMenuItem("重算");
                t1.Click += 修改接头_Click;
                t2.Click += 放接头_Click;
                t3.Click += 重算接头_Click;
                this.contextMenuStrip1.Items.Add(t1);
                this.contextMenuStrip1.Items.Add(t2);
                this.contextMenuStrip1.Items.Add(t3);
            }
            else if (n == "BHao")
            {
                ToolStripMenuItem t1 = new ToolStripMenuItem("修改编号(单根递增)");
                ToolStripMenuItem t2 = new ToolStripMenuItem("修改编号(单次递增)");
                ToolStripMenuItem t3 = new ToolStripMenuItem("修改编号(相同递增)");
                t1.Click += 修改编号_Click;
                t2.Click += 修改编号2_Click;
                t3.Click += 修改编号3_Click;
                this.contextMenuStrip1.Items.Add(t1);
                this.contextMenuStrip1.Items.Add(t2);
                this.contextMenuStrip1.Items.Add(t3);
            }
            else if (n == "LEnd")
            {
                ToolStripMenuItem t1 = new ToolStripMenuItem("修改弯钩");
                ToolStripMenuItem t12 = new ToolStripMenuItem("修改弯钩(不改方向)");
                ToolStripMenuItem t2 = new ToolStripMenuItem("弯钩反向");
                t1.Click += 修改弯钩_Click;
                t12.Click += 修改弯钩_Click2;
                t2.Click += 弯钩反向_Click;
                this.contextMenuStrip1.Items.Add(t1);
                this.contextMenuStrip1.Items.Add(t12);
                this.contextMenuStrip1.Items.Add(t2);
            }
            else
            {
                ToolStripMenuItem t = new ToolStripMenuItem("修改");
                if (n == "ZJ")
                {
                    t.Text = "修改直径或数量";
                    t.Click += 修改直径数量_Click;
                }
                else
                {
                    this.contextMenuStrip1.Items.Add(t);
                    e.Cancel = true;
                    return;
                }
                this.contextMenuStrip1.Items.Add(t);
            }
        }

        public void 弯钩反向_Click(object sender, EventArgs e)
        {
            SnowDraw draw = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null)
            {
                return;
            }
            _Data = Setup.LEnd;
            draw.Command(XuGaiWanGou2, true);
        }



        /// <summary>
        /// Hook flip command. It toggles isUP on the chosen ends and loops like XuGaiWanGou until a
        /// pick is cancelled.
        /// </summary>
        internal static void XuGaiWanGou2(Editor t)
        {
            while (true)
            {
                PromptEntitySResult en = t.PickEntityS("选择要修改的钢筋", e2 => e2 is SteelLine || e2 is SpecialLine || e2 is SteelFenBu || e2 is WallGrap);
                if (en.Status != PromptStatus.OK)
                {
                    return;
                }
                Point2d core = en.Bound.Core;
                t.StartRecord();
                foreach (Entity e in en.Value)
                {
                    if (e is SteelLine)
                    {
                        SteelLine j = (SteelLine)e;
                        bool s1;
                        bool s2;
                        WanGouFanXiang(en.Bound, core, j, out s1, out s2);
                        if (s1 || s2)
                        {
                            t.AddRecord(new RevokeModify(e));
                        }
                        if (s1)
                        {
                            j.LEnd.isUP = !j.LEnd.isUP;
                        }

                        if (s2)
                        {
                            j.REnd.isUP = !j.REnd.isUP;
                        }
                        if (s1 || s2)
                        {
                            e.Created();
                        }
                    }
                    else if (e is WallGrap)
                    {
                        bool revok = false;
                        WallGrap wg = (WallGrap)e;
                        SteelLine[] ss = wg.PickSteelLines(t, en.Bound);
                        if (ss != null)
                        {
                            for (int i = 0; i < ss.Length; i++)
                            {
                                bool s1;
                                bool s2;
                                WanGouFanXiang(en.Bound, core, ss[i], out s1, out s2);
                                if ((s1 || s2) && !revok)
                                {
                                    t.AddRecord(new RevokeModify(e));
                                }
                                if (s1 || s2)
                                {
                                    revok = true;
                                }
                                if (s1)
                                {
                                    ss[i].LEnd.isUP = !ss[i].LEnd.isUP;
                                }

                                if (s2)
                                {
                                    ss[i].REnd.isUP = !ss[i].REnd.isUP;
                                }
                            }
                        }
                        if (revok)
                        {
                            e.Created();
                        }
                    }
                    else if (e is SpecialLine)
                    {
                        SpecialLine en33 = (SpecialLine)e;
                        if (en33.Color.R == 255 && en33.Color.G == 0 && en33.Color.B == 0)
                        {
                            continue;
                        }
                        Point2d p1 = default(Point2d);
                        Point2d p2 = default(Point2d);
                        en33.GetGeometry(ref p1, ref p2);
                        bool s1 = en.Bound.Contain(p1);
                        bool s2 = en.Bound.Contain(p2);
                        if (!s1 && !s2)
                        {
                            // Same end choice as WanGouFanXiang, applied to special lines.
                            if (en33.LEnd != null && en33.REnd == null)
                            {
                                s1 = true;
                            }
                            else if(en33.LEnd == null && en33.REnd != null)
                            {
                                s2 = true;
                            }
                            else
                            {
                                double R = (p2 - p1).Length();
                                double div = (p2 - p1).Normal() * (core - p1);
                                s1 = div < R / 2;
                                s2 = !s1;
                            }
                        }
                        if (s1 && en33.LEnd==null)
                        {
                            s1 = false;
                        }
                        if (s2 && en33.REnd==null)
                        {
                            s2 = false;
                        }
                        if (s1 || s2)
                        {
                            t.AddRecord(new RevokeModify(e));
                        }
                        if (s1)
                        {
                            en33.LEnd.isUP = !en33.LEnd.isUP;
                        }
                        if (s2)
                        {
                            en33.REnd.isUP = !en33.REnd.isUP;
                        }
                        if (s1 || s2)
                        {
                            e.Created();
                        }
                    }
                }
                t.EndRecord();
            }
        }


        /// <summary>
        /// Decides which hooks to flip. Ends inside the box are chosen first. Otherwise, a bar with
        /// a hook on one end only flips that end. With hooks on both ends, the half of the bar
        /// nearer the box centre decides, as in XuGaiWanGou2. An end with no hook is never chosen,
        /// since there is nothing to flip.
        /// </summary>
        private static void WanGouFanXiang(Bound2d bound, Point2d core, SteelLine j, out bool s1, out bool s2)
        {
            s1 = bound.Contain(j.StartPoint);
            s2 = bound.Contain(j.EndPoint);
            if (!s1 && !s2)
            {
                if (j.LEnd != null && j.REnd==null)
                {
                    s1 = true;
                }
                else if (j.LEnd == null && j.REnd != null)
                {
                    s2 = true;
                }
                else
                {
                    double R = j.Vector.Length();
                    double div = j.Vector.Normal() * (core - j.StartPoint);
                    s1 = div < R / 2;
                    s2 = !s1;
                }
            }
            if (s1 && j.LEnd == null)
            {
                s1 = false;
            }
            if (s2 && j.REnd == null)
            {
                s2 = false;
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.修改ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.contextMenuStrip1.SuspendLayout();
            this.TableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid1.ContextMenuStrip = this.contextMenuStrip1;
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGrid1.Size = new System.Drawing.Size(237, 99);
            this.propertyGrid1.TabIndex = 1;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.修改ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(101, 26);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // 修改ToolStripMenuItem
            // 
            this.修改ToolStripMenuItem.Name = "修改ToolStripMenuItem";
            this.修改ToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.修改ToolStripMenuItem.Text = "修改";
            // 
            // button1
            // 
            this.button1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button1.Location = new System.Drawing.Point(3, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(71, 21);
            this.button1.TabIndex = 2;
            this.button1.Text = "炸开钢筋";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button2.Location = new System.Drawing.Point(80, 3);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(71, 21);
            this.button2.TabIndex = 3;
            this.button2.Text = "反向钢筋";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button3.Location = new System.Drawing.Point(157, 3);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(71, 21);
            this.button3.TabIndex = 4;
            this.button3.Text = "打断钢筋";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // TableLayoutPanel1
            // 
            this.TableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.TableLayoutPanel1.ColumnCount = 3;
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.TableLayoutPanel1.Controls.Add(this.button1, 0, 0);
            this.TableLayoutPanel1.Controls.Add(this.button2, 1, 0);
            this.TableLayoutPanel1.Controls.Add(this.button3, 2, 0);
            this.TableLayoutPanel1.Location = new System.Drawing.Point(3, 102);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            this.TableLayoutPanel1.RowCount = 1;
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel1.Size = new System.Drawing.Size(231, 27);
            this.TableLayoutPanel1.TabIndex = 6;
            // 
            // XuGaiControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.TableLayoutPanel1);
            this.Controls.Add(this.propertyGrid1);
            this.Name = "XuGaiControl";
            this.Size = new System.Drawing.Size(237, 132);
            this.Load += new System.EventHandler(this.XuGaiControl_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.TableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 修改ToolStripMenuItem;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;

        /// <summary>
        /// 修改数据
        /// </summary>
        public class XuGaiData
        {
            [DisplayName("编号")]
            public string BHao
            {
                get
                {
                    return ConfigKeeper.GetValue<string>("ZL/修改/BHao", "");
                }
                set
                {
                    ConfigKeeper.SetValue<string>("ZL/修改/BHao", value.Trim());
                }
            }

            [DisplayName("直径")]
            public string ZJ
            {
                get
                {
                    return ConfigKeeper.GetValue<string>("ZL/修改/ZJ", "C8@200");
                }
                // Stores ZJ in a normalised form. A full spec or a diameter spec is saved as its
                // own ToString. Otherwise only a positive count is kept. Blank or unparsable input
                // leaves the stored value unchanged.
                set
                {
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        return;
                    }
                    SL_2JB_2ZJ a = new SL_2JB_2ZJ(value);
                    if (a.isMethod)
                    {
                        ConfigKeeper.SetValue<string>("ZL/修改/ZJ", a.ToString());
                        return;
                    }
                    Grand.JB_2ZJ b = (Grand.JB_2ZJ)value;
                    if (b.ZJ1 != 0)
                    {
                        ConfigKeeper.SetValue<string>("ZL/修改/ZJ", b.ToString());
                        return;
                    }
                    string n = UtilityB.Extract(ref value, @"\d+", "");
                    if (n != "" && (int)Grand.Text.Val(n) > 0)
                    {
                        ConfigKeeper.SetValue<string>("ZL/修改/ZJ", n);
                    }
                }
            }

            [System.ComponentModel.Editor(typeof(WanGouEditorUI), typeof(System.Drawing.Design.UITypeEditor))]
            [DisplayName("弯钩")]
            public SteelEnd LEnd
            {
                get
                {
                    return SteelEnd.NewEnd(ConfigKeeper.GetValue<string>("ZL/修改/LEnd", ""));
                }
                set
                {
                    // A null hook is stored as "".
                    ConfigKeeper.SetValue<string>("ZL/修改/LEnd", value == null ? "" : value.GetString());
                }
            }

            [DisplayName("接头类型")]
            public ChineJointType JeTou
            {
                get
                {
                    return ConfigKeeper.GetValue<ChineJointType>("ZL/修改/JeTou", default(ChineJointType));
                }
                set
                {
                    ConfigKeeper.SetValue<ChineJointType>("ZL/修改/JeTou", value);
                }
            }

            [DisplayName("接头长度")]
            public string JeTouLong
            {
                get
                {
                    return ConfigKeeper.GetValue<string>("ZL/修改/JeTouLong", "500");
                }
                set
                {
                    ConfigKeeper.SetValue<string>("ZL/修改/JeTouLong", value.Trim());
                }
            }
        }
    }
}
