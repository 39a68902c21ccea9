/*
 * Fills a property-grid drop-down for an entity's string property. GetStandardValues takes the
 * entity being edited and has its document add entries to a list, through a method found by
 * reflection. It then offers only those entries as choices.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using Snow;
class DocValuesConverter : StringConverter {
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override bool GetStandardValuesSupported(ITypeDescriptorContext a) {
		return true;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void PopulateDocValues(Entity a, List<string> ls) {
		if(a.Doc() != null) {
			Type[] parameterTypes = new Type[] { typeof(List<string>) };
			// The lookup needs a public method with exactly one List<string> parameter. If the
			// document has no such method, the list stays empty and the drop-down shows no
			// choices.
			MethodInfo method = a.Doc().GetType().GetMethod(Resources.StringTable.GetString(4798), parameterTypes);
			if(method != null) {
				object[] arguments = new object[] { ls };
				method.Invoke(a.Doc(), arguments);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext a) {
		Entity entity = (Entity)a.Instance;
		List<string> values = new List<string>();
		PopulateDocValues(entity, values);
		return new StandardValuesCollection(values.ToArray());
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override bool GetStandardValuesExclusive(ITypeDescriptorContext a) {
		return true;
	}
}
