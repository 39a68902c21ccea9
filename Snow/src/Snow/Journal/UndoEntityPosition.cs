/*
 * Undoes an insertion: Apply removes Target and records where it was as an UndoEntityIndex. A
 * negative index from RemoveEntityAt yields a plain Revoke, whose Apply only returns another plain
 * Revoke.
 */
using Grand;
using Snow;
namespace Snow.Journal {
	class UndoEntityPosition : Snow.Revoke {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal UndoEntityPosition(Entity a) {
			Target = a;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal override Revoke Apply(SnowDraw a) {
			int index = a.RemoveEntityAt(Target);
			if (index < 0) { return new Snow.Revoke(); } else {
				return new Snow.Journal.Removal.UndoEntityIndex(Target, index);
			}
		}
	}
}
