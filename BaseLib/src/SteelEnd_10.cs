using System;
using System.Collections.Generic;
using Grand;
using Snow;

namespace BaseLib {
    /// <summary>
    /// 上下错开端部为绑扎横梁端点
    /// </summary>
    public class SteelEnd_10 : SteelEnd {
        /// <summary>
        /// 从文件读取数据
        /// </summary>
        /// <param name="f">数据文件</param>
        public SteelEnd_10(SnowFile f) {
            // The file constructor reads the base data directly, because this class's ReadFiele
            // override is empty.
            base.ReadFiele(f);
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public SteelEnd_10() {
        }

        /// <summary>
        /// 从用户输入创建类
        /// </summary>
        /// <param name="v"></param>
        public SteelEnd_10(string v) {
            // The input has the form "name:IBeam,flag", as built by GetString. When there is no
            // second field, isUP keeps its default.
            var vs = v.Split(',');
            if (vs.Length > 1) {
                isUP = Text.Val(vs[1]) > 0;
            }
        }

        /// <summary>
        /// 是否相同类型
        /// </summary>
        /// <param name="e">其它端点</param>
        /// <returns>相同类型</returns>
        internal override bool Identical(SteelEnd e) {
            return e is SteelEnd_10;
        }

        /// <summary>
        /// 工程数量统计序号
        /// </summary>
        /// <returns>序号</returns>
        public override int GetNumber() {
            // The count index depends on isUP: 22 for the upper side and 21 otherwise.
            return isUP ? 22 : 21;
        }

        /// <summary>
        /// 钢筋表接驳导出
        /// </summary>
        /// <returns>表述</returns>
        internal override string[] LiaoBiao() {
            return new string[] { GetNumber().ToString() };
        }

        /// <summary>
        /// 用户输入数据接收
        /// </summary>
        /// <returns>原始输入数据</returns>
        public override string GetString() {
            return string.Format("上下错开端部为绑扎横梁:IBeam,{0}", isUP ? 1 : 0);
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
            // asg comes from the original n. It must be computed before n is rotated for the left
            // side.
            int asg = Geometry.Reading(n) * (isL ? 1 : -1);
            // When turned up, the cover vector is rotated and the bend direction is flipped.
            if (isUP) {
                nn = nn.R();
            }

            if (isUP) {
                asg = -asg;
            }

            if (isL) {
                n = n.R();
            }
            // The cover offset is never less than 40, and p2 sits at twice that offset. For
            // example, lw = 30 gives p2 at 80 from pt.
            lw = Math.Max(lw, 40);
            var p2 = pt + nn * lw * 2;
            // The leg of 70 runs back along the segment direction from p2.
            var p3 = p2 - n * 70;
            // The left end is added tip-first with the arc value on p2. The right end is appended
            // after the existing points.
            if (isL) {
                ps.Add(new PolyPoint(p3));
                ps.Add(new PolyPoint(p2, -asg));
            } else {
                // The right end needs at least one point already in ps. The arc value set on that
                // point is written back into the list.
                var pq = ps[ps.Count - 1];
                pq.C = asg;
                ps[ps.Count - 1] = pq;

                ps.Add(new PolyPoint(p2));
                ps.Add(new PolyPoint(p3));
            }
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
        }

        /// <summary>
        /// 向文件写入数据
        /// </summary>
        /// <param name="f">数据文件</param>
        public override void WriteFiele(SnowFile f) {
            // The type byte is followed by the base data. The file constructor reads the base data
            // back.
            f.WriteByte(10);
            base.WriteFiele(f);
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
            return "上下错开端部为绑扎横梁";
        }
    }
}
