/*
 * Defines five joint kinds with implicit values zero through four, in declaration order.
 */
namespace WallColumn
{
    public enum JointType
    {
        /// <summary>
        /// 搭接
        /// </summary>
        搭接,
        对焊,
        套筒,
        单焊,
        双焊
    }
}
