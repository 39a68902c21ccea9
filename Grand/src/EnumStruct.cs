/*
 * Declares expression token codes, beam kind codes, a two-value beam option and a three-integer
 * value struct.
 */
namespace Grand
{
	/// <summary>
	/// NO is 0 and each later code is its own power-of-two bit starting at 2, so kinds fit in one
	/// mask, while END sets every bit.
	/// </summary>
	internal enum CodeType : uint
	{
		NO,
		OperLE = 2u,
		OperGE = 4u,
		OperNEQ = 8u,
		OperEQ = 16u,
		OperLT = 32u,
		OperGT = 64u,
		OperAdd = 128u,
		OperSub = 256u,
		OperMul = 512u,
		OperDiv = 1024u,
		OperPow = 2048u,
		OperAnd = 4096u,
		OperOr = 8192u,
		OperXor = 16384u,
		OperAssign = 32768u,
		SymBO = 65536u,
		SymBC = 131072u,
		SymSEP = 262144u,
		Number = 524288u,
		Letter = 1048576u,
		END = uint.MaxValue
	}

	public enum BeamType : byte
	{
		Unknown,
		L,
		Lg,
		KL,
		XL,
		WKL,
		KBL,
		KZL,
		TZL,
		JZL,
		JZLg,
		LL,
		LLK,
		AL,
		BKL,
		TL,
		JL,
		JCL,
		JLL,
		CTL,
		TJL,
		/// <summary>
		/// Other is pinned to 255, the byte maximum, apart from the sequential codes 0 to 20.
		/// </summary>
		Other = 255
	}

	public enum BeamYeType : byte
	{
		Y,
		PY
	}

	public struct ThreeInt32
	{
		private int mValue1;

		private int mValue2;

		private int mValue3;
	}
}
