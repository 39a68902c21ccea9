namespace Bridge
{
    /// <summary>
    /// 全局设置
    /// </summary>
    internal static class SetGlobal
    {
        /// <summary>
        /// 新行的原材长度，与没有设置时的原材长度相同
        /// </summary>
        internal const int DefYCLen = 12000;
    }
}
