/*
 * Describes one rule keyed by a range of numbers written as "a~b", with a length, a joint kind and
 * a joint-length expression; entries come from a grid row, a fixed default list or a binary
 * stream.
 */
using System;
using System.Windows.Forms;
using Grand;

namespace Bridge
{
	struct YCModel : IFileObject
	{
		internal string JZ;
		internal int Length;
		internal JieTouEnum JieTou;
		internal string JTLength;

		internal static YCModel? Extract(DataGridViewRow dr)
		{
			// A blank cell 0, 1 or 2 yields null; a null cell 3 falls back to "10". int.Parse and
			// the case-insensitive Enum.Parse throw on text they cannot read.
			if (dr.Cells[0].Value is null || string.IsNullOrWhiteSpace(dr.Cells[0].Value.ToString()))
				return null;
			
			if (dr.Cells[1].Value is null || string.IsNullOrWhiteSpace(dr.Cells[1].Value.ToString()))
				return null;
			
			if (dr.Cells[2].Value is null || string.IsNullOrWhiteSpace(dr.Cells[2].Value.ToString()))
				return null;
			
			return new YCModel
			{
				JZ = dr.Cells[0].Value + "",
				Length = int.Parse(dr.Cells[1].Value + ""),
				JieTou = (JieTouEnum) Enum.Parse(typeof(JieTouEnum), dr.Cells[2].Value + "", true),
				JTLength = dr.Cells[3].Value is null ? "10" : dr.Cells[3].Value + ""
			};
		}

		internal static System.Collections.Generic.List<YCModel> DefaultList()
		{
			return new System.Collections.Generic.List<YCModel>
			{
				new YCModel
				{
					JZ = "1~15",
					Length = 9000,
					JieTou = JieTouEnum.搭接,
					JTLength = "10"
				},new YCModel
				{
					JZ = "16~33",
					Length = 9000,
					JieTou = JieTouEnum.搭接,
					JTLength = "12"
				},new YCModel
				{
					JZ = "34~71",
					Length = 12000,
					JieTou = JieTouEnum.单面焊,
					JTLength = "50"
				}, new YCModel
				{
					JZ = "71~99",
					Length = 12000,
					JieTou = JieTouEnum.套筒,
					JTLength = "20"
				}
			};
		}

		/// <summary>
		/// Inclusive at both ends: with "16~33", both 16 and 33 return true; a JZ without ~ matches
		/// nothing.
		/// </summary>
		internal bool Between(int zj)
		{
			if (!JZ.Contains("~")) return false;
			var temp = JZ.Split('~');
			return zj >= int.Parse(temp[0]) && zj <= int.Parse(temp[1]);
		}

		internal int GetJLLen(int zj)
		{
			// Passes the JTLength expression and zj, under the name 层, to Grand.Exp.Eval; a
			// negative result is clamped to 0.
			var result = (int) Grand.Exp.Eval(JTLength, false, "层", zj);
			if (result < 0) result = 0;
			return result;
		}

		public void Write(IWriteObject f)
		{
			f.WriteText(JZ,VerClass.TxtEncoding);
			f.WriteText(JTLength,VerClass.TxtEncoding);
			f.WriteInt32(Length);
			// JieTou is stored as one byte, so its values must fit in 0 to 255 to survive Read.
			f.WriteByte((byte) JieTou);
		}

		public void Read(IReadObject f)
		{
			JZ = f.ReadText(VerClass.TxtEncoding);
			JTLength = f.ReadText(VerClass.TxtEncoding);
			Length = f.ReadInt32();
			JieTou = (JieTouEnum) f.ReadByte();
		}
	}
}
