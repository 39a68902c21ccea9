/*
 * MonitorPick takes a figure's drawing calls and, instead of rendering them, counts how each
 * primitive meets a pick box in the three-slot Val array; isPick then reads that tally and resets
 * it. Editor serves code on another thread: it installs an Operate tool on the Forming control
 * through Invoke, then blocks on a shared AutoResetEvent until the tool's Result releases it
 * through Stop. Operate and its subclasses turn mouse and typed input into selections, grip moves
 * or pick results, and each pick tool ends itself by clearing mForm.Tool. fText is a text figure
 * whose file fields are written and read in one fixed order.
 */
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Grand;
using System.Drawing.Drawing2D;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using Forming.SHX;
//通过文档修改数据

namespace Forming
{
	internal class MonitorPick : Monitor
	{
		/// <summary>
		/// Counts of Intersect results 0, 1 and 2, used as indexes. isPick reads the counts and
		/// zeroes them, so it must run once per figure, after that figure's drawing calls.
		/// </summary>
		uint[] Val = new uint[3];
		/// <summary>
		/// Values above 1 make every line, arc, polyline, circle and Around call return without
		/// counting, so only DrawText reaches the tally.
		/// </summary>
		int method; //0点1框2文字
		Boundf m_box;
		/// <summary>
		/// Pending edit text. SetEdit fills it only in text mode. DrawText in text mode skips when
		/// it is empty and clears it when the text misses the box.
		/// </summary>
		internal string Edit = "";
		internal fText Text;
		internal bool SeleHide;//选择隐藏实体
		public MonitorPick(Boundf b, int met, bool hide)
		{ m_box = b; method = met; SeleHide = hide; }
		bool isProhibit
		{
			// GetMode(3) blocks picking outright. GetMode(4) blocks it only while SeleHide is
			// false.
			get
			{
				if (GetMode(3) > 0)
					return true;//禁止拾取
				if (GetMode(4) > 0)
				{
					if (!SeleHide)
						return true;
					return false;
				}
				return false;
			}
		}
		//用于区分不能拾取的情况
		public bool isPick()
		{
			// All counters zero means the figure drew nothing countable, so there is nothing to
			// report or reset.
			if (Val[0] == 0 && Val[1] == 0 && Val[2] == 0)
				return false;
			bool flag = false;
			if (method == 0)
			{//点
				// A point pick needs every counted primitive to return 1. For example {0,3,0}
				// gives true, while {1,3,0} or {0,3,1} gives false.
				flag = Val[0] == 0 && Val[1] > 0 && Val[2] == 0;
			}
			else
			{//框线
				// A window pick needs any result of 1 or 2. For example {5,0,1} gives true.
				flag = Val[1] > 0 || Val[2] != 0;
			}
			// The reset keeps counts from leaking into the next figure tested with this monitor.
			Val[0] = 0; Val[1] = 0; Val[2] = 0;
			return flag;
		}
		public override void SetEdit(string v)
		{//文字编辑
			// Edit is captured only before a Text has been built. A null or empty v leaves it
			// unchanged.
			if (method == 2 && Text == null)
				if (v != null && v.Length > 0)
					Edit = v;
		}
		public override void SetColor(Color color)
		{
			mColor = color;
		}
		public override void DrawLine(float x1, float y1, float x2, float y2)
		{
			if (isProhibit)
				return;
			if (method > 1)
				return;
			// The Intersect result indexes Val directly, so it must be 0, 1 or 2.
			Val[m_box.Intersect(new Segment(x1, y1, x2, y2))]++;
		}
		public override void DrawLine(Pointf sp, Pointf ep)
		{
			if (isProhibit)
				return;
			if (method > 1)
				return;
			Val[m_box.Intersect(new Segment(sp, ep))]++;
		}
		public override void DrawLine(Pointf sp, Vectorf n)
		{
			// The unbounded line is clipped to the view bound and then counted through the segment
			// overload. A line that misses the view counts nothing.
			Pointf[] pts = mViewBound.Intersect(sp, n);
			if (pts != null)
				DrawLine(pts[0], pts[1]);
		}
		internal override void DrawPath(GraphicsPath path)
		{ }
		public override void DrawText(string text, Pointf pt, float size,
		float angle = 0, int alignment = 0,
		float xscale = 1)
		{
			if (isProhibit)
				return;
			if (method == 2)
			{//文字
				// In text mode, text is ignored once a Text has been captured or while no edit
				// text is pending.
				if (Text != null || Edit == "")
					return;
			}
			// If there are no words, nothing is counted, but the text-mode check below still runs.
			var words = TextType.InsideTextType.GetWORDS(text, size);
			if (words != null && words.Length > 0)
			{//窗选
				// Lines are size apart plus a 0.2×size gap. For 3 lines of size 10, len = 30 + 2×2
				// = 34.
				float Gap = 0.2f * size;
				float len = size * words.Length + Gap * (words.Length - 1);
				float width = words.Max(u => u.Width);
				// Alignment bits 4 and 8 shift the box down by half or all of len. Bits 1 and 2 do
				// the same horizontally with the widest line. With len 34 and bit 4, zoomY = -17.
				float zoomY = (alignment & 4) > 0 ? -len / 2 :
				(alignment & 8) > 0 ? -len : 0;
				float zoomX = (alignment & 1) > 0 ? -width / 2 :
				(alignment & 2) > 0 ? -width : 0;
				//文字点和文字框相交则TRUE
				MatrixF m = MatrixF.Rotation(-angle);
				m *= MatrixF.Scale(xscale, 1);
				m *= MatrixF.Translation(pt.X, pt.Y);
				Pointf[] pts = new Pointf[]{ m * new Pointf(zoomX, zoomY),
					 m * new Pointf(zoomX, zoomY + len),
					 m * new Pointf(zoomX + width, zoomY + len),
					 m * new Pointf(zoomX + width, zoomY),};
				// Results 0 and 1 of the whole-block test are counted at once. Any other result
				// falls through to a per-line test.
				int val = m_box.Intersect(new Boundf(pts));
				if (val == 0)
					Val[0]++;
				else if (val == 1)
					Val[1]++;
				else
				{//文件框加小
					zoomX = 0;
					// zoomY starts at the top line's offset. Unaligned, with len 34 and size 10,
					// it is 24, then drops by size+Gap (12) to 12 and then 0. With bit 4 it starts
					// at 17-10 = 7.
					zoomY = (alignment & 4) > 0 ? len / 2 - size :
					(alignment & 8) > 0 ? -size : len - size;
					m = MatrixF.Rotation(-angle);
					m *= MatrixF.Scale(xscale, 1);
					m *= MatrixF.Translation(pt.X, pt.Y);
					for (int i = 0; i < words.Length; i++)
					{
						// Each line is aligned horizontally by its own width, not the widest one.
						zoomX = (alignment & 1) > 0 ? -words[i].Width / 2 :
							(alignment & 2) > 0 ? -words[i].Width : 0;
						Val[words[i].IntersectsWith(m_box, zoomX, zoomY, m)]++;
						zoomY -= size + Gap;
					}
				}
			}
			if (method == 2)
			{//编辑检查
				// Val accumulates across calls until isPick, so earlier primitives of the same
				// figure also count here. A miss clears Edit, which makes the check above skip
				// later text.
				if (Val[1] > 0 || Val[2] > 0)
				{//被框选到
					Text = new fText(pt, text, size);
					// The colour comes from the most recent SetColor call.
					Text.Color = mColor;
					Text.Angle = angle;
					Text.Alignment = alignment;
					Text.Xscale = xscale;
				}
				else Edit = "";
			}
		}
		public override void DrawPolyline(IList<VertexF> pts, float w, bool closed)
		{
			if (isProhibit)
				return;
			if (method > 1)
				return; int count = pts.Count;
			if (!closed)
				count--;
			for (int i = 0; i < count; i++)
			{
				VertexF pt =
				i == pts.Count - 1 ? pts[0] : pts[i + 1];
				// A zero bulge is a straight edge. Otherwise DrawArc builds an arc from the bulge
				// and counts it.
				if (pts[i].Bulge == 0)
					DrawLine(pts[i].Point, pt.Point);
				else DrawArc(pts[i].Point, pt.Point, pts[i].Bulge);
			}
		}
		public override void DrawPolyline(IList<Pointf> pts, float w, bool closed)
		{
			if (isProhibit)
				return;
			if (method > 1)
				return; int count = pts.Count;
			if (!closed)
				count--;
			for (int i = 0; i < count; i++)
				DrawLine(pts[i], i == pts.Count - 1 ? pts[0] : pts[i + 1]);
		}
		public override void DrawArc(Arcf arc)
		{
			if (isProhibit)
				return;
			if (method > 1)
				return;
			Val[m_box.Intersect(arc)]++;
		}
		public override void DrawArc(Pointf sp, Pointf ep, float bulge)
		{
			if (isProhibit)
				return;
			if (method > 1)
				return;
			Arcf arc = new Arcf(sp, ep, bulge);
			Val[arc.Intersect(m_box)]++;
		}
		public override void FillCircle(Pointf pt, float r)
		{
			if (isProhibit)
				return;
			if (method > 1)
				return;
			Val[m_box.IntersectDisc(pt, r)]++;
		}
		public override void Around(IList<VertexF> pts, int swg, int ewg, float r, float w)
		{
			if (isProhibit)
				return;
			if (method > 1)
				return;
			var aound = new Around(pts, swg, ewg);
			// An Around that reports isError is not counted at all.
			if (aound.isError)
				return;
			Val[aound.Intersect(m_box, r)]++;
		}
	}
	public class fText : Figure
	{
		public fText()
		{ }
		public fText(Pointf pt, string txt, float h)
		{ mPoint = pt; mText = txt; mHeight = h; }
		Pointf mPoint; string mText; float mHeight;
		float mAngle; byte mAlignment;//对齐方式
		float mXscale = 1;
		public Pointf Point
		{
			get { return mPoint; }
			set { mPoint = value; }
		}
		public string Text
		{
			get { return mText; }
			set { mText = value; }
		}
		public float Height
		{
			get { return mHeight; }
			set { mHeight = value; }
		}
		public float Angle
		{
			get { return mAngle; }
			set { mAngle = value; }
		}
		public int Alignment
		{
			get { return mAlignment; }
			// The value is stored as a byte, so values above 255 wrap. For example 260 becomes 4.
			set { mAlignment = (byte)value; }
		}
		public float Xscale { get { return mXscale; } set { mXscale = value; } }
		protected override void Draw(Monitor g)
		{
			g.SetEdit("123");
			g.DrawLine(mPoint + new Vectorf(0, -50), mPoint + new Vectorf(600, -50));
			// Only point, text and height are passed, so DrawText's defaults supply angle,
			// alignment and scale.
			g.DrawText(mText, mPoint, mHeight);

			g.DrawLine(mPoint + new Vectorf(0, Height + 50), mPoint + new Vectorf(600, Height + 50));
		}
		protected override void GetGrips(List<Grip> gs)
		{
			gs.Add(new Grip(mPoint, 0));
		}
		protected override void MoveGrip(Grip gp, Vectorf v)
		{
			mPoint = gp.Point + v;
		}
		protected override bool ReceiveInput(string edit, string value)
		{
			// Null or empty input is rejected and the text is kept. True reports the value as
			// accepted.
			if (string.IsNullOrEmpty(value) || value == "")
				return false;
			mText = value;
			return true;
		}
		public override void Transform(MatrixF m)
		{
			// Only the insertion point is transformed; height, angle and scale stay as they are.
			mPoint = m * mPoint;
		}
		public override void WriteFile(FStream f)
		{
			// The write order must match ReadFile: base data, point, text, height, angle, X scale,
			// then one alignment byte. The byte calls need f to be an ArrayStream, or the cast
			// throws.
			base.WriteFile(f);
			f.WritePointf(mPoint);
			f.WriteText(mText, Encoding.Default);
			f.WriteFloat(mHeight);
			f.WriteFloat(mAngle);
			f.WriteFloat(mXscale);
			((ArrayStream)f).WriteByte(mAlignment);
		}
		public override void ReadFile(FStream f)
		{
			base.ReadFile(f);
			mPoint = f.ReadPointf();
			mText = f.ReadText(Encoding.Default);
			mHeight = f.ReadFloat();
			mAngle = f.ReadFloat();
			mXscale = f.ReadFloat();
			mAlignment = (byte)((ArrayStream)f).ReadByte();
		}
	}
	public class Editor
	{
		/// <summary>
		/// Every call below reaches Doc through Invoke, except the SelectionSet getter, which reads
		/// it directly.
		/// </summary>
		internal Forming Doc;
		/// <summary>
		/// One event is shared by every Result this Editor creates, so only one pick can be waited
		/// on at a time.
		/// </summary>
		internal AutoResetEvent Event;
		internal Editor(Forming d)
		{ Doc = d; Event = new AutoResetEvent(false); }
		//跨线程调用方法
		void SetTool(Operate t)
		{
			Action<Forming, Operate> method = (d, te) => { d.Tool = te; };
			Doc.Invoke(method, Doc, t);
		}
		public PointResult GetPoint(string message, Pointf? pt = null, MouseInPutCall input = null)
		{
			// The Result is created before the tool so the tool can fill it. WaitOne blocks until
			// Stop sets the event. The tool that releases it runs on Doc's input events, so this
			// must not be called from Doc's own thread.
			PointResult result = new PointResult(Event);
			SetTool(new OperationGetPoint(result, message, pt, input));
			Event.WaitOne();
			return result;
		}
		public PointResult GetPoint(string message, DrawJig jig, MouseInPutCall input = null)
		{
			PointResult result = new PointResult(Event);
			SetTool(new OperationGetPoint(result, message, jig, input));
			Event.WaitOne();
			return result;
		}
		public void Draw()
		{
			Action<Forming> method = (d) => { d.Draw(); };
			Doc.Invoke(method, Doc);
		}
		public void Add(Figure e)
		{
			Action<Forming, Figure> method = (d, s) => { d.Add(s); };
			Doc.Invoke(method, Doc, e);
		}
		public void AddRange(IList<Figure> es)
		{
			Action<Forming, IList<Figure>> method = (d, s) => { d.AddRange(s); };
			Doc.Invoke(method, Doc, es);
		}
		public void Remove(Figure e)
		{
			// The single figure is wrapped in an array so both overloads go through the list form
			// of Forming.Remove.
			Action<Forming, IList<Figure>> method = (d, s) => { d.Remove(s); };
			Doc.Invoke(method, Doc, new Figure[] { e });
		}
		public void Remove(IList<Figure> es)
		{
			Action<Forming, IList<Figure>> method = (d, s) => { d.Remove(s); };
			Doc.Invoke(method, Doc, es);
		}
		public void ForEach(Func<Figure, bool> fn)
		{
			Action<Forming, Func<Figure, bool>> method = (d, s) => { d.ForEach(s); };
			Doc.Invoke(method, Doc, fn);
		}
		public EntityResult SelectEntity(string prompt, Func<Figure, bool> func = null, MouseInPutCall input = null)
		{
			EntityResult result = new EntityResult(Event);
			SetTool(new OperationSeleEntity(result, prompt, func, input));
			Event.WaitOne();
			return result;
		}
		public EntitysResult SelectEntitys(string prompt, Func<Figure, bool> func = null, MouseInPutCall input = null)
		{
			EntitysResult result = new EntitysResult(Event);
			SetTool(new OperationSeleEntitys(result, prompt, func, input));
			Event.WaitOne();
			return result;
		}
		public Figure[] SelectionSet
		{
			get { return Doc.SelectionSet2; }
		}
		public List<Figure> FindEntityAll(Boundf box, bool isL, Func<Figure, bool> filter)
		{
			// Invoke returns object, so the marshalled list is cast back.
			return (List<Figure>)Doc.Invoke(new Func<Forming, Boundf, bool, Func<Figure, bool>, List<Figure>>
			((f, b, l, fn) => { return Forming.FindEntityAll(f, b, l, fn); }),
			Doc, box, isL, filter);
		}
		public Pointf FindPoint(Pointf pt, Boundf box, Func<Figure, bool> exclude)
		{
			Func<Forming, Pointf, Boundf, Func<Figure, bool>, Pointf> func = (dc, p, b, f) =>
			{
				// The lambda reads the captured pt, box and exclude rather than its parameters.
				// These are the same values, since those are what get passed.
				Point pf = Doc.Target.GetFromPoint(pt);
				List<Figure> list = Doc.Select(false, false, box, true, exclude);
				// With no candidate figures, the input point comes back unchanged.
				if (list.Count == 0) return pt;

				PlotCatch plot = new PlotCatch(Doc, box, pf);
				// Candidates are drawn into a PlotCatch until one yields a catch point. EndFind
				// runs either way, and without a catch the input point is returned.
				for (int i = 0; i < list.Count; i++)
				{
					list[i].I_Draw(plot);
					if (plot.CPoint != null) break;
				}
				plot.EndFind();
				if (plot.CPoint == null) return pt;
				return plot.CPoint.Point;
			};
			object obj = Doc.Invoke(func, Doc, pt, box, exclude);
			return (Pointf)obj;
		}
		public void Invoke<T1, T2>(Action<T1, T2> method, T1 v1, T2 v2)
		{ Doc.Invoke(method, v1, v2); }
	}
	//操作命令
	internal class Operate
	{
		/// <summary>
		/// The base Operate is the idle tool: it handles grip picking, click selection, entity
		/// dragging and the context menu.
		/// </summary>
		internal Forming mForm;
		internal Operate() { }
		internal Operate(Forming f){ mForm = f; }
		internal virtual void Initialization()
		{ return; }
		internal virtual void MouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				if (mForm.Grips.Count > 0)
				{//选骨点
					mForm.SeleGrip = null;
					// Grips are scanned from last to first within 5 pixels per axis, so the last
					// matching grip wins. A grip at (100,100) is hit by a click at (104,97).
					for (int i = mForm.Grips.Count - 1; i >= 0; i--)
					{
						Point pf = mForm.Target.GetFromPoint(mForm.Grips[i].Point);
						if (Math.Abs(pf.X - e.X) <= 5 && Math.Abs(pf.Y - e.Y) <= 5)
						{//夹点到骨点的距离太近
							if (mForm.SeleGrip == null)
							{
								mForm.SeleGrip = mForm.Grips[i];
								mForm.SeleGrip.Matrix = mForm.Target.Transform;
								mForm.SetCursorPoint(pf);
								// This sets the mTool field and its mForm directly rather than
								// going through the Tool property used elsewhere.
								mForm.mTool = new OperationMoveGrip();
								mForm.mTool.mForm = mForm;
							}
							break;
						}
					}
					if (mForm.SeleGrip != null)
					{
						mForm.Draw();
						return;
					}
				}
				// The pick square reaches 10 pixels each way from the cursor, converted to drawing
				// coordinates.
				Pointf p1 = mForm.Target.GetPoint(new Point(e.X - 10, e.Y - 10));
				Pointf p2 = mForm.Target.GetPoint(new Point(e.X + 10, e.Y + 10));
				List<Figure> list = mForm.Select(false, true, new Boundf(p1, p2), false);
				if (list.Count > 0)
				{//选中实体
					mForm.CallFigureClickEntity(list[0], new Pointf((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2));
					mForm.entityMove.Start(list[0], mForm.Target.GetPoint(e.Location), mForm.Target.Transform);
					// With SelectOne, the selection is replaced by this figure alone. The
					// state-change event fires only if its selected flag actually changed.
					if (mForm.SelectOne)
					{
						bool sel = list[0].IsSelect;
						mForm.SelectionSet.Remove(list[0]);
						Forming.SignFigure(mForm.SelectionSet, false);
						mForm.SelectionSet.Clear();
						// FigureMode.Selected is the selection flag that LoseFocus in OperationSeleEntitys
						// clears.
						list[0].m_mode |= FigureMode.Selected;
						if (sel != list[0].IsSelect)
							list[0].InitiationSelectStateChange();
						mForm.SelectionSet.Add(list[0]);
					}
					else
					{
						// Otherwise every hit under the cursor is flagged and added.
						Forming.SignFigure(list, true);
						mForm.SelectionSet.AddRange(list);
					}
					mForm.ShowGrip(true);

				}
				mForm.Draw();
			}
			else if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				if (mForm.ToolStrip != null && mForm.Entitys != null)
				{
					mForm.ToolStrip.Show(mForm, e.Location);
				}
			}
		}
		//返回与OperateGripMove交互bool
		internal virtual bool MouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			Pointf p = mForm.Target.GetPoint(e.Location);
			// True tells the caller that a left-drag moved the entity started by MouseDown.
			if (e.Button == System.Windows.Forms.MouseButtons.Left && mForm.entityMove.Entity != null)
			{
				mForm.entityMove.Move(p);
				return true;
			}
			return false;
		}
		internal virtual void MouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
		{
		}
		internal virtual void LoseFocus()
		{ }
		internal virtual void Cancel()
		{ }
		internal virtual void InPutString(string txt)
		{ }
	}
	internal class OperationMoveGrip : Operate
	{
		internal override void MouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (mForm.SeleGrip == null) { mForm.Tool = null; return; }
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// A catch point found during MouseMove takes priority over the raw cursor
				// position.
				Pointf pt = mForm.CatchPoint != null ? mForm.CatchPoint.Point : mForm.Target.GetPoint(e.Location);
				//偏离骨点要在合理的范围内才进行MoveEntity避免点击骨点
				Vectorf vf = (pt - mForm.SeleGrip.Point);
				// Offsets of 2 units or less in both axes count as a plain click on the grip and
				// move nothing. For example (1.5,1) does not move.
				if (Math.Abs(vf.X) > 2 || Math.Abs(vf.Y) > 2)
				{
					mForm.SeleGrip.Move(mForm, true, pt);
				}
				mForm.SeleGrip = null;
				mForm.ShowGrip(true);
				mForm.CatchMaster.End();
				mForm.CatchPoint = null;
				mForm.mTool = new Operate(mForm);
				mForm.Draw();
			}
		}
		internal override bool MouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			if (mForm.SeleGrip == null) return false;
			mForm.CatchMaster.Find(e.Location);
			Pointf pt = mForm.Target.GetPoint(e.Location);
			// MouseMove passes false where the committing click passes true.
			mForm.SeleGrip.Move(mForm, false, pt);
			return true;
		}
		internal override void MouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
		{ }
	}
	//自由拾取点
	internal class OperationGetPoint : Operate
	{
		PointResult Result;
		DrawJig Jig;
		MouseInPutCall InPut; //输入Str修改Prompt
		string Prompt = "";
		public OperationGetPoint(PointResult result, string prompt, Pointf? start,MouseInPutCall input)
		{
			Prompt = prompt;
			Result = result;
			InPut = input;
			// A start point turns into a rubber-line jig anchored at it.
			if (start != null)
				Jig = new RubberLineJig((Pointf)start);
		}
		public OperationGetPoint(PointResult result, string prompt, DrawJig jig , MouseInPutCall input)
		{
			Prompt = prompt;
			Result = result;
			InPut = input;
			if (jig != null)
				Jig = jig;
		}
		internal override void Initialization()
		{
			mForm.SetResultText(Prompt);
			if (Jig != null)
				mForm.m_Jig = Jig;
		}
		internal override void LoseFocus()
		{ Result.Stop(); }
		internal override void MouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{//左键
				if (mForm.CatchPoint != null)
					lock (mForm.CatchPoint)
					{
						Result.my_Point = mForm.CatchPoint.Point;
					}
				else Result.my_Point = mForm.Target.GetPoint(e.Location);
				// The picked point is stored as the next StartFindPoint.
				mForm.StartFindPoint = Result.my_Point;

				Result.my_Status = ResultStatus.OK;
				mForm.Tool = null;
			}
			else if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{//右键
				Result.my_Status = ResultStatus.Cancel;
				mForm.Tool = null;
			}
		}
		//返回与OperateGripMove交互bool
		internal override bool MouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			mForm.CatchMaster.Find(e.Location);
			return true;
		}
		internal override void MouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
		{ }
		internal override void Cancel()
		{
			Result.my_Status = ResultStatus.Cancel;
			mForm.Tool = null;
		}
		internal override void InPutString(string txt)
		{
			// Without a callback, typed text ends the pick with Keyword status. With one, the
			// callback may rewrite the prompt and the tool stays active.
			if (InPut == null)
			{
				Result.my_Status = ResultStatus.Keyword;
				Result.my_InPutText = txt;
				mForm.Tool = null; return;
			}
			string prompt = Prompt;
			InPut(txt, ref prompt);
			if (prompt != Prompt)
			{
				Prompt = prompt;
				mForm.SetResultText(Prompt);
			}
		}
	}
	//拾取一个实体
	internal class OperationSeleEntity : Operate
	{
		EntityResult Result;
		Func<Figure, bool> Guo;
		MouseInPutCall InPut;
		string Prompt = "";
		internal OperationSeleEntity(EntityResult result, string prompt, Func<Figure, bool> func, MouseInPutCall input)
		{
			Prompt = prompt;
			Result = result;
			Guo = func;
			InPut = input;
		}
		internal override void Initialization()
		{
			mForm.SetResultText(Prompt);
		}
		internal override void LoseFocus()
		{ Result.Stop(); }
		internal override void MouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				Pointf p1 = mForm.Target.GetPoint(new Point(e.X - 10, e.Y - 10));
				Pointf p2 = mForm.Target.GetPoint(new Point(e.X + 10, e.Y + 10));
				Result.my_Point = mForm.Target.GetPoint(e.Location);
				List<Figure> list = mForm.Select(false, true, new Boundf(p1, p2), false);
				Result.my_Entity = null;
				// The first hit that passes Guo is taken. No match gives status Other, and the
				// tool still ends.
				for (int i = 0; i < list.Count; i++)
				{//不符合过滤条件
					if (Guo != null && Guo(list[i]) == false) continue;
					Result.my_Entity = list[i];
					break;
				}
				if (Result.my_Entity == null)
					Result.my_Status = ResultStatus.Other;
				else Result.my_Status = ResultStatus.OK;
				mForm.Tool = null;
			}
			else if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				Result.my_Status = ResultStatus.Cancel;
				mForm.Tool = null;
			}
		}
		internal override void MouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
		{}
		internal override void Cancel()
		{
			Result.my_Status = ResultStatus.Cancel;
			mForm.Tool = null;
		}
		internal override void InPutString(string txt)
		{
			if (InPut == null)
			{
				Result.my_Status = ResultStatus.Keyword;
				Result.my_InPutText = txt;
				mForm.Tool = null; return;
			}
			string prompt = Prompt;
			InPut(txt, ref prompt);
			if (prompt != Prompt)
			{
				Prompt = prompt;
				mForm.SetResultText(Prompt);
			}
		}
	}
	//拾取多个实体
	internal class OperationSeleEntitys : Operate
	{
		EntitysResult Result;
		Func<Figure, bool> Guo;
		MouseInPutCall InPut;
		string Prompt = "";
		internal OperationSeleEntitys(EntitysResult result, string prompt,Func<Figure, bool> func, MouseInPutCall input)
		{ Prompt = prompt; Result = result; Guo = func; InPut = input; }
		internal override void Initialization()
		{
			mForm.SetResultText(Prompt);
		}
		internal override void LoseFocus()
		{
			Result.Stop();
			// Leaving the tool clears the selected flag on every collected figure and raises its
			// state change.
			foreach (Figure i in Result.my_Entity)
			{
				i.m_mode &= unchecked((byte)~FigureMode.Selected); 
				i.InitiationSelectStateChange();
			}
		}
		internal override void MouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				Pointf p = mForm.Target.GetPoint(e.Location);
				// With no jig, a click picks under the cursor. A miss starts a window from this
				// point, and the next click closes it.
				if (mForm.m_Jig == null)
				{
					Pointf p1 = mForm.Target.GetPoint(new Point(e.X - 10, e.Y - 10));
					Pointf p2 = mForm.Target.GetPoint(new Point(e.X + 10, e.Y + 10));
					List<Figure> list = mForm.Select(false, true,
						new Boundf(p1, p2), false, Guo);
					if (list.Count > 0)
					{
						Result.my_Bound.Add(p);
						Result.AddRange(list);
					}
					else
						mForm.m_Jig = new BoundsJig(p);
				}
				else
				{
					BoundsJig bj = mForm.m_Jig as BoundsJig;
					Boundf bf = new Boundf(p, bj.Point);
					// The first argument is true when the first corner lies left of the second
					// click, and false otherwise.
					List<Figure> list = mForm.Select(bj.Point.X < p.X, false,bf, false, Guo);
					if (list.Count > 0)
					{
						Result.my_Bound.Update(bf);
						Result.AddRange(list);
					}
					mForm.m_Jig = null;
				}
				mForm.Draw();
			}
			else if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{ Result.my_Status = Result.my_Entity.Count > 0 ?  ResultStatus.OK : ResultStatus.Cancel;
			mForm.Tool = null; }
		}
		internal override void MouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
		{ }
		internal override void Cancel()
		{
			Result.my_Status = ResultStatus.Cancel;
			mForm.Tool = null;
		}
		internal override void InPutString(string txt)
		{
			if (InPut == null)
			{
				Result.my_Status = ResultStatus.Keyword;
				Result.my_InPutText = txt;
				mForm.Tool = null; return;
			}
			string prompt = Prompt;
			InPut(txt, ref prompt);
			if (prompt != Prompt)
			{
				Prompt = prompt;
				mForm.SetResultText(Prompt);
			}
		}
	}
}
