namespace BaseUnit
{
    /// <summary>
    /// 常量: the largest spacings the pile caps take (as Equilateral_A/C cap them)
    /// </summary>
    public static class ConstParam
    {
        /// <summary>主筋最大间距</summary>
        public const int MaxJJ = 250;
        /// <summary>分布筋最大间距</summary>
        public const int MaxJJ_2 = 350;
    }
}
