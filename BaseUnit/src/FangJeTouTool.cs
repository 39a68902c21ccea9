/*
 * Three joint-editing commands for bars picked directly or inside a WallGrap, each configured by
 * SetValue with a joint type and a length expression. FangJeTouTool adds one joint at the picked
 * point. XuGaiJieTouTool retypes the existing joint under the click. CuongShanJieTouTool drops all
 * joints and recuts the bar from stock lengths. Each evaluates the expression with "d" and the
 * bar's ZJ1, rejects results under 50 for the 绑扎, 搭绑 and 双面焊 types, and uses length 0 for every
 * other type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Snow;
using Grand;
using System.Drawing;
using BaseLib;

namespace BaseUnit
{
    internal static class FangJeTouTool
    {
        private static JointType JTY;
        private static string JeLen = "";
        /// <summary>
        /// A null len keeps the previous expression. A blank one trims to "", which yields length
        /// 0.
        /// </summary>
        public static void SetValue(JointType jt, string len)
        {
            JTY = jt;
            if (len != null)
            {
                JeLen = len.Trim();
            }
        }
        static Func<Snow.Entity, bool> ef = delegate(Snow.Entity e) {
            return e is BaseLib.SteelLine
                || e is WallGrap;
        };
        public static void Draw(Snow.Editor t)//接头
        {
            var ra = t.SelectEntity("选择要修改的钢筋", ef);
            if (ra.Status != Snow.PromptStatus.OK) return;
            var pf = ra.Point.To2d();
  
            if (ra.Value is WallGrap)
            {
                var q = (WallGrap)ra.Value;
                var j = q.PickSteelLine(t, ra.Point);
                if (j != null)
                {
                    Fang(t, j, pf);
                    q.Created();
                }
            }
            else
            {
                var j = (BaseLib.SteelLine)ra.Value;
                Fang(t, j, pf);
            }

        }
        private static void Fang(Snow.Editor t, SteelLine j, Point2d pf)
        {
            int len = 0;
            if (JeLen != "")
            {
                // Grand.Exp.Eval receives "d" and the bar's ZJ1; the result is truncated to int,
                // so 49.9 becomes 49 and is then rejected below.
                len = (int)Grand.Exp.Eval(JeLen, false, "d", j.JBZJ.ZJ1);
            }
            if (JTY == JointType.绑扎 || JTY == JointType.搭绑 || JTY == JointType.双面焊)
            {
                if (len < 50) return;
            }
            else
            {
                len = 0;
            }
            // A raw snapshot is taken before AddJoint changes the bar; it becomes an undo record
            // only if AddJoint reports success.
            byte[] bxx = Revoke.GetArray(j);
            if (j.AddJoint(JTY, len, pf))
            {
                t.StartRecord();
                t.AddRecord(new RevokeModify(j, bxx));
                t.EndRecord();
                j.Created();
            }
        }
    }
    internal static class XuGaiJieTouTool
    {
        private static JointType JTY;
        private static string JeLen = "";
        public static void SetValue(JointType jt, string len)
        {
            JTY = jt;
            if (len != null)
            {
                JeLen = len.Trim();
            }
        }
        static Func<Snow.Entity, bool> ef = delegate(Snow.Entity e)
        {
            return e is BaseLib.SteelLine
                || e is WallGrap;
        };
        public static void Draw(Snow.Editor t)//续改接头
        {
            var ra = t.SelectEntity("选择要修改的接头", ef);
            if (ra.Status != Snow.PromptStatus.OK) return;
            var pf = ra.Point.To2d();
            RevokeModify rm = null;
            BaseLib.SteelLine j = null;
            if (ra.Value is WallGrap)
            {
                var q = (WallGrap)ra.Value;
                j = q.PickSteelLine(t, ra.Point);
                // When the bar sits in a wall, the whole WallGrap is snapshotted, because it is
                // what Created is called on afterwards.
                rm = new RevokeModify(q);
            }
            else
            {
                j = (BaseLib.SteelLine)ra.Value;
                rm = new RevokeModify(j);
            }
            // The screen point ra.FPoint is passed so Fang can build a pixel-sized tolerance
            // around the click.
            if (j != null && Fang(t, j, ra.FPoint))
            {
                t.StartRecord();
                t.AddRecord(rm);
                t.EndRecord();
                ra.Value.Created();
            }
        }
        internal static bool Fang(Snow.Editor t, SteelLine j, Point pt)
        {
            // A bar without joints has nothing to retype.
            if (j.JeTouCount == 0) { return false; }

            int len = 0;
            if (JeLen != "")
            {
                len = (int)Grand.Exp.Eval(JeLen, false, "d", j.JBZJ.ZJ1);
            }
            if (JTY == JointType.绑扎 || JTY == JointType.搭绑 || JTY == JointType.双面焊)
            {
                if (len < 50) return false;
            }
            else
            {
                len = 0;
            }
            Vector2d vor = j.Vector.Normal();
            {
                // Converts the corners of a 12-pixel square around the click to model points and
                // projects both onto vor from the bar's StartPoint. The swap below makes ps0 ≤ ps1
                // whatever the bar's direction.
                Point2d p0 = t.GetPoint(new Point(pt.X - 6, pt.Y - 6)).To2d();
                Point2d p1 = t.GetPoint(new Point(pt.X + 6, pt.Y + 6)).To2d();
                double ps0 = vor * (p0 - j.StartPoint);
                double ps1 = vor * (p1 - j.StartPoint);
                if (ps0 > ps1)
                {
                    double x = ps0;
                    ps0 = ps1;
                    ps1 = x;
                }
                double pp = 0;
                // The X values are summed, so pp is joint i's running position. Each joint claims
                // ±max(80, BW) around pp, and the first window overlapping [ps0, ps1] wins. For
                // example, X values 1000 and 1500 give positions 1000 and 2500. With BW 60, a
                // click range of 2450–2470 misses [920, 1080] but hits [2420, 2580].
                for (int i = 0; i < j.JeTouCount; i++)
                {
                    var jt = j.GetJeTou(i);
                    pp += jt.X;
                    double l = Math.Max(80, jt.BW),
                        l0 = Math.Max(ps0, pp - l),
                        l1 = Math.Min(ps1, pp + l);
                    if (l0 <= l1)
                    {
                        // An identical type and length returns false, so the caller records no
                        // undo step.
                        if (jt.JointType == JTY && jt.Lenght == len)
                        {
                            return false;
                        }
                        jt.JointType = JTY;
                        jt.Lenght = len;
                        j.Created();
                        return true;
                    }
                }
                return false;
            }
        }
 
    }
    internal static class CuongShanJieTouTool//完全重新切割
    {
        private static JointType JTY;
        private static string JeLen = "";
        /// <summary>
        /// Holds the last accepted stock-length text between runs; it is shown in both prompts.
        /// </summary>
        private static string LongText = "原材";
        static Func<Snow.Entity, bool> ef = delegate(Snow.Entity e)
        {
            return e is BaseLib.SteelLine
                || e is WallGrap;
        };
        public static void SetValue(JointType jt, string len)
        {
            JTY = jt;
            if (len != null)
            {
                JeLen = len.Trim();
            }
        }
        public static void Draw(Snow.Editor t)
        {
            //输入原材字符串
            var rs = t.InputString("输入长度<" + LongText + ">");
            // A cancelled prompt keeps the previous LongText. The digits extracted from accepted
            // input are joined with a trailing '+', e.g. 9000 and 6000 give "9000+6000+".
            if (rs.Status == Snow.PromptStatus.OK)
            {
                LongText = InputString(rs.Value);
            }
            //重新切割
            int[] len = getLens(LongText);
            // A single undo record spans every picking round until the pick is cancelled.
            t.StartRecord();
            while (true)
            {
                var pr = t.PickEntityS("选择要重算的钢筋<" + LongText + ">", ef);
                if (pr.Status != Snow.PromptStatus.OK) break;
                foreach (var i in pr.Value)
                {
                    var rm = new RevokeModify(i);
                    if (i is BaseLib.SteelLine)
                    {
                        var son = i as BaseLib.SteelLine;
                        if (Fang(son, len))
                        {
                            t.AddRecord(rm);
                        }
                    }
                    else if (i is WallGrap)
                    {
                        var wa = (WallGrap)i;
                        // Inside a wall, only bars within the pick bound are recut. The wall is
                        // recorded if at least one of them changed.
                        var sons = wa.PickSteelLines(t, pr.Bound);
                        bool f = false;
                        if (sons != null)
                        {
                            foreach (var j in sons)
                            {
                                if (Fang(j, len))
                                {
                                    f = true;
                                }
                            }
                        }
                        if (f)
                        {
                            t.AddRecord(rm);
                        }
                    }
                }
            }
            t.EndRecord();
        }
        private static bool Fang(SteelLine j, int[] len)
        {
            // Piece n uses len[n], and the last length repeats once the list runs out. A null list
            // means each bar uses its own YuanCai.
            Func<BaseLib.SteelLine, int, int> fun = delegate(BaseLib.SteelLine e, int un)
            {
                return len != null
                        ? (len != null && un < len.Length )
                            ? len[un]
                            : len[len.Length - 1]
                        : e.YuanCai;
            };
            int ln = 0;
            if (JeLen != "")
            {
                ln = (int)Grand.Exp.Eval(JeLen, false, "d", j.JBZJ.ZJ1);
            }
            if (JTY == JointType.绑扎 || JTY == JointType.搭绑 || JTY == JointType.双面焊)
            {
                if (ln < 50) return false;
            }
            else
            {
                ln = 0;
            }
            // The first piece loses ln2 plus the bend length of LEnd, and each later piece loses
            // ln2 twice. With stock 9000 and ln 700, the first piece is 8650 minus the bend and
            // later pieces are 8300. An odd ln such as 701 gives ln2 350.
            int ln2 = ln / 2;

            //创建一个切割的接头
            int n = 0;
            // Pieces are added until their sum reaches the bar Length, so the last piece may
            // overrun. For Length 20000, 8650, 8300 and 8300 are taken, since 16950 is still
            // short. A non-positive piece aborts before any joint is touched.
            double xs = 0, ys = j.Length;
            var pcs = new List<int>();
            do
            {
                int mxx = fun(j, n++) - ln2;
                if (n > 1) mxx -= ln2;
                if (n == 1 && j.LEnd != null)//去除端部弯曲长度
                {
                    mxx -= j.LEnd.Length((int)j.JBZJ.ZJ1);
                }
                if (mxx <= 0) return false;
                pcs.Add(mxx);
                xs += mxx;
            } while (xs < ys);
            // Joints are replaced only after every piece has proved positive. Each piece length is
            // passed as the third Joint argument.
            j.DelJointAll(0);
            foreach (var m in pcs)
            {
                j.AddJoint(new BaseLib.Joint(JTY, ln, m));
            }
            j.UpdateJoint();
            j.Created();
            return true;
        }
        private static string InputString(string txt)
        {
            string te = "";
            Action<string> txa = delegate(string te2)
            {
                var de = (int)Grand.Text.Val(te2);
                if (de >= 100) te += de + "+";
            };
            string la = BaseLib.UtilityB.Extract(ref txt, @"\d{3,5}", " ");
            while (la != "")
            {
                txa(la);
                la = BaseLib.UtilityB.Extract(ref txt, @"\d{3,5}", " ");
            }
            return te;
        }
        private static int[] getLens(string txt)
        {
            var vs = new List<int>();
            Action<string> txa = delegate(string te)
            {
                var de = (int)Grand.Text.Val(te);
                if (de >= 100) vs.Add(de);
            };
            string la = BaseLib.UtilityB.Extract(ref txt, @"\d{3,5}", " ");
            while (la != "")
            {
                txa(la);
                la = BaseLib.UtilityB.Extract(ref txt, @"\d{3,5}", " ");
            }
            // Returns null when no usable length is found (the default 原材), so each bar is cut at
            // its own stock length.
            if (vs.Count == 0) return null;
            return vs.ToArray();
        }
    }

}
