/*
 * Undoes an edit by restoring an entity from a snapshot written with WriteFiele.
 */
using System;
using Grand;
namespace Snow {
	public class RevokeModify : Revoke {
		internal byte[] Snapshot;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RevokeModify(Entity e, byte[] dt) {
			Target = e;
			Snapshot = dt;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RevokeModify(Entity e) {
			Target = e;
			var file = new SnowFile();
			e.WriteFiele(file);
			e.Created();
			Snapshot = file.GetBuffer();
			file.Close();
			(file as IDisposable)?.Dispose();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal override Revoke Apply(SnowDraw a) {
			// The current state must be captured before ReadFiele overwrites it. That capture is
			// returned, so the next Apply restores the state being undone and undo and redo
			// alternate.
			var undo = new RevokeModify(Target);
			var file = new SnowFile(Snapshot);
			Target.ReadFiele(file);
			Target.CreatedEvent();
			file.Close();
			(file as IDisposable)?.Dispose();
			return undo;
		}
	}
}
