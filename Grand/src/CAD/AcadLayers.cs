/*
 * Wraps a late-bound layer collection with a count, lookup by position or by name, and an Add that
 * reuses a layer of the same name.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace Grand.CAD
{
	public class AcadLayers : AcadObject
	{
		internal AcadLayers(object obj) : base(obj)
		{
		}

		public int Count
		{
			get
			{
				return Conversions.ToInteger(LateGet(Resources.StringTable.GetString(4312)));
			}
		}

		public AcadLayer this[int item]
		{
			get
			{
				object layer = LateGet(Resources.StringTable.GetString(4326), new object[] { item });
				return new AcadLayer(layer);
			}
		}

		public AcadLayer this[string item]
		{
			get
			{
				object layer = GetObjectValue(Resources.StringTable.GetString(4338), new object[] { item });
				return new AcadLayer(layer);
			}
		}

		public AcadLayer Add(string name)
		{
			// The scan builds a new wrapper for each index and compares names with case-sensitive
			// ==.
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				AcadLayer existing = this[i];
				if (existing.Name == name)
				{
					return existing;
				}
			}
			object layer = GetObjectValue(Resources.StringTable.GetString(4350), new object[] { name });
			// When the late-bound add yields null, the caller gets null rather than a wrapper.
			if (layer == null)
			{
				return null;
			}
			return new AcadLayer(layer);
		}
	}
}
