/*
 * Builds a closed solid from a top ring and a bottom ring of points: one four-point side face per
 * edge of the ring, then a top and a bottom cap. ptsB needs at least as many points as ptsT.
 */
using System.Collections.Generic;

namespace Grand {
    /// <summary>
    /// ソリッド
    /// </summary>
    public class Solid {
        // プロパティ変数
        Face[] mFaces;                      // 面の配列

        /// <summary>
        /// 拡張ポリラインからソリッドを作成する
        /// </summary>
        /// <param name="ptsT">上側拡張図形の座標</param>
        /// <param name="ptsB">下側拡張図形の座標</param>
        /// <returns>ソリッド</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Solid CreateSolidA(IList<Point3d> ptsT, IList<Point3d> ptsB) {
            Solid solid = new Solid();
            // One face per ring edge plus the two caps, for example 6 for a four-point ring.
            solid.mFaces = new Face[ptsT.Count + 2];
            int n = 0;

            // 垂直に立てた面を作成する
            Point3d[] pt4 = new Point3d[4];
            // Starting at the last index closes the ring: with four points the side faces join
            // points 3–0, 0–1, 1–2 and 2–3.
            int old = ptsT.Count - 1;
            for (int cnt = 0 ; cnt < ptsT.Count ; cnt++) {
                pt4[0] = ptsT[old];
                pt4[1] = ptsB[old];
                pt4[2] = ptsB[cnt];
                pt4[3] = ptsT[cnt];
                solid.mFaces[n++] = new Face(pt4);

                old = cnt;
            }

            // 上下の閉じた面を作成する
            solid.mFaces[n++] = new Face(ptsT);
            solid.mFaces[n++] = new Face(ptsB);

            return solid;
        }
    }
}
