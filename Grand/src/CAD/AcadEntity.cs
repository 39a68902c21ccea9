/*
 * Wraps one late-bound drawing entity so callers can read and change it through typed members
 * instead of raw late-bound calls. Almost every property forwards its own name to LateGet or
 * LateSet from AcadObject and converts the result with the Visual Basic Conversions helpers.
 * Points cross the boundary as double arrays. Writes pad them to X, Y, 0.0, and reads keep only
 * the indexes the target type needs. Methods that produce entities wrap each returned object in a
 * new AcadEntity. The two dimension queries instead send a Lisp script through the owning
 * Document's SendCommand and read its answer back with GetVariable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;

namespace Grand.CAD
{
    /// <summary>
    /// Autocad实体类
    /// </summary>
    public class AcadEntity : AcadObject
    {
        /// <summary>
        /// Internal, so only code in this assembly can wrap a raw object, as Document, Explode,
        /// Copy, Offset and Mirror do here.
        /// </summary>
        internal AcadEntity(object obj)
            : base(obj)
        { }

        /// <summary>
        /// 实体类型名称
        /// </summary>
        public virtual string ObjectName
        {
            get { return Conversions.ToString(LateGet("ObjectName")); }
        }

        /// <summary>
        /// 实体句柄
        /// </summary>
        public virtual string Handle
        {
            get { return Conversions.ToString(LateGet("Handle")); }
        }

        /// <summary>
        /// 实体所属文档
        /// </summary>
        public virtual AcadDocument Document
        {
            get
            {
                // A null Document yields null instead of a wrapper around null, so callers must
                // check the result before using it.
                object obj = LateGet("Document");
                if (obj == null) return null;
                else return new AcadDocument(obj);
            }
        }

        /// <summary>
        /// 颜色索引
        /// </summary>
        public virtual int Color
        {
            get { return Conversions.ToInteger(LateGet("Color")); }
            set { LateSet("Color", value); }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        public virtual Color TrueColor
        {
            //192=acColorMethodByLayer, 193=acColorMethodByBlock, 195=acColorMethodByACI
            get
            {
                // The colour object is read once and then queried by name several times.
                // ColorMethod decides which branch supplies the returned RGB value.
                object color = GetObjectValue("TrueColor");
                int tc = Conversions.ToInteger(NewLateBinding.LateGet(color, null, "ColorMethod", new object[0], null, null, null));

                if (tc == 192)
                {
                    // For the by-layer case, the entity's Layer name indexes the owning document's
                    // layer table. That layer's own TrueColor is returned, so the colour resolves
                    // through the layer and not the entity.
                    AcadDocument doc = Document;
                    AcadLayer obj = doc.Layers[Layer];
                    return obj.TrueColor;//递归
                }
                else if (tc == 193)
                {
                    // The by-block case does not look at any block. It returns the fixed value
                    // 255,255,255.
                    return System.Drawing.Color.FromArgb(255, 255, 255);
                }
                else if (tc == 195 || tc == 194)
                {
                    // The ACI and RGB colour methods read the red, green and blue parts of the colour
                    // object.
                    int r = Conversions.ToInteger(NewLateBinding.LateGet(color, null, "Red", new object[0], null, null, null));
                    // Methods 194 and 195 both read Red, Green and Blue separately. For example,
                    // parts 255, 0, 0 produce Color.FromArgb(255, 0, 0), which is fully opaque
                    // because FromArgb with three arguments sets alpha to 255.
                    int g = Conversions.ToInteger(NewLateBinding.LateGet(color, null, "Green", new object[0], null, null, null));
                    int b = Conversions.ToInteger(NewLateBinding.LateGet(color, null, "Blue", new object[0], null, null, null));
                    return System.Drawing.Color.FromArgb(r, g, b);
                }
                else
                {
                    // Any ColorMethod value not handled above falls back to the same 255,255,255
                    // used for the by-block case.
                    return System.Drawing.Color.FromArgb(255, 255, 255);
                }
                
            }
        }

        /// <summary>
        /// 所属图层
        /// </summary>
        public virtual string Layer
        {
            get { return Conversions.ToString(LateGet("Layer")); }
            set { LateSet("Layer", value); }
        }

        /// <summary>
        /// 可见性
        /// </summary>
        public virtual bool Visible
        {
            get { return Conversions.ToBoolean(LateGet("Visible")); }
            set { LateSet("Visible", value); }
        }

        /// <summary>
        /// 角度
        /// </summary>
        public virtual double Rotation
        {
            get { return Conversions.ToDouble(LateGet("Rotation")); }
            set { LateSet("Rotation", value); }
        }

        /// <summary>
        /// 分解对象
        /// </summary>
        /// <returns></returns>
        public virtual List<AcadEntity> Explode()
        {
            // The list is created first so that a null result from Explode returns an empty list
            // rather than null.
            List<AcadEntity> list = new List<AcadEntity>();
            object obj = this.GetObjectValue("Explode");
            if (obj == null)
            {
                return list;
            }
            // The result is treated as an Array. Each element from index 0 to Length - 1 becomes
            // its own AcadEntity, so a three-element result gives a list of three wrappers in the
            // same order.
            int num = ((Array)obj).Length;
            for (int i = 0; i <= num - 1; i++)
            {
                object newObj = RuntimeHelpers.GetObjectValue(LateIndexGet(obj, i));
                list.Add(new AcadEntity(newObj));
            }
            return list;
        }

        /// <summary>
        /// 获取边界框
        /// </summary>
        /// <returns></returns>
        public virtual Bound2d GetBoundingBox()
        {
            Object minpt = null;
            Object maxpt = null;
            // Both arguments start as null and are filled in by the call. The copyback flags ask
            // the binder to write the by-reference outputs back into argsopt. The final true
            // discards any return value.
            object[] argsopt = new object[] { RuntimeHelpers.GetObjectValue(minpt), RuntimeHelpers.GetObjectValue(maxpt) };
            bool[] copyback = new bool[] { true, true };
            NewLateBinding.LateCall(this.cadObj, null, "GetBoundingBox", argsopt, null, null, copyback, true);
            // A point is taken from argsopt only when its copyback flag is still set after the
            // call. Otherwise it stays null and the method falls through to the Infinity result.
            if (copyback[0])
            {
                minpt = RuntimeHelpers.GetObjectValue(argsopt[0]);
            }
            if (copyback[1])
            {
                maxpt = RuntimeHelpers.GetObjectValue(argsopt[1]);
            }
            if (minpt == null|| maxpt == null)
            {
                // A missing corner gives Bound2d.Infinity rather than a box built from partial
                // data.
                return Bound2d.Infinity;
            }
            else
            {
                Bound2d bound = new Bound2d();
                // Only indexes 0 and 1 of each corner are read, so any Z extent of the box is
                // dropped. X1/Y1 come from the minimum corner and X2/Y2 from the maximum corner.
                bound.X1 = Conversions.ToDouble(LateIndexGet(minpt, 0));
                bound.Y1 = Conversions.ToDouble(AcadObject.LateIndexGet(minpt, 1));
                bound.X2 = Conversions.ToDouble(LateIndexGet(maxpt, 0));
                bound.Y2 = Conversions.ToDouble(AcadObject.LateIndexGet(maxpt, 1));
                return bound;
            }
        }

        /// <summary>
        /// 平移
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        public virtual void Move(Point2d pt1, Point2d pt2)
        {
            // Both points are passed as three-element arrays with Z fixed at 0.0. A move therefore
            // never carries a Z offset: moving from (0,0) to (5,2) shifts by 5, 2, 0.
            double[] p1 = { pt1.X, pt1.Y, 0.0 };
            double[] p2 = { pt2.X, pt2.Y, 0.0 };
            object[] argsopA = new object[] { p1, p2 };
            LateCall("Move", argsopA);
        }

        /// <summary>
        /// 偏置
        /// </summary>
        /// <param name="distance"></param>
        /// <returns></returns>
        public virtual AcadEntity Offset(double distance)
        {
            // The distance is passed as the single argument. The result is wrapped as one entity,
            // without the array unpacking that Explode applies.
            object copy = this.GetObjectValue("Offset", new object[] { distance });
            return new AcadEntity(copy);
        }

        /// <summary>
        /// 镜像
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public virtual AcadEntity Mirror(Point2d pt1, Point2d pt2)
        {
            // The two points define the mirror line, each padded with Z 0.0. The returned object
            // is wrapped as a new AcadEntity, and this instance stays the one it was.
            double[] p1 = { pt1.X, pt1.Y, 0.0 };
            double[] p2 = { pt2.X, pt2.Y, 0.0 };
            object[] argsopA = new object[] { p1, p2 };
            object obj = this.GetObjectValue("Mirror", argsopA);
            return new AcadEntity(obj);
        }

        /// <summary>
        /// 旋转
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="angle"></param>
        public virtual void Rotate(Point2d pt1, double angle)
        {
            // The base point gets Z 0.0. The angle is passed through unchanged, with no unit
            // conversion in this method.
            double[] p1 = { pt1.X, pt1.Y, 0.0 };
            object[] argsopA = new object[] { p1,angle };
            LateCall("Rotate", argsopA);
        }

        /// <summary>
        /// 文本内容
        /// </summary>
        public virtual string TextString
        {
            get { return Conversions.ToString(LateGet("TextString")); }
            set { LateSet("TextString", value); }
        }

        /// <summary>
        /// 多重文本内容
        /// </summary>
        public virtual string TextOverride
        {
            get { return Conversions.ToString(LateGet("TextOverride")); }
            set { LateSet("TextOverride", value); }
        }

        /// <summary>
        /// 标注插入点
        /// </summary>
        public virtual Point3d InsertionPoint
        {
            get
            {
                object obj = LateGet("InsertionPoint");
                // Unlike the other point properties, InsertionPoint reads and writes all three
                // indexes, so Z survives a round trip.
                Point3d pt = new Point3d(Conversions.ToDouble(AcadObject.LateIndexGet(obj, 0)), Conversions.ToDouble(AcadObject.LateIndexGet(obj, 1)), Conversions.ToDouble(AcadObject.LateIndexGet(obj, 2)));
                return pt;
            }
            set
            {
                double[] pt = { value.X, value.Y, value.Z };
                LateSet("InsertionPoint", pt);
            }
        }

        /// <summary>
        /// 文本对齐点
        /// </summary>
        public virtual Point2d TextAlignmentPoint
        {
            get
            {
                object obj = LateGet("TextAlignmentPoint");
                // The text alignment point is read as X and Y only. Writing it sets Z to 0.0, so a
                // round trip flattens any Z value.
                Point2d pt = new Point2d(Conversions.ToDouble(AcadObject.LateIndexGet(obj, 0)), Conversions.ToDouble(AcadObject.LateIndexGet(obj, 1)));
                return pt;
            }
            set
            {
                double[] pt = { value.X, value.Y, 0.0 };
                LateSet("TextAlignmentPoint", pt);
            }
        }

        /// <summary>
        /// 水平对齐方式
        /// </summary>
        public virtual int HorizontalAlignment
        {
            get { return Conversions.ToInteger(LateGet("HorizontalAlignment")); }
            set { LateSet("HorizontalAlignment", value); }
        }

        /// <summary>
        /// 垂直对齐方式
        /// </summary>
        public virtual int VerticalAlignment
        {
            get { return Conversions.ToInteger(LateGet("VerticalAlignment")); }
            set { LateSet("VerticalAlignment", value); }
        }

        /// <summary>
        /// 标注高度
        /// </summary>
        public virtual double Height
        {
            get { return Conversions.ToDouble(LateGet("Height")); }
            set { LateSet("Height", value); }
        }

        /// <summary>
        /// 文本高度
        /// </summary>
        public virtual double TextHeight
        {
            get { return Conversions.ToDouble(LateGet("TextHeight")); }
            set { LateSet("TextHeight", value); }
        }

        /// <summary>
        /// 文本旋转角度
        /// </summary>
        public virtual double Angle
        {
            get { return Conversions.ToDouble(LateGet("Angle")); }
            set { LateSet("Angle", value); }
        }

        /// <summary>
        /// 标注的比例系数
        /// </summary>
        public virtual double ScaleFactor
        {
            get { return Conversions.ToDouble(LateGet("ScaleFactor")); }
            set { this.LateSet("ScaleFactor", value); }
        }

        /// <summary>
        /// 标注样式
        /// </summary>
        public virtual string StyleName
        {
            get { return Conversions.ToString(LateGet("StyleName")); }
            set { LateSet("StyleName", value); }
        }

        /// <summary>
        /// 起始点
        /// </summary>
        public virtual Point2d StartPoint
        {
            get
            {
                object obj = LateGet("StartPoint");
                // StartPoint and EndPoint follow the same two-dimensional pattern. Reads keep
                // indexes 0 and 1, and writes send X, Y, 0.0.
                Point2d pt = new Point2d(Conversions.ToDouble(AcadObject.LateIndexGet(obj, 0)), Conversions.ToDouble(AcadObject.LateIndexGet(obj, 1)));
                return pt;
            }
            set
            {
                double[] pt = { value.X, value.Y, 0.0 };
                LateSet("StartPoint", pt);
            }
        }

        /// <summary>
        /// 终止点
        /// </summary>
        public virtual Point2d EndPoint
        {
            get
            {
                object obj = LateGet("EndPoint");
                Point2d pt = new Point2d(Conversions.ToDouble(AcadObject.LateIndexGet(obj, 0)), Conversions.ToDouble(AcadObject.LateIndexGet(obj, 1)));
                return pt;
            }
            set
            {
                double[] pt = { value.X, value.Y, 0.0 };
                LateSet("EndPoint", pt);
            }
        }

        /// <summary>
        /// 线宽
        /// </summary>
        public virtual double ConstantWidth
        {
            get { return Conversions.ToDouble(LateGet("ConstantWidth")); }
            set { LateSet("ConstantWidth", value); }
        }

        /// <summary>
        /// 长度
        /// </summary>
        public virtual double Length
        {
            get { return Conversions.ToDouble(LateGet("Length")); }
        }

        /// <summary>
        /// 文本的比例系数
        /// </summary>
        public virtual double LinearScaleFactor
        {
            get { return Conversions.ToDouble(LateGet("LinearScaleFactor")); }
            set { LateSet("LinearScaleFactor", value); }
        }

        /// <summary>
        /// 面积
        /// </summary>
        public virtual double Area
        {
            get { return Conversions.ToDouble(LateGet("Area")); }
        }
        public virtual double Measurement
        {
            get { return Conversions.ToDouble(LateGet("Measurement")); }
        }

        /// <summary>
        /// 取出坐标值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public virtual Point2d Coordinate(int i)
        {
            // The vertex index goes to the underlying Coordinate member as an argument, and only
            // the first two parts of the returned point are kept.
            object obj = LateGet("Coordinate", new object[] { i });
            Point2d pt = new Point2d(Conversions.ToDouble(AcadObject.LateIndexGet(obj, 0)), Conversions.ToDouble(AcadObject.LateIndexGet(obj, 1)));
            return pt;
        }

        /// <summary>
        /// 坐标值集合
        /// </summary>
        public virtual Point2d[] Coordinates
        {
            get
            {
                object obj = LateGet("Coordinates");
                // The raw value is cast directly to double[]. Any other array type makes the cast
                // throw here instead of being converted.
                double[] coos = (double[])obj;
                // The flat array is read as X,Y pairs. With values [1,2,3,4,5,6], num is 3 and the
                // loop produces (1,2), (3,4) and (5,6). An odd trailing value is ignored: a length
                // of 5 still gives two points.
                int num = coos.Length / 2;
                Point2d[] coordinates = new Point2d[num];
                int index = 0;

                // The loop starts at 1 so that i is the Y index and i - 1 is the X index of the
                // same pair.
                for (int i = 1; i < coos.Length; i = i + 2)
                {
                    coordinates[index++] = new Point2d(coos[i - 1], coos[i]);
                }
                return coordinates;
            }
        }

        /// <summary>
        /// 获取坐标值
        /// </summary>
        /// <param name="is3pt"></param>
        /// <returns></returns>
        public Point2d[] GetCoordinates(bool is3pt = false)
        {
            object obj = LateGet("Coordinates");
            double[] coos = (double[])obj;
            // The stride n selects two or three values per vertex, but only X and Y are kept. With
            // is3pt true and [1,2,3,4,5,6], num is 2 and i takes 1 and 4, giving (1,2) and (4,5)
            // with the Z values 3 and 6 skipped.
            int n = 2;
            if (is3pt) n = 3;
            int num = coos.Length / n;
            Point2d[] coordinates = new Point2d[num];
            int index = 0;

            for (int i = 1; i < coos.Length; i = i + n)
            {
                coordinates[index++] = new Point2d(coos[i - 1], coos[i]);
            }
            return coordinates;
        }

        /// <summary>
        /// 坐标值集合
        /// </summary>
        public virtual double[] CoordinatesDoubleArray
        {
            get
            {
                // Returns the flat array exactly as read, with no pairing, for callers that need Z
                // values or the raw layout.
                object obj = LateGet("Coordinates");
                double[] coos = (double[])obj;
                return coos;
            }
        }

        /// <summary>
        /// 闭合性
        /// </summary>
        public virtual bool Closed
        {
            get { return Conversions.ToBoolean(LateGet("Closed")); }
            set { LateSet("Closed", value); }
        }

        /// <summary>
        /// 新建顶点
        /// </summary>
        /// <param name="index"></param>
        /// <param name="point"></param>
        public virtual void AddVertex(int index, Point2d point)
        {
            // The new vertex is inserted at the given index, with Z fixed at 0.0 like the other
            // point writes.
            double[] p = { point.X, point.Y, 0.0 };
            object[] args = { index, p };
            this.LateCall("AddVertex", args);
        }

        /// <summary>
        /// 取出曲率值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public virtual double GetBulge(int index)
        {
            // The bulge is read for the vertex at the given index. SetBulge below writes the same
            // per-vertex value.
            return Conversions.ToDouble(this.LateGet("GetBulge", new object[] { index }));
        }

        /// <summary>
        /// 设置凸度
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public virtual void SetBulge(int index, double value)
        {
            object[] args = { index, value };
            this.LateCall("SetBulge", args);
        }

        /// <summary>
        /// 弧的长度
        /// </summary>
        public virtual double ArcLength
        {
            get { return Conversions.ToDouble(this.LateGet("ArcLength")); }
        }

        /// <summary>
        /// 圆心
        /// </summary>
        public virtual Point2d Center
        {
            get
            {
                // Center keeps X and Y on read and writes Z as 0.0, matching StartPoint and
                // EndPoint.
                object obj = LateGet("Center");
                Point2d pt = new Point2d(Conversions.ToDouble(AcadObject.LateIndexGet(obj, 0)), Conversions.ToDouble(AcadObject.LateIndexGet(obj, 1)));
                return pt;
            }
            set
            {
                double[] pt = { value.X, value.Y, 0.0 };
                LateSet("Center", pt);
            }
        }

        /// <summary>
        /// 终值角度
        /// </summary>
        public virtual double EndAngle
        {
            get { return Conversions.ToDouble(LateGet("EndAngle")); }
            set { LateSet("EndAngle", value); }
        }

        /// <summary>
        /// 起始角度
        /// </summary>
        public virtual double StartAngle
        {
            get { return Conversions.ToDouble(LateGet("StartAngle")); }
            set { LateSet("StartAngle", value); }
        }

        /// <summary>
        /// 对象所包含的总角度
        /// </summary>
        public virtual double TotalAngle
        {
            get { return Conversions.ToDouble(LateGet("TotalAngle")); }
        }

        /// <summary>
        /// 半径
        /// </summary>
        public virtual double Radius
        {
            get { return Conversions.ToDouble(LateGet("Radius")); }
            set { LateSet("Radius", value); }
        }

        /// <summary>
        /// 图案中的类型路径的数量
        /// </summary>
        public virtual int NumberOfLoops
        {
            get { return Conversions.ToInteger(LateGet("NumberOfLoops")); }
        }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns></returns>
        public virtual AcadEntity Copy()
        {
            // Copy returns the wrapped new object. This instance keeps pointing at the original
            // entity.
            object newObj = GetObjectValue("Copy");
            return new AcadEntity(newObj);
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        public virtual void Delete()
        {
            // After Delete, this wrapper still holds its reference, but later calls go to a
            // deleted entity.
            LateCall("Delete");
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        public virtual void Update()
        {
            LateCall("Update");
        }

        /// <summary>
        /// 标注的定义点
        /// </summary>
        /// <returns></returns>
        public virtual Point2d[] DimPoint()
        {
            StringBuilder lispStr = new StringBuilder();

            // The script selects this entity by putting its Handle inside a handent call between
            // cmd1 and cmd2. The handle must therefore be read before the command is sent.
            string cmd1 = "(sssetq ess (ssadd (handent\"";
            string cmd2 = "\"ds) ds)" + Constants.vbCrLf;
            lispStr.Append(cmd1);
            lispStr.Append(this.Handle);
            lispStr.Append(cmd2);

            // datalist is filled from the selected entity's data. Each point below is taken from
            // one element of it.
            string lispTxt = "(setq datalist (dxf 13 (entget (primobjpt ess))))" + Constants.vbCrLf;
            lispStr.Append(lispTxt);

            // Every value is formatted with rtos using mode 2 and 15 decimals. The values are
            // joined with sep, which puts a quoted comma string between them in the Lisp strcat.
            string mark1 = "(setq strdata (strcat (rtos (car (cdr (nth 0 datalist))) 2 15) ";
            string sep = "\",\"" + Constants.vbCrLf;
            string mark2 = "(rtos (cadr (cdr (nth 0 datalist))) 2 15) ";
            lispStr.Append(mark1);
            lispStr.Append(sep);
            lispStr.Append(mark2);
            lispStr.Append(sep);
            lispStr.Append("(rtos (car (cdr (nth 1 datalist))) 2 15) ");
            lispStr.Append(sep);
            lispStr.Append("(rtos (cadr (cdr (nth 1 datalist))) 2 15) ");
            lispStr.Append(sep);
            lispStr.Append("(rtos (car (cdr (nth 2 datalist))) 2 15) ");
            lispStr.Append(sep);
            lispStr.Append("(rtos (cadr (cdr (nth 2 datalist))) 2 15) ");
            lispStr.Append(sep);
            // mark2 is appended a second time, so the string holds seven values, the last
            // repeating the first point's Y. The parsing below uses only the first six.
            lispStr.Append(mark2);
            lispStr.Append("))" + Constants.vbCrLf);
            // The result is stored in GRAND:lispData, which is the variable read back after
            // SendCommand. The two names must stay identical.
            lispStr.Append("(setq GRAND:lispData strdata)");

            // The script must be sent before the variable is read. Reversing the two steps would
            // read whatever value GRAND:lispData already held.
            this.Document.SendCommand(lispStr.ToString());
            string s = (string)this.Document.GetVariable("GRAND:lispData");

            if (s == null || s == "")
                return null;
            else
            {
                // The answer is split on commas into X/Y pairs. For example, "1.5,2,3,4,5,6,2"
                // gives points (1.5,2), (3,4) and (5,6), each part converted with Text.Val.
                string[] arry = s.Split(new char[] { ',' });
                // Fewer than six parts means the three points cannot all be built, so null is
                // returned, as for an empty or missing answer.
                if (arry.Length < 6) return null;

                Point2d[] points = new Point2d[3];
                points[0] = new Point2d(Text.Val(arry[0]), Text.Val(arry[1]));
                points[1] = new Point2d(Text.Val(arry[2]), Text.Val(arry[3]));
                points[2] = new Point2d(Text.Val(arry[4]), Text.Val(arry[5]));

                return points;

            }

        }

        /// <summary>
        /// 标注的旋转角度
        /// </summary>
        /// <returns></returns>
        public virtual double DimRotation()
        {
            StringBuilder lispStr = new StringBuilder();

            // The entity is selected by handle in the same way as DimPoint.
            string cmd1 = "(sssetq ess (ssadd (handent\"";
            string cmd2 = "\"ds) ds)" + Constants.vbCrLf;
            lispStr.Append(cmd1);
            lispStr.Append(this.Handle);
            lispStr.Append(cmd2);

            // Reads DXF group 50 from the first entity in the selection set and formats it with 15
            // decimals into the same GRAND:lispData variable that DimPoint uses.
            string mark1 = "(setq GRAND:lispData (rtos(cdr(assoc 50(entget(ssname ess 0)))) 2 15))";
            lispStr.Append(mark1);
            this.Document.SendCommand(lispStr.ToString());

            // Unlike DimPoint, the answer is not checked for null or empty before conversion with
            // Text.Val.
            return Text.Val((string)Document.GetVariable("GRAND:lispData"));

        }

        /// <summary>
        /// 设置多边形多段线第一点终点直线段线宽
        /// </summary>
        /// <param name="segmentIndex"></param>
        /// <param name="startWidth"></param>
        /// <param name="endWidth"></param>
        public virtual void SetWidth(int segmentIndex, double startWidth, double endWidth)
        {
            // The segment index and the widths at its start and end are passed through unchanged,
            // in that order.
            object[] args = { segmentIndex, startWidth, endWidth };
            this.LateCall("SetWidth", args);
        }
    }
}
