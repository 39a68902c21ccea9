/*
 * A list of BaseData forming one group for the layer dialog. GroupType 1 means a colour group and
 * 2 means a type group. The default constructor sets 3, for which Add(Entity) does nothing.
 * CreateGroup builds both groups from one entity list, collapsing entities with near colours or
 * the same type into one item each. ColSelectEnt then uses a group to copy matching entities from
 * one list into another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Bridge {
    /// <summary>
    /// 图层数据集
    /// </summary>
    class LayerArray:List<BaseData> {
        /// <summary>
        /// 1 is colour and 2 is type. Any other value makes Add(Entity) a no-op and makes
        /// ColSelectEnt add nothing.
        /// </summary>
        internal int GroupType;
        internal LayerArray() {
            this.GroupType = 3;
        }
        internal LayerArray(Snow.Entity ent,int gType) {
            this.GroupType = 3;
            // The first entity goes in through base.Add, skipping the duplicate check, and
            // GroupType is set only afterwards.
            base.Add(new BaseData(ent, gType == 2));
            this.GroupType = gType;
        }
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="ent">图元</param>
        internal void Add(Snow.Entity ent) {
            if(GroupType > 2) return;                                   // 界面数据集类型 
            var etyp = "RGB";
            if(GroupType == 2) etyp = BaseData.GetEType(ent);
            foreach(var F in this) {
                switch(GroupType) {
                    case 1:
                        // A near-colour match means the colour is already present, so the entity
                        // seen first represents it.
                        if(BaseData.ColorSame(ent.Color, F.Color)) return;         // 颜色数据集,存在颜色 
                        break;
                    case 2:
                        // A specific label alone marks a duplicate. Under the fallback "图元" label,
                        // items are distinct per runtime class.
                        if(etyp == F.EType) {
                            if(etyp != "图元") return;                      // 类型数据集,存在类型
                            if(ent.GetType() == F.Ent.GetType()) return;    // 类型数据集,存在类型
                        }
                        break;
                }

            }
            base.Add(new BaseData(ent, GroupType == 2));
        }
        /// <summary>
        /// 类型排序
        /// </summary>
        internal void SortType() {
            if(this.Count < 2) return;
            // Orders a type group by its label strings.
            Sort((a, b) => a.EType.CompareTo(b.EType));
        }
        /// <summary>
        /// 创建图层分组
        /// </summary>
        internal static LayerArray[] CreateGroup(IList<Snow.Entity> ents) {
            // Returns null for null or empty input. Otherwise index 0 is the colour group and
            // index 1 the type group.
            if(ents == null || ents.Count == 0) return null;
            var color = new LayerArray(ents[0], 1);
            var type = new LayerArray(ents[0], 2);
            foreach(var e in ents) {
                // ents[0] was already added by the constructors. Its second Add here is discarded
                // by the duplicate check.
                color.Add(e);
                type.Add(e);
            }
            type.SortType();
            return new LayerArray[] { color, type};
        }
        /// <summary>
        /// 按图层筛选图元
        /// </summary>
        /// <param name="oldEnt">图元集</param>
        internal void ColSelectEnt(List<Snow.Entity> oldEnt,List<Snow.Entity> newEnt) {
            // Appends to newEnt without clearing it and leaves oldEnt unchanged. An empty group
            // adds nothing.
            if(this.Count == 0) return;
            foreach(var N in oldEnt) {
                switch(GroupType) {
                    case 1:
                        if(isColorSame(N)) newEnt.Add(N);
                        break;
                    case 2:
                        if(isSameType(N)) newEnt.Add(N);
                        break;
                }
            }
        }
        /// <summary>
        /// 判断图元是否和集合颜色相近
        /// </summary>
        /// <param name="ent">图元</param>
        private bool isColorSame(Snow.Entity ent) {
            foreach(var F in this) {
                // Uses the default tolerance of 8, so an entity matches if it is near any item's
                // colour.
                if(BaseData.ColorSame(F.Color, ent.Color)) return true;
            }
            return false;
        }
        /// <summary>
        /// 判断图元是否同为类型
        /// </summary>
        /// <param name="ent">图元</param>
        private bool isSameType(Snow.Entity ent) {
            string type = BaseData.GetEType(ent);
            Type pType = ent.GetType();
            foreach(var F in this) {
                if(F.EType == type) {
                    if(type != "图元") return true;
                    // For the fallback label, the item's entity must exist and have the same
                    // runtime class.
                    if(F.Ent != null && F.Ent.GetType() == pType) return true;

                }
            }
            return false;


        }
    }
}
