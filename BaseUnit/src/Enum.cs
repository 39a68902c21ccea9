namespace BaseUnit
{
    /// <summary>
    /// 指明点集对象与一个多段线对象的包含关系
    /// </summary>
    public enum PointStatus
    {
        /// <summary>
        /// 集合位置未知
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// 集合在多段线内部
        /// </summary>
        INSIDE = 1,

        /// <summary>
        /// 集合在多段线外部
        /// </summary>
        OUTSIDE = 2,

        /// <summary>
        /// 集合在多段线上
        /// </summary>
        BOUNDARY = 3
    }

    /// <summary>
    /// 指明线段与一个多段线的对象之间的几何关系
    /// </summary>
    public enum SegmentStatus
    {
        /// <summary>
        /// 线段与多段线的关系未知
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// 线段相交于多段线的一个顶点
        /// </summary>
        VERTEX = 1,

        /// <summary>
        /// 线段相交于多段线的一个片段
        /// </summary>
        FACE = 2,

        /// <summary>
        /// 线段与多段线的边相重叠
        /// </summary>
        EDGE = 3
    }

    /// <summary>
    /// 标识点或线相交两侧或邻边关系(左、右)
    /// </summary>
    public enum FaceStatus
    {
        /// <summary>
        /// 标识点或线与目标线段或边的关系未知
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// 标识点或线位于目标线段或边左侧
        /// </summary>
        INSIDE = 1,

        /// <summary>
        /// 标识点或线位于目标线段或边右侧
        /// </summary>
        OUTSIDE = 2,
        /// <summary>
        /// 标识点或线与目标线段或边相邻
        /// </summary>
        SAME = 4,

        /// <summary>
        /// 标识点或线与目标线段或边不相邻
        /// </summary>
        OPPOSITE = 8
    }
}
