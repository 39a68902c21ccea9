/************************************************\

                     图形类                   
                                                
               公元2017年8月29日                
               类型:图形抽象类            
                                                
\************************************************/
using System;
using System.Collections.Generic;
using System.Drawing;
using Grand;
using CadRendering;
using App.Recording;

namespace Snow
{
    /// <summary>
    /// 图形实体
    /// </summary>
    public abstract class Entity
    {
        /// <summary>
        /// BoundingBox neither reads nor writes this field; it redraws the entity each time it is
        /// called.
        /// </summary>
        internal Bound3d BoundsCache = Bound3d.Infinity;   //图形包围盒的缓存
        /// <summary>
        /// Only a SnowDraw owner supplies a default layer and an order; GetBoundingBox needs an
        /// owner with a matching public method.
        /// </summary>
        internal object Owner = null;                //父级容器
        internal bool IsSelected = false;                  //图形是否被选择的标记

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible;

        /// <summary>
        /// 颜色
        /// </summary>
        internal Color ShapeColor = DefaultColor;
        /// <summary>
        /// 图层名(暂作无) {标记}
        /// </summary>
        public string Layer = null;

        /// <summary>
        /// 默认生成颜色
        /// </summary>
        public static Color DefaultColor = Color.White;

        /// <summary>
        /// 设置图层容器
        /// </summary>
        internal void SetOwner(object owner)
        {
            Owner = owner;

            // Layer is filled only when it is still null and the owner is not null, so a layer
            // read from a file or set earlier survives a change of owner.
            if (owner != null && Layer == null)
            {
                if (owner.GetType() == typeof(SnowDraw))
                {
                    Layer = (owner as SnowDraw).DefaultLayer;
                }
                else
                {
                    Layer = "";   //设为没有图层
                }
            }
        }

        /// <summary>
        /// 返回在容器中的位置
        /// </summary>
        /// <returns></returns>
        public int GetOrder()
        {
            // Returns 0 both for an entity with no SnowDraw owner and for the first entity in the
            // list, and -1 when the owner's Entities does not contain it.
            if (Owner == null || !(Owner is SnowDraw))
            {
                return 0;
            }
            return (Owner as SnowDraw).Entities.IndexOf(this);
        }
        /// <summary>
        /// 所在文档的对象
        /// </summary>
        /// <returns></returns>
        public object Doc()
        {
            return Owner;
        }

        public Entity()   //构造函数
        {
            // DefaultColor is a public static field, so assigning it changes the color of entities
            // built afterwards.
            ShapeColor = DefaultColor;  //图形颜色 默认 白色
        }

        /// <summary>
        /// 图形被创建时调用
        /// </summary>
        public void Created()  //图像被创建的事件
        {
            BoundsCache = Bound3d.Infinity;     //新创建的图形标记图形包围盒缓存需要更新。
        }

        public virtual void CreatedEvent()
        {
        }

        /// <summary>
        /// 图形的包围盒
        /// </summary>
        /// <returns></returns>
        public Bound3d BoundingBox()
        {
            // The entity is drawn into a renderer that collects points, and the bound of those
            // points is the result, so the box follows whatever Draw emits.
            var gb = new CadGraphicsRenderer(null, false);

            Draw(gb);

            return gb.Points;
        }

        /// <summary>
        ///  图形获取包围坚固定点的方法
        /// </summary>
        /// <param name="minPoint"></param>
        /// <param name="maxPoint"></param>
        public void GetBoundingBox(ref Point3d minPoint, ref Point3d maxPoint)
        {
            if (Owner != null)
            {
                // The owner is searched by reflection for a public GetBoundingBox(Entity, ref
                // Point3d, ref Point3d); with no owner, minPoint and maxPoint are left unchanged.
                Type[] type = new Type[] { typeof(Entity), typeof(Point3d).MakeByRefType(), typeof(Point3d).MakeByRefType() };

                System.Reflection.MethodInfo method = Owner.GetType().GetMethod("GetBoundingBox", type);

                object[] pars = new object[] { this, minPoint, maxPoint };

                // If the owner has no public GetBoundingBox(Entity, ref Point3d, ref Point3d), method
                // is null and Invoke throws.
                method.Invoke(Owner, pars);
                // Ref results of a reflected call come back through the argument array, so they
                // are copied out of pars after Invoke.
                minPoint = (Point3d)pars[1];
                maxPoint = (Point3d)pars[2];
            }
        }

        /// <summary>
        /// 重载绘制(重写图形)
        /// </summary>
        /// <param name="g"></param>
        public virtual void Draw(Geometry g)
        {
        }

        /// <summary>
        /// 图形被选择
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool Selected
        {
            get { return this.IsSelected; }
        }

        /// <summary>
        /// 重载图形点集 用于显示图形的夹持点 
        /// </summary>
        /// <param name="grips"></param>
        public virtual void GetGripPoints(List<Grip> grips)
        {
        }

        /// <summary>
        /// 夹持点的移动
        /// </summary>
        /// <param name="g"></param>
        /// <param name="offset"></param>
        public virtual void MoveGripPoints(Grip g, Vector3d offset)
        {
        }


        public virtual void GetGripPanels(List<GripPanel> panels)
        {
        }

        /// <summary>
        /// 写图形到流
        /// </summary>
        /// <param name="f"></param>
        public virtual void WriteFiele(SnowFile f)
        {
            // Subclasses call this first and append their own fields, as AcCircle2D does with
            // centre and radius; ReadFiele reads color then layer in the same order.
            f.WriteColor(this.ShapeColor);   //保存颜色

            f.WriteString(Layer);       //保存图层
        }

        /// <summary>
        /// 读取图形-公共（反序列化）
        /// </summary>
        /// <param name="stream"></param>
        public virtual void ReadFiele(SnowFile stream)
        {
            var c = stream.ReadColor();   //读取颜色

            this.ShapeColor = c;

            Layer = stream.ReadString();   //读取图层
        }
        /// <summary>
        /// 接收输入框输入的内容
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual bool ReceiveInput(string txt, object data)
        {
            return false;
        }
        /// <summary>
        /// 双击编辑
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual bool DoubleClickEdit(DoubleClickEntity e)
        {
            return false;
        }
        /// <summary>
        /// 对图形进行延伸
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual bool Extend(ExtendEntity e)
        {
            return false;
        }

        /// <summary>
        /// 变换矩阵
        /// </summary>
        /// <param name="m"></param>
        public virtual void Transform(Matrax3d m)
        {
        }

        /// <summary>
        /// 分解图形
        /// </summary>
        /// <param name="es"></param>
        /// <returns></returns>
        public virtual bool Explode(List<Entity> es)
        {
            return false;
        }

        /// <summary>
        /// 图形的复制
        /// </summary>
        /// <returns></returns>
        public Entity Copy() //实现图像的一个复制，
        {
            // A public parameterless Copy whose return type is exactly the runtime type is
            // preferred; Entity.Copy itself returns Entity, so it never matches for a concrete
            // subclass.
            var m = GetType().GetMethod("Copy", new Type[] { }); //类继承，可以在基类中添加方法，然后派生类添加具体实现。
            if (m != null && m.ReturnType == GetType())
            {
                return (Entity)m.Invoke(this, null);
            }

            // Fallback: the entity is written to a SnowFile and read back into a new instance, so
            // only what WriteFiele stores is copied and fields such as Owner and Visible keep
            // their constructor defaults.
            SnowFile w = new SnowFile();
            WriteFiele(w);

            // Activator.CreateInstance needs a public parameterless constructor on the runtime
            // type.
            Entity e2 = (Entity)Activator.CreateInstance(GetType());
            // Rewinding to the start makes ReadFiele see exactly the bytes just written.
            w.Position = 0;
            e2.ReadFiele(w);

            e2.IsSelected = false;
            w.Close();
            IDisposable vdb = w as IDisposable;
            if (vdb != null) vdb.Dispose();

            return e2;
        }
        /// <summary>
        /// 图像的颜色（可以附图像一个颜色，不属性图层，可以再图层基础上附上属性。）
        /// </summary>
        [System.ComponentModel.DisplayName("颜色")]
        [EntityAttribute(Matching = true)]
        [System.ComponentModel.Category("图形")] //颜色属性
        public System.Drawing.Color Color
        {
            get { return ShapeColor; }
            set { ShapeColor = value; }
        }
        /// <summary>
        /// 图像的所在属性
        /// </summary>
        [EntityAttribute(Matching = true)]
        [System.ComponentModel.Category("图形")] //图层
        [System.ComponentModel.TypeConverter(typeof(DocValuesConverter))]
        [System.ComponentModel.DisplayName("图层")]
        public string LayerString
        {
            get { return Layer; }
            // Null and "0" both mean no layer and are stored as ""; other values are trimmed, so "
            // A " becomes "A" while " 0 " becomes "0".
            set { Layer = value == null || value == "0" ? "" : value.Trim(); }
        }

        /// <summary>
        /// 释放图形
        /// </summary>
        /// <returns></returns>
        public List<Entity> Explode()
        {
            // The entity is drawn into an EntityRecorder and whatever that recorder collected is
            // returned; the virtual Explode(List) overload does not take part.
            EntityRecorder mo = new EntityRecorder(null);
            Draw(mo);
            return mo.Entities;
        }

        /// <summary>
        /// 返回图形列表的包围盒
        /// </summary>
        /// <param name="es"></param>
        /// <returns></returns>
        public static Bound2d GetListBoundingBox(IList<Entity> es)
        {
            // An empty list gives Bound2d.Infinity; otherwise every entity is drawn into one
            // renderer and its corners are projected to 2D by dropping Z.
            if (es.Count != 0)
            {
                var b = new CadGraphicsRenderer(null, false);
                foreach (Entity e in es)
                {
                    // The exact-type test skips only UnknownEntity itself, not types derived from
                    // it.
                    if (e.GetType() == typeof(UnknownEntity))
                    {
                        continue;
                    }

                    e.Draw(b);
                }

                Point3d m2 = b.Points.LBPoint;
                return new Bound2d(m2.To2d(), b.Points.RTPoint.To2d());
            }

            return Bound2d.Infinity;
        }
    }
}
