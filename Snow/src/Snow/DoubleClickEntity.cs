/*
 * Holds what a double click on the drawing reported: an array of names, the screen location, the
 * model point and the owning window. The internal constructor fixes these values and they are
 * read-only afterwards, while the public constructor leaves them null or zero. EntityAttribute
 * marks classes or properties with a Matching flag, false by default, and an integer Mark.
 */
using System;
using Grand;
namespace Snow {
	public class DoubleClickEntity {
		private object[] names;
		private System.Drawing.Point location;
		private Grand.Point3d point;
		private System.Windows.Forms.IWin32Window window;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DoubleClickEntity() { }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal DoubleClickEntity(object[] names, System.Drawing.Point lpt, Point3d pt, System.Windows.Forms.IWin32Window win) {
			this.names = names;
			location = lpt;
			point = pt;
			window = win;
		}

		public object[] Names {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return names; }
		}
		public System.Drawing.Point Location {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return location; }
		}
		public Point3d Point {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return point; }
		}
		/// <summary>
		/// Returns the window given at construction, or null after the parameterless constructor.
		/// </summary>
		public System.Windows.Forms.IWin32Window Handle {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return window; }
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class EntityAttribute : Attribute {
		public bool Matching;
		public int Mark;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public EntityAttribute() {
			this.Matching = false;
		}
	}
}
