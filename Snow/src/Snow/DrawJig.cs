/************************************************\

                     外观类                   
                                                
               公元2017年8月29日                
               类型:共有类              
                                                
\************************************************/

using Grand;


namespace Snow
{
    /// <summary>
    /// 绘图的抽象类
    /// </summary>
    public abstract class DrawJig
    {
        /// <summary>
        /// Null unless the Point3d? constructor supplies one; the parameterless constructor leaves
        /// it null.
        /// </summary>
        internal Point3d? BasePoint = null;
        /// <summary>
        /// Implementations draw their preview for the point pt into g, as CircleDragJig draws a
        /// circle through pt.
        /// </summary>
        public abstract void WorldDraw(Point3d pt, Geometry g);

        public DrawJig()
        {
        }

        public DrawJig(Point3d? pt)
        {
            BasePoint = pt;
        }
    }
}
