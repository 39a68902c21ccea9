/*
 * Lets the user keep adding entities to the document's selection until a right click ends the
 * tool. A left click first tests a small square around the cursor. A miss starts a rectangle jig,
 * and the second click selects by window, with drag direction choosing the match mode. Each
 * selected entity is also passed to SelectedCallback with the pick bounds. LoseFocus sets
 * CompletionSignal to release whatever waits on it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Grand;
using Snow;
class WindowSelectTool : Snow.ToolBase {
	internal Func<Snow.Entity, bool> Filter;
	internal Action<Snow.Entity, Grand.Bound3d> SelectedCallback;
	internal string Keyword;
	internal System.Threading.AutoResetEvent CompletionSignal;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public WindowSelectTool(System.Threading.AutoResetEvent a, string b, Action<Snow.Entity, Grand.Bound3d> ent, Func<Snow.Entity, bool> filter) {
		CompletionSignal = a;
		SelectedCallback = ent;
		Filter = filter;
		Keyword = b;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override bool Initialization() {
		// As when picking, a marker prefix is stripped and the host made non-undoable. Text input
		// mode is not switched on here.
		if (Keyword.StartsWith(Resources.StringTable.GetString(4792))) {
			Keyword = Keyword.Substring(1);
			DrawHost.SetNonUndoable(true);
		}
		Doc.SetMouseString3(Keyword);
		Doc.SetCursorKind(2);
		return true;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void LMouseDown(System.Drawing.Point a) {
		if (ActiveJig == null) {
			System.Drawing.Point topLeft = new System.Drawing.Point(a.X - Doc.PickAperture, a.Y - Doc.PickAperture),
				bottomRight = new System.Drawing.Point(a.X + Doc.PickAperture, a.Y + Doc.PickAperture);
			var found = Doc.FindEntities(false, true, new Viewing.ClipViewport(topLeft, bottomRight), Filter, false);
			// Unlike PickEntityTool, a hit leaves the tool running for more picks.
			if (found.Count > 0) {
				Doc.AddSelection(found);
				if (SelectedCallback != null) {
					var cornerLow = Doc.GetPoint(topLeft);
					var cornerHigh = Doc.GetPoint(bottomRight);
					var pickBounds = new Grand.Bound3d(cornerHigh, cornerLow);
					foreach (Snow.Entity c in found) {
						SelectedCallback(c, pickBounds);
					}
				}
			} else {
				ActiveJig = new Snow.BoundsJig(Doc.GetPoint(a));
				Doc.SetCursorKind(0);
			}
		} else {
			Grand.Point3d clickPoint = Doc.GetPoint(a);
			var jig = (ActiveJig as Snow.BoundsJig);
			var viewport = new Viewing.ClipViewport(Doc.FormPoint(clickPoint), Doc.FormPoint(jig.Point));
			var found = Doc.FindEntities((jig.Point.X < clickPoint.X), false, viewport, Filter, false);
			if (found.Count > 0) {
				Doc.AddSelection(found);
				if (SelectedCallback != null) {
					var pickBounds = new Grand.Bound3d(clickPoint, jig.Point);
					foreach (Snow.Entity c in found) {
						SelectedCallback(c, pickBounds);
					}
				}
			}
			// The jig is cleared whether or not the window found anything, so each window needs
			// two fresh clicks.
			ActiveJig = null;
			Doc.SetCursorKind(2);
		}
		Doc.Draw();
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void RMouseDown(System.Drawing.Point a) {
		Doc.SetTool(null);
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void LoseFocus() {
		// An AutoResetEvent releases one waiting thread and then resets itself.
		CompletionSignal.Set();
	}
}
