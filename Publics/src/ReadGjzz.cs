namespace Publics
{
    /// <summary>
    /// 钢筋文字识别规则（梁号、腰筋、拉筋、纵筋的正则表达式）
    /// </summary>
    public class ReadGjzz
    {
        /// <summary>
        /// 框架梁、连梁配筋文字的规则
        /// </summary>
        public static ReadGjzz Pd2_1 = new ReadGjzz();
        /// <summary>梁号：KL1(2)、LL3、WKL2(3A)</summary>
        public string LH = @"(WKL|KZL|KL|LL|JL|L)\d+(\(\d+[AB]?\))?";
        /// <summary>梁号前的楼号：2#</summary>
        public string LH1 = @"^\d+#";
        /// <summary>腰筋合并：G4C12、N4C12</summary>
        public string L_HeBin = @"^([GN])(\d+)([A-E])(\d+)$";
        /// <summary>拉筋：C6@400、2A8@200</summary>
        public string L_HeBin_reg_Two = @"^(\d*)([A-E])(\d+)@(\d*)$";
        /// <summary>纵筋：2C20</summary>
        public string CGJZJ_LLD_C = @"\d+[A-E]\d+";
    }
}
