/*
 * Groups undo actions with a transform and a factor. ApplyAll runs them last to first and gathers
 * each action's returned inverse. So [A, B, C] yields [C', B', A'], whose own ApplyAll reverses
 * that order again. An empty list gives null.
 */
using System.Collections.Generic;
using Grand;
namespace Snow.History {
	class UndoActionList : List<Snow.Revoke> {
		public Matrax3d Transform;
		public double Factor;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public UndoActionList(Matrax3d a, double b) {
			Transform = a;
			Factor = b;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public UndoActionList ApplyAll( Snow.SnowDraw a) {
			if (Count == 0) { return null; } else {
				UndoActionList d = new UndoActionList(Transform, Factor);
				for (int i = this.Count - 1; i >= 0; i--) {
					d.Add(this[i].Apply(a));
				}
				return d;
			}
		}
	}
}
