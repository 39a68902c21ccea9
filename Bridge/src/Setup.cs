/*
 * Stores grid rows as YCModel records under the current entity's hash-code key, reads them back,
 * and picks one record that matches a JB_ZJ value. Save writes a count header, then the rows, then
 * rewrites the header with the real count. Read decodes the stored string, and FindYCModel uses
 * Read to choose a match. Each step depends on getKeyID giving a nonzero key.
 */
using Grand;
using Snow;
using System.Data.Common;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Bridge
{
    internal static class Setup
    {



        #region  method



        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Save(DataGridView gridView)
        {


            int num = getKeyID();

            // Zero is how getKeyID reports that no usable entity key exists, so nothing is stored.
            if (num == 0) return;


            if (gridView.Rows.Count == 0) return;


            SnowFile SnowFile = new SnowFile();

            SnowFile.WriteInt32(gridView.Rows.Count);

            var count = 0;

            foreach (DataGridViewRow r in gridView.Rows)
            {
                var ycm = YCModel.Extract(r);

                if (ycm == null) continue;

                SnowFile.WriteObject<YCModel>(ycm.Value);

                count++;
            };

            // The header first held the grid's row count, but rows that Extract returns null for
            // are skipped, so the true count is written back at position 0.
            SnowFile.Position = 0;
            SnowFile.WriteInt32(count);


            SnowAttribute.Command("SetSetupEject", new object[] { num, "Args", SnowFile.DataString() });


            SnowFile.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<YCModel> Read()
        {
            int num = getKeyID();

            if (num == 0) return null;

            object value = SnowAttribute.Command("GetSetupEject", new object[] { num, "Args" });

            // With a key but nothing stored, defaults are returned, unlike the null returned above
            // when there is no key.
            if (value == null) return YCModel.DefaultList();

            SnowFile SnowFile = SnowFile.StringData(value.ToString());


            List<YCModel> ycs = UntilClass.ReadObjectArray<YCModel>(SnowFile).ToList();


            SnowFile.Close();

            return ycs;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static YCModel FindYCModel(JB_ZJ jz)
        {
            List<YCModel> list = Read();

            // Fallback result used when the list is null or empty, or when no entry matches.
            YCModel ycm = new YCModel() { Length = SetGlobal.DefYCLen, JieTou = JieTouEnum.套筒, JTLength = "25.4" };

            if (list == null || list.Count == 0) return ycm;
            int num = 0;
            // An exact match on jz's full text returns at once. Otherwise the last entry matching
            // the integer ZJ text wins and ends range checks. The first Between hit is kept only
            // if no such text match follows.
            foreach (YCModel y in list)
            {
                if (y.JZ == jz.ToString()) return y;

                if (y.JZ == (jz.ZJ.ToInt32().ToString() ?? ""))
                {
                    ycm = y; num = 2;
                }
                if (num != 0) continue;

                if (y.Between(jz.ZJ.ToInt32()))
                {
                    ycm = y; num = 1;
                }

            }

            return ycm;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int getKeyID()
        {
            // The key is the drawing's EntitySHashCode, used only when the drawing's Name is
            // "Entity".
            SnowDraw draw = (SnowDraw)SnowAttribute.Command("TextEntity", null);

            if (draw == null) return 0;

            if (draw.Name != "Entity") return 0;

            return draw.EntitySHashCode;
        }


        #endregion

    }
}
