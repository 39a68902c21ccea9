using System;
using System.Collections.Generic;
using Grand;
using Snow;

namespace BaseLib {
    /// <summary>
    /// 显示横梁端点型号,不连接钢筋
    /// </summary>
    public class SteelEnd_8 : SteelEnd {
        /// <summary>
        /// 从文件读取数据
        /// </summary>
        /// <param name="f">数据文件</param>
        public SteelEnd_8(SnowFile f) {
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public SteelEnd_8() {
        }

        /// <summary>
        /// 从用户输入创建类
        /// </summary>
        /// <param name="v"></param>
        public SteelEnd_8(string v) {
        }

        /// <summary>
        /// 是否相同类型
        /// </summary>
        /// <param name="e">其它端点</param>
        /// <returns>相同类型</returns>
        internal override bool Identical(SteelEnd e) {
            // Only the type is compared, because this end stores no data of its own.
            return e is SteelEnd_8;
        }

        /// <summary>
        /// 工程数量统计序号
        /// </summary>
        /// <returns>序号</returns>
        public override int GetNumber() {
            // Zero is the quantity-count index for this end, since it has no bar.
            return 0;
        }

        /// <summary>
        /// 钢筋表接驳导出
        /// </summary>
        /// <returns>表述</returns>
        internal override string[] LiaoBiao() {
            return new string[] { "不带钢筋" };
        }

        /// <summary>
        /// 用户输入数据接收
        /// </summary>
        /// <returns>原始输入数据</returns>
        public override string GetString() {
            return "不带钢筋:IBeam";
        }

        /// <summary>
        /// 生成端点钢筋
        /// </summary>
        /// <param name="pt">端点中心坐标</param>
        /// <param name="n">段落方向单位向量</param>
        /// <param name="nn">保护层单位向量</param>
        /// <param name="ps">输出钢筋</param>
        /// <param name="isL">左侧钢筋</param>
        /// <param name="lw">保护层厚度</param>
        public override void GetLine(Point2d pt, Vector2d n, Vector2d nn, List<PolyPoint> ps, bool isL, int lw) {
        }

        /// <summary>
        /// 绘制端点
        /// </summary>
        /// <param name="g">绘图接口</param>
        /// <param name="pt">端点中心坐标</param>
        /// <param name="n">段落方向单位向量</param>
        /// <param name="nn">保护层单位向量</param>
        /// <param name="isL">左侧钢筋</param>
        /// <param name="lw">保护层厚度</param>
        /// <param name="obj">用户附加数据</param>
        public override void DrawWg(Geometry g, Point2d pt, Vector2d n, Vector2d nn, bool isL, int lw, object obj = null) {
            // On the left side the direction is turned with R() so that the end mark points away
            // from the beam on either side.
            if (isL) {
                n = n.R();
            }
            // The mark size has a floor of 20 before it is tripled, so a thin cover still gives a
            // visible mark. For example, lw = 10 gives 60 and lw = 25 gives 75.
            lw = Math.Max(20, lw) * 3;
            // This draws the full mark, 2 × lw long, with its width going from lw to lw.
            g.DrawLine(pt, pt - n * lw * 2, lw, lw);
            // The current colour is kept so it can be restored after the white overlay.
            var c = g.GetColor();
            g.SetColor(1, 1, 1);
            // The two white lines meet at lw from the end point with width 0 there. They leave a
            // gap of 0.1 × lw at both ends of the dark mark.
            g.DrawLine(pt - n * (lw + lw * 0.9), pt - n * lw, lw, 0);
            g.DrawLine(pt - n * lw, pt - n * (lw * 0.1), 0, lw);
            // The caller's colour must be restored, or later drawing would stay white.
            g.SetColor(c);
        }

        /// <summary>
        /// 向文件写入数据
        /// </summary>
        /// <param name="f">数据文件</param>
        public override void WriteFiele(SnowFile f) {
            // Only the type byte is written. The file constructor and ReadFiele read nothing, so
            // the two sides stay in step.
            f.WriteByte(8);
        }

        /// <summary>
        /// 从文件读取数据
        /// </summary>
        /// <param name="f">数据文件</param>
        public override void ReadFiele(SnowFile f) {
        }

        /// <summary>
        /// 接受用户输入
        /// </summary>
        /// <param name="txt">输入字符串</param>
        /// <param name="f">小数精度</param>
        /// <returns>接受输入之后的结果，剔离流程用对象</returns>
        public override SteelEnd ReceiveInput(string txt, int f) {
            return this;
        }

        /// <summary>
        /// 工程数量统计
        /// </summary>
        /// <returns>类描述字符</returns>
        public override string ToString() {
            return "不带钢筋";
        }
    }
}
