/*
 * Fills every public static delegate field of a type, found by number in this assembly's manifest
 * module, with a delegate to a method whose token is derived from that field's own token.
 */
using System;
using System.Reflection;

namespace DelegateBinding{
	internal class DelegateBinder
	{
		internal static void BindDelegates(int typemdt)
		{
			Type type = DelegateBinder.ManifestModule.ResolveType(33554432 + typemdt);
			FieldInfo[] fields = type.GetFields();
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo fieldInfo = fields[i];
				// The method token is the field's metadata token plus a fixed offset, so each
				// field pairs with exactly one method.
				MethodInfo methodInfo = (MethodInfo)DelegateBinder.ManifestModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
				fieldInfo.SetValue(null, Delegate.CreateDelegate(type, methodInfo));
			}
		}

		public DelegateBinder()
		{
		}

		static DelegateBinder()
		{
			ManifestModule = typeof(DelegateBinder).Assembly.ManifestModule;
		}

		/// <summary>
		/// Set by the static constructor, so it is ready before BindDelegates runs.
		/// </summary>
		internal static Module ManifestModule;

		internal delegate void ObjectHandler(object o);
	}
}
