/*
 * Base undo action: Apply on a plain Revoke changes nothing and returns another plain one, and
 * subclasses override it to return their own inverse. GetArray writes an entity to a SnowFile,
 * calls Created, and returns the file's buffer.
 */
using System;
using Grand;
namespace Snow {
	public class Revoke {
		internal Entity Target;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal Revoke() { }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal virtual Revoke Apply(SnowDraw doc) {
			return new Revoke();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] GetArray(Entity e) {
			var file = new SnowFile();
			e.WriteFiele(file);
			e.Created();
			byte[] buffer = file.GetBuffer();
			file.Close();
			(file as IDisposable)?.Dispose();
			return buffer;
		}
	}
}
