/*
 * Builds a graph of line segments whose endpoints are shared: Add finds or creates a node for each
 * end through AddPoint, then links the start node to the end node. Each node keeps a list of the
 * nodes it leads to and one Prev reference back. Points holds every node created and is reached
 * only from inside the class.
 */
using System;
using System.Collections.Generic;

namespace Grand {
    /// <summary>
    /// EdgeList
    /// </summary>
    public class EdgeList {
        List<EP>      Points = new List<EP>();              // 点のリスト

        /// <summary>
        /// 点の追加
        /// </summary>
        /// <param name="pt">点</param>
        /// <returns>終点終点</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        EP AddPoint(Point2d pt) {
            // The first node whose point compares equal with == is reused, so segments that meet
            // at a point share one node; the search is linear in the number of nodes.
            for (int n = 0 ; n < Points.Count ; n++) {
                if (Points[n].Pt == pt)
                    return Points[n];
            }
            EP added = new EP(pt);
            Points.Add(added);
            return added;
        }

        /// <summary>
        /// 線分を追加する
        /// </summary>
        /// <param name="sp">始点</param>
        /// <param name="ep">終点</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Add(Point2d sp, Point2d ep) {
            EP spep = AddPoint(sp);
            EP epep = AddPoint(ep);
            // The link runs from sp to ep only; when sp equals ep both calls return the same node,
            // so it links to itself.
            spep.SetNext(epep);
        }

        /// <summary>
        /// 始点終点
        /// </summary>
        private class EP {
            public Point2d Pt;              // 点の情報
            public EP Prev;                 // 前の終点
            public List<EP> Next;  // 次の終点

            /// <summary>
            /// 終点終点を新規作成する
            /// </summary>
            /// <param name="pt">点</param>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public EP(Point2d pt) {
                // Three is only the starting capacity; the list grows as more segments leave this
                // node.
                Next = new List<EP>(3);
                Pt = pt;
            }

            /// <summary>
            /// 次の終点をセットする
            /// </summary>
            /// <param name="ep">次の終点</param>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetNext(EP ep) {
                // A repeated segment is ignored, so Prev is only overwritten by a new link, and it
                // then holds the node that linked last.
                if (!Next.Contains(ep)) {
                    ep.Prev = this;
                    Next.Add(ep);
                }
            }
        }
    }
}
