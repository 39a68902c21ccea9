/*
 * Reads text drawn as lines, arcs, circles and polylines inside a selected rectangle of a SnowDraw
 * drawing and turns it into editable label entities. The box selection first drops earlier labels
 * in the box, then a reading direction is passed in or worked out from the strokes' grouping, and
 * ShiBie either splits the strokes through OcrEntityArray or renders them to bitmaps for a
 * Tesseract English engine. Each recognised line is then cleaned by character substitution (toABC)
 * and by a flag-driven choice among cleaners (xiuZheng). ConfirmResult replaces labels with their
 * text entities inside one recorded edit, and OcrDataPage runs a page-wide pass while a progress
 * window on its own thread takes messages through the shared static ShowInfoFun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;
using Tesseract;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace Bridge
{
    public class XEOCR
    {
        /// <summary>
        /// Progress-message callback type; OcrDataPage sets ShowInfoFun to the progress thread's
        /// RefreshTxt, and the field keeps that value after the page pass ends.
        /// </summary>
        public delegate void ShowOcrInfo(string Msg, int SleepTime = 1);
        public static ShowOcrInfo ShowInfoFun;
        internal static Pen Pen = new Pen(Color.Black, 6);
        /// <summary>
        /// Holds a new list built from the constructor's argument, so later adds or removes on the
        /// caller's list do not change what is read.
        /// </summary>
        List<Entity> ents = null;
        /// <summary>
        /// Reading direction handed to OcrEntityArray and to the first entry's vertical split; the
        /// constructor always overwrites the X-axis default.
        /// </summary>
        Vector2d vAngle = Vector2d.XAxis;

        /// <summary>
        /// The hour checks are separate ifs that overlap at their bounds, so the last matching
        /// range wins: hour 4 gives 早上, 9 gives 上午 and 19 gives 晚上; at 14:05 the result is 下午:
        /// followed by the date and 14点05分.
        /// </summary>
        internal static String DefaultName()
        {
            DateTime now = DateTime.Now;
            string v = null;
            int hour = now.Hour;
            if (0 <= hour && hour <= 4)
                v = "凌晨: ";
            if (4 <= hour && hour <= 9)
                v = "早上: ";
            if (9 <= hour && hour <= 11)
                v = "上午: ";
            if (12 <= hour && hour <= 12)
                v = "中午: ";
            if (12 <= hour && hour <= 19)
                v = "下午: ";
            if (19 <= hour && hour <= 23)
                v = "晚上: ";
            return (v + now.ToString("yyyy-MM-dd HH点mm分"));
        }

        /// <summary>
        /// Drops the Z of the entity's lower-left and upper-right bounding corners to give a 2D
        /// box.
        /// </summary>
        internal static Bound2d GetBox(Snow.Entity ent)
        {
            var b = ent.BoundingBox();
            return new Bound2d(b.LBPoint.To2d(), b.RTPoint.To2d());
        }

        /// <summary>
        /// Returns null when nothing of the accepted types lies in the box; when the box held only
        /// earlier labels, the result is an empty list rather than null.
        /// </summary>
        private static List<Entity> getBoxEntity(Point2d sp, Point2d ep, SnowDraw draw)
        {
            var ls = draw.SeleEntity2(sp.To3d(), ep.To3d(), true, a => a is IPolyline2D || a is AcArc2D ||
                  a is ISegment2D || a is AcCircle2D || a is OcrEditEntity);
            if (ls == null || ls.Count == 0) return null;

            var ls2 = ls.Where(a => a is OcrEditEntity).ToList();

            if (ls2.Count > 0)
            {
                var edit = draw.GetEditor;
                // The removal is bracketed by StartRecord and EndRecord so all old labels are
                // recorded as a single edit.
                edit.StartRecord();
                edit.Remove(ls2);
                edit.EndRecord();
            }
            return ls.Where(a => !(a is OcrEditEntity)).ToList();
        }

        /// <summary>
        /// Same pipeline as the overload below but with the caller's reading direction instead of
        /// one derived from the strokes.
        /// </summary>
        internal static List<Entity> OcrData(Point2d sp, Point2d ep, Vector2d vr, SnowDraw draw)
        {
            var ls = getBoxEntity(sp, ep, draw);
            if (ls == null) return null;
            XEOCR ie = new XEOCR(ls, vr);
            var oc = ie.ShiBie(OcrControl.IsShuJu);
            oc.Dispose();
            return oc.OcrToList();
        }

        /// <summary>
        /// Derives the reading direction from the strokes themselves before reading them.
        /// </summary>
        internal static List<Entity> OcrData(Point2d sp, Point2d ep, SnowDraw draw)
        {
            List<Entity> entitys = getBoxEntity(sp, ep, draw);
            if (entitys == null)
                return null;

            List<OneLevelModel> oneList = new List<OneLevelModel>();
            List<GroupSpacePoint> gslist = new List<GroupSpacePoint>();

            foreach (var item in entitys)
            {
                // Strokes whose type OneLevelModel cannot classify are left out of the direction
                // search only; they still go to the reader through entitys.
                OneLevelModel one = new OneLevelModel(item);
                if (one.EntEnum == EntType.UnKnown)
                    continue;
                oneList.Add(one);
                gslist.Add(one.GetGroupSpacePoint());
            }
            // Every pair with j > i calls HeBing, so gslist[0] receives HeBing with every later
            // entry; for three entries the pairs are (0,1), (0,2) and (1,2).
            for (int i = 0; i < gslist.Count; i++)
            {
                GroupSpacePoint a = gslist[i];
                for (int j = i+1; j < gslist.Count; j++)
                {
                    a.HeBing(gslist[j]);
                }
            }

            // No strokes (the box held only labels read before, now removed) give no text.
            if (gslist.Count == 0)
                return null;
            var spc = gslist[0];
            
            GroupSpaceArray spcs = new GroupSpaceArray(spc);

            if (spcs.SpaceList.Count == 0)
                return null;
            // Only the first space found in the first group sets the direction, and the full
            // selection, including strokes skipped as UnKnown, is read along it.
            XEOCR ocr = new XEOCR(entitys, spcs.SpaceList[0].VAngle);
            var oc = ocr.ShiBie(OcrControl.IsShuJu);
            oc.Dispose();
            return oc.OcrToList();
        }

        internal static List<Entity> OcrDataPage(Point2d sp, Point2d ep, SnowDraw draw)
        {
            List<Entity> ls = getBoxEntity(sp, ep, draw);
            if (ls == null) return null;
            return OcrDataPage(ls);
        }

        /// <summary>
        /// The progress window runs on its own thread while OcrPage.Start blocks the calling thread
        /// until the whole page is done.
        /// </summary>
        internal static List<Entity> OcrDataPage(List<Entity> entitys)
        {
            MyThread t = new MyThread();
            ThreadStart ts = new ThreadStart(t.Show);
            t.Thread = new Thread(ts);
            t.Thread.Start();
            ShowInfoFun = t.RefreshTxt;
            // The 100 ms pause comes before the first message, giving the window thread a head
            // start before RefreshTxt is called.
            Thread.Sleep(100);
            ShowInfoFun("正在处理，请耐心等待……");
            OcrPage page = new OcrPage(entitys);
            var res = page.Start();
            // "OK" closes the progress window and ends its thread.
            ShowInfoFun("OK");
            return res;
        }

        internal static void ConfirmResult(SnowDraw draw, OcrEditEntity entity, List<Entity> ents)
        {
            // The source strokes go with the label only when DelLine is set, as in the batch
            // overload below.
            if (!VerClass.DelLine)
                ents = new List<Entity>();
            // With DelLine set this adds the label to the caller's own list, so that list holds
            // the label after the call.
            ents.Add(entity);
            var edit = draw.GetEditor;
            edit.StartRecord();
            // Text entities are added before the label and strokes are removed, all in the same
            // record.
            var tes = entity.TextEntity();
            if (tes.Count > 0)
                edit.AddEntitys(tes);
            edit.Remove(ents);
            edit.EndRecord();
        }

        /// <summary>
        /// Batch form: every label in data is removed, its source strokes too when DelLine is set,
        /// and the text entities of all labels are added, all as one recorded edit.
        /// </summary>
        internal static void ConfirmResult(Editor edit, List<Tuple<OcrEditEntity, List<Entity>>> data)
        {
            List<Entity> dr = new List<Entity>();
            List<Entity> es = new List<Entity>();
            foreach (var item in data)
            {
                es.Add(item.Item1);
                if(VerClass.DelLine)
                    es.AddRange(item.Item2);
                dr.AddRange(item.Item1.TextEntity());
            }
            edit.StartRecord();
            edit.Remove(es);
            if (dr.Count > 0)
                edit.AddEntitys(dr);
            edit.EndRecord();
        }

        public XEOCR(List<Entity> ent, Vector2d va)
        {
            ents = ent.ToList();
            vAngle = va;
        }

        /// <summary>
        /// IsEJin selects a split-only path that applies toABC and returns without running
        /// xiuZheng; the other path runs Tesseract from the tessdata folder beside the executable.
        /// </summary>
        internal OcrEntityArray ShiBie(bool IsEJin, bool IsPage = false)
        {
            OcrEntityArray entitys = new OcrEntityArray(ents, vAngle);
            if (IsEJin)
            {
                entitys.VerticalDivision(IsPage);
                entitys.ForEach(F => F.Text = toABC(F.Text)); // 字母替换
                return entitys;
            }
            string CurrentRuningFilePath = Application.StartupPath;
            var engine = new TesseractEngine(CurrentRuningFilePath + "\\tessdata", "eng", EngineMode.Default);
            bool Issub = entitys.Count > 2;  //判断是否有表格
            for (int i = 0; i < entitys.Count; i++)
            {
                OcrEntity o = entitys[i];
                // With three or more entries the first one is cut into vertical slices along
                // vAngle and each slice is read on its own; slice texts are appended to o.Text
                // with trailing newlines trimmed and no separator between them.
                if (Issub && i == 0)
                {
                    o.VerticalDivision(vAngle);
                    foreach (var item1 in o.DivisionList)
                    {
                        Bitmap img = item1.Image();
                        using (var page = engine.Process(img, PageSegMode.SingleBlock))
                        {
                            o.Text += page.GetText().TrimEnd('\n');
                            img.Dispose();
                        }
                    }

                }
                else
                {
                    o.CreateImage();
                    using (var page = engine.Process(o.Image, PageSegMode.SingleBlock))
                    {
                        o.Text = page.GetText();
                    }
                }
                // toABC runs before xiuZheng, so an '@' it substitutes already counts in the flag
                // checks that choose a cleaner.
                o.Text = toABC(o.Text);  // 字母替换
                o.Text = xiuZheng(o.Text);  //内容修正
            }
            engine.Dispose();
            return entitys;
        }
        /// <summary>
        /// Splits on both '\n' and '\r', skips blank lines, sets one flag bit per kind of character
        /// present on each line, and joins the cleaned lines with '\n'.
        /// </summary>
        private string xiuZheng(string text)
        {
            string[] texts = text.Split('\n', '\r');
            List<string> strs = new List<string>();

            foreach (var txts in texts)
            {
                if(string.IsNullOrEmpty(txts))
                    continue;
                if (string.IsNullOrEmpty(txts.Trim()))
                    continue;
                // Bit values: '/' 0x80, space 0x40, '@' 0x20, parentheses 0x10, '+' 0x08, X, x or
                // '*' 0x04, '-' 0x02, N, n, G or g 0x01, ';' 0x8000, and '#', '<' or '>' 0x4000.
                int flags = 0;   //符号数
                for (int i = 0; i < txts.Length; i++)
                {
                    switch (txts[i])
                    {
                        case '/': flags = flags | 0x80; break;  /*  /  */
                        case ' ': flags = flags | 0x40; break;  /*  '  */
                        case '@': flags = flags | 0x20; break;  /*  @  */
                        case '(':
                        case ')': flags = flags | 0x10; break;  /*  ()  */
                        case '+': flags = flags | 0x08; break;  /*  +  */
                        case 'X':
                        case 'x':
                        case '*': flags = flags | 0x04; break;  /*  * X x  */
                        case '-': flags = flags | 0x02; break;  /*  -  */
                        case 'n':
                        case 'N':
                        case 'g':
                        case 'G': flags = flags | 0x01; break;  /*  N G n g  */
                        case ';': flags = flags | 0x8000; break;/*  名筋；面筋  */
                        case '#': case '<': case '>': flags = flags | 0x4000; break;/*  # < >  */
                    }
                }
                string str = txts;   //原始字符串

                // The first matching test wins; for "KLz(2) 3oox6oo" the space, parentheses and x
                // set 0x54, so liangName returns "KL2(2) 300x600".
                if ((flags & 0x4054) == 0x4054 || (flags & 0x0054/*4 + 80*/) == 0x0054)
                {   /** 两字片段 **/
                    str = liangName(str);
                }
                else if ((flags & 0x0004) == 0x0004)
                    str = num(str); /** 编号 **/
                else if ((flags & 0x0030 /*32 + 16*/) == 0x0030)
                    str = guJin(str); /** 箍筋 **/
                else if ((flags & 0x8000/*名筋；面筋*/) == 0x8000 || ((flags & 0x0018) == 0x0018))
                {
                    str = gangJin(str);
                }
                else if ((flags & 0x21/*32 + 1*/) == 0x21 ||
                    str.ToUpper().StartsWith("G") ||
                    str.ToUpper().StartsWith("N"))
                    str = yaoJin(str);   /** 钢筋要求 **/
                else if ((flags & 0x80) == 0x80 || ((flags & 0x8) == 0x8))
                    str = gangJin(str); /** 钢筋 **/
                else
                    str = lastgangjin(str);

                strs.Add(str);
            }

            return string.Join("\n", strs);
        }
        /// <summary>
        /// Splits at the first '@', cleans the left side recursively and the right side with num,
        /// and joins them with " @"; an empty right side drops the '@'. Text that neither holds '@'
        /// nor starts with N or G yields "".
        /// </summary>
        private string yaoJin(String txt)
        {
            if (string.IsNullOrEmpty(txt))
                return "";
            int i = txt.IndexOf('@');
            string ss = "";
            if (i > -1)
            {
                string t = txt.Substring(0, i);
                string s2 = txt.Substring(i + 1, txt.Length - i - 1);
                ss = yaoJin(t);
                s2 = num(s2);
                if (!string.IsNullOrEmpty(s2))
                    ss += " @" + s2;
                txt = "";
            }
            // After an '@' split txt is cleared, so this branch runs only for text without '@';
            // "G2o@1oo" becomes "G20 @100".
            string upper = txt.ToUpper();
            if (upper.StartsWith("N") ||
                upper.StartsWith("G"))
            {
                upper = lastgangjin(txt.Substring(1, txt.Length - 1));
                ss = txt[0].ToString() + upper;
            }
            return ss;
        }
        /// <summary>
        /// Only the pieces before and after the first ';' are kept; text after a second ';' is
        /// dropped.
        /// </summary>
        private string gangJin(String txt)
        {
            string[] s = txt.Split(';');
            string ss = mianjin(s[0]);
            if (s.Length > 1 && !string.IsNullOrEmpty(s[1]))
                ss += " ; " + mianjin(s[1].Trim());
            return ss;
        }
        /// <summary>
        /// Splits the text before the first space on the first '+' and then on the first '/', and
        /// each side is cleaned recursively. Text after the first space is treated as the layer
        /// count and joined with " x ".
        /// </summary>
        private string mianjin(String txt)
        {
            string[] ss = txt.Split(' ');
            int num = 0;
            int i = ss[0].IndexOf('+');
            if (i != -1)
            {
                string s1 = ss[0].Substring(0, i);
                string s2 = ss[0].Substring(i + 1, ss[0].Length - i - 1);
                ss[0] = mianjin(s1);
                s2 = mianjin(s2);
                if (!string.IsNullOrEmpty(s2))
                    ss[0] += "+" + s2;
                num++;
            }
            // The search runs on ss[0] after any '+' rebuild, so halves already cleaned by the
            // recursive calls pass through lastgangjin once more.
            i = ss[0].IndexOf('/');
            if (i != -1)
            {
                string s1 = ss[0].Substring(0, i);
                string s2 = ss[0].Substring(i + 1, ss[0].Length - i - 1);
                ss[0] = lastgangjin(s1);
                s2 = lastgangjin(s2);
                if (!string.IsNullOrEmpty(s2))
                    ss[0] += "/" + s2;
                num++;
            }
            // Reached only when neither '+' nor '/' was found; "4Φ2s 2" becomes "4Φ25 x 2", and
            // words after the second are dropped.
            if (num == 0)
                ss[0] = lastgangjin(ss[0]);//没被切割的部分
            string s = ss[0];
            if (ss.Length > 1 && !string.IsNullOrEmpty(ss[1]))
                s += " x " + gangjinceng(ss[1]);
            return s;
        }
        private string lastgangjin(String txt)
        {
            string[] ss = txt.Split('A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I');
            int pos = 0;
            string s = "";
            for (int i = 0; i < ss.Length; i++)
            {
                s += num(ss[i]);
                if (i >= ss.Length - 1)
                    break;
                // pos tracks the separator's index in txt: piece length alone for the first piece,
                // plus one for the letter skipped before each later piece.
                pos += (ss[i].Length + (i > 0 ? 1 : 0));
                s += txt.Substring(pos, 1);
            }
            return s;
        }
        /// <summary>
        /// Maps each character through numStr but, unlike num, keeps spaces.
        /// </summary>
        private string gangjinceng(String txt)
        {
            if (string.IsNullOrEmpty(txt))
                return "";
            string result = "";
            foreach (var item in txt)
            {
                char s = numStr(item);
                if (s != ((char)0xffff))
                    result += s;
                else
                    result += item;
            }
            return result;
        }
        /// <summary>
        /// The first space-separated word is mapped through numStr with spaces kept; each later
        /// word goes through num and is prefixed by one space, so empty words from repeated spaces
        /// still leave their space.
        /// </summary>
        private string liangName(String txt)
        {
            if (string.IsNullOrEmpty(txt))
                return "";
            string[] ss = txt.Split(' ');
            string s = "";
            for (int i = 0; i < ss[0].Length; i++)
            {
                char r = numStr(ss[0][i]);
                if (r == ((char)0xffff))
                    r = ss[0][i];
                s += r;
            }
            for (int i = 1; i < ss.Length; i++)
            {
                s += (" " + num(ss[i]));
            }
            return s;
        }
        /// <summary>
        /// Drops spaces and replaces letters that numStr maps with digits, keeping every other
        /// character, so "2 oo" becomes "200".
        /// </summary>
        private string num(String txt)
        {
            if (string.IsNullOrEmpty(txt))
                return "";
            int last_n = 0;
            string result = "";
            while (last_n < txt.Length)
            {
                char ss = txt[last_n];
                if (ss == ' ')
                { }
                else
                {
                    char s = numStr(ss);
                    if (s != ((char)0xffff))
                        result += s;
                    else
                        result += ss;
                }
                last_n++;
            }
            return result;
        }
        private string guJin(String txt)
        {
            if (string.IsNullOrEmpty(txt))
                return "";
            string[] ss = txt.Split('@');
            string s = ss[0];
            for (int i = 1; i < ss.Length; i++)
            {
                s += " @" + num(ss[i]);
            }
            return s;
        }
        /// <summary>
        /// Only lowercase e and i map, while O, P, S and Z map in both cases.
        /// </summary>
        private char numStr(char c)
        {
            if (c == 'o' || c == 'O' || c == 'p' || c == 'P')
                return '0';
            else if (c == 's' || c == 'S')
                return '5';
            else if (c == 'e')
                return '6';
            else if (c == 'i')
                return '1';
            else if (c == 'z' || c == 'Z')
                return '2';
            // 0xFFFF is the no-mapping sentinel; every caller then keeps the original character.
            return (char)0xffff;
        }
        /// <summary>
        /// Replaces fixed character sequences with Φ, O, 4 or @ before any cleaner runs; a null or
        /// empty input returns "".
        /// </summary>
        private string toABC(String text)
        {

            if (string.IsNullOrEmpty(text))
                return "";
            text = text.Replace("乳", "Φ");
            text = text.Replace("О", "O");
            text = text.Replace("㊀", "Φ");
            text = text.Replace("⑾", "Φ");
            text = text.Replace("亚", "Φ");
            text = text.Replace("垄", "4");
            
            text = text.Replace("箍", "@");
            text = text.Replace("梭", "@");//部分ocr不一致
            text = text.Replace("(,", "@");
            return text;
        }
    }
}
