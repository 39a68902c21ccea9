/*
 * Undoes a removal: Apply puts Target back at its saved Index and returns an UndoEntityPosition.
 * That action's Apply removes the entity again, so the two alternate between undo and redo.
 */
using System;
using Grand;
using Snow;
namespace Snow.Journal.Removal {
	internal class UndoEntityIndex : Snow.Revoke {
		internal int Index;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal UndoEntityIndex(Entity a, int b) {
			Target = a;
			Index = b;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal override Snow.Revoke Apply(SnowDraw a) {
			a.InsertEntity(Target, Index);
			return new Snow.Journal.UndoEntityPosition(Target);
		}
	}
}
