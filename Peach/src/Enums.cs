/*
 * Declares enumerations for drawing highlight state, rebar joint kinds and dimension-placement
 * rules, plus a plain data class holding a line's text, two hook points and the list of possible
 * joint points.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using AcApplication = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Windows.Forms;

namespace Peach
{
    [Serializable]
    public enum DrawType
    {
        /// <summary>
        /// 无标绿
        /// </summary>
        Normal,
        /// <summary>
        /// 标绿
        /// </summary>
        Edit,
        /// <summary>
        /// 标红
        /// </summary>
        Hit,
    }
    public enum E_JointType
    {
        搭接, 套筒,
    }
    public enum YesOrNo
    { 是, 否, }

    /// <summary>
    /// 搭接 = 0 and 套筒 = 1 match the member order of E_JointType, so casting between the two enums
    /// keeps those two meanings; 反丝 then continues at 2.
    /// </summary>
    public enum 接头类型
    {
        搭接 = 0,
        套筒 = 1,
        反丝,
        对焊,
        单面焊,
        双面焊,
    }

    public enum 边部规则类型
    {
        标注为钢筋长,
        标注到支座中,
        标注到支座边,
    }

    /// <summary>
    /// The byte backing and explicit 0 and 1 mean a cast from any other number yields an unnamed
    /// value rather than an error.
    /// </summary>
    public enum 中部规则类型 : byte
    {
        标注到支座中 = 0,
        标注到支座边 = 1,
    }

    public enum 保留标注
    {
        保留长度 = 0,
        删除长度 = 1,
    }

    #region 标准构件
    public class SpecialLine
    {
        public string JBtext;
        private string XData;
        public Point3d LHook, RHook;
        private Point3d AMid;
        private double Distance;

        /// <summary>
        /// 所有接头可能出现的点
        /// </summary>
        public List<Point3d> JetouS;

    }
    #endregion
}
