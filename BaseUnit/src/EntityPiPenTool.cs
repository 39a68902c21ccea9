/*
 * Copies a stored set of property values onto entities the user selects, repeating the selection
 * until it is cancelled. SetValue must supply the list before Draw runs. For each tuple, Item2
 * names the property, Item3 is its required type and Item4 the value to write. Fang checks each
 * property by reflection and writes only what differs, so unchanged entities add nothing to the
 * undo record.
 */
using System;
using System.Collections.Generic;
using Snow;
using Grand;
using System.Reflection;

namespace BaseUnit
{
    internal static class EntityPiPenTool
    {
        private static IList<Tuple<string, string, Type, object>> VS;
        public static void SetValue(IList<Tuple<string, string, Type, object>> vs)
        {
            VS = vs;
        }
        public static void Draw(Snow.Editor t)
        {
            // Draw2 returns true only when selection is cancelled, so each completed pass loops
            // back for another selection.
            while(!Draw2(t))
            {

            }
        }
        private static bool Draw2(Snow.Editor t)
        {
            var rs = t.SelectEntityS("选择对象",null);
            if (rs.Status != PromptStatus.OK) return true;
            t.StartRecord();
            foreach (var e in rs.Value)
            {
                // The snapshot is taken before Fang writes, and recorded only if at least one
                // property actually changed.
                var rm = new RevokeModify(e);
                if (Fang(e))
                {
                    t.AddRecord(rm);
                    e.Created();
                }
            }
            t.EndRecord();
            return false;
        }
        private static bool Fang(Snow.Entity e)
        {
            if (VS.Count == 0) return false;
            bool isFang = false;
            for (int i = 0; i < VS.Count; i++)
            {
                PropertyInfo pro = e.GetType().GetProperty(VS[i].Item2);
                if (pro == null) continue;
                // The property must be read-write, have exactly type Item3, and carry a
                // Snow.EntityAttribute whose Matching flag is set.
                if (!(pro.CanWrite && pro.CanRead)) continue;
                if (pro.PropertyType != VS[i].Item3) continue;
                Snow.EntityAttribute[] ea = (Snow.EntityAttribute[])pro.GetCustomAttributes(typeof(Snow.EntityAttribute), false);
                if (ea == null || ea.Length == 0) continue;
                if (!ea[0].Matching) continue;
                object value = pro.GetValue(e, null);
                // SteelEnd values are compared with SteelEnd.Identical instead of Equals; equal
                // values are skipped so isFang stays false.
                if (VS[i].Item3 == typeof(BaseLib.SteelEnd))
                {
                    if (BaseLib.SteelEnd.Identical((BaseLib.SteelEnd)VS[i].Item4, (BaseLib.SteelEnd)value)) continue;
                }
                else
                {
                    if (VS[i].Item4.Equals(value)) continue;
                }
                pro.SetValue(e, VS[i].Item4, null);
                isFang = true;
            }
            return isFang;
        }
    
   
    }
}
