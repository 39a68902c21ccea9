/*
 * Picks entities for a prompt and stores the outcome in a PromptEntitySResult. A first left click
 * tests a small square around the cursor. A hit ends the tool at once, while a miss starts a
 * rectangle jig whose second click selects by window. Right click cancels with status Other, typed
 * text returns status Keyword, and the result's Complete is called only from LoseFocus.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
class PickEntityTool : Snow.ToolBase {
	internal Func<Snow.Entity, bool> Filter;
	internal Snow.PromptEntitySResult PromptResult;
	internal string Keyword;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public PickEntityTool(Snow.PromptEntitySResult a, string b, Func<Snow.Entity, bool> filter) {
		PromptResult = a;
		Filter = filter;
		Keyword = b;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override bool Initialization() {
		// A keyword starting with the marker string loses its first character, and the host
		// switches to non-undoable mode.
		if (Keyword.StartsWith(Resources.StringTable.GetString(4786))) {
			Keyword = Keyword.Substring(1);
			DrawHost.SetNonUndoable(true);
		}
		Doc.SetMouseString3(Keyword);
		Doc.SetCursorKind(2);
		Doc.TextInputMode = true;
		return true;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void LMouseDown(Point a) {
		if (ActiveJig == null) {
			// The aperture square is 2 × PickAperture pixels wide: a click at (100, 50) with
			// aperture 5 tests (95, 45) to (105, 55).
			Point topLeft = new Point(a.X - Doc.PickAperture, a.Y - Doc.PickAperture),
				bottomRight = new Point(a.X + Doc.PickAperture, a.Y + Doc.PickAperture);
			var found = Doc.FindEntities(false, true, new Viewing.ClipViewport(topLeft, bottomRight), Filter, false);
			if (found.Count > 0) {
				PromptResult.entities = found.ToArray();
				PromptResult.aloneFlag = true;
				PromptResult.status = Snow.PromptStatus.OK;
				PromptResult.selectionBound = new Grand.Bound2d(Doc.GetPoint(topLeft).To2d(), Doc.GetPoint(bottomRight).To2d());
				Doc.SetTool(null);
				return;
			}
			ActiveJig = new Snow.BoundsJig(Doc.GetPoint(a));
			Doc.SetCursorKind(0);
		} else {
			Grand.Point3d clickPoint = Doc.GetPoint(a);
			var jig = (ActiveJig as Snow.BoundsJig);
			var viewport = new Viewing.ClipViewport(Doc.FormPoint(clickPoint), Doc.FormPoint(jig.Point));
			// The first argument is true only when the second click lies right of the first, so
			// drag direction decides how FindEntities matches.
			var found = Doc.FindEntities((jig.Point.X < clickPoint.X), false, viewport, Filter, false);
			if (found.Count > 0) {
				PromptResult.entities = found.ToArray();
				PromptResult.selectionBound = new Grand.Bound2d(clickPoint.To2d(), jig.Point.To2d());
				PromptResult.aloneFlag = false;
				PromptResult.status = Snow.PromptStatus.OK;
				Doc.SetTool(null);
				return;
			}
			// An empty window discards the jig, so the next click starts a fresh pick.
			ActiveJig = null;
			Doc.SetCursorKind(2);
		}
		Doc.Draw();
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void RMouseDown(Point a) {
		PromptResult.entities = null;
		PromptResult.status = Snow.PromptStatus.Other;
		Doc.SetTool(null);
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void LoseFocus() {
		PromptResult.Complete();
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void InputString(string a) {
		// Blank input keeps the previous status but still ends the tool.
		if (!string.IsNullOrWhiteSpace(a)) {
			PromptResult.status = Snow.PromptStatus.Keyword;
			PromptResult.stringValue = a;
		}
		Doc.SetTool(null);
	}
}
