namespace DimTypeConverters {
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	
	using Snow;
	
	internal class DimTypeNameConverter : StringConverter
	{
		[MethodImpl]
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		
		[MethodImpl]
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var entity = (Snow.Entity)context.Instance;
			string noneItem = ('\u0082' + Resources.StringTable.GetString(3716));
			var names = new List<string>() { noneItem };
			SnowDraw drawing;
			
			// An entity without a SnowDraw owner is offered only the none entry.
			if (entity.Owner != null && entity.Owner is SnowDraw) {
				drawing = entity.Owner as SnowDraw;
				foreach (KeyValuePair<string, DimType> pair in drawing.DimTypeS) {
					names.Add(pair.Key);
				}
			}
			
			return new TypeConverter.StandardValuesCollection(names.ToArray());
		}
		
		[MethodImpl]
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
