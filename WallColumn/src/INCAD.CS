using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WallColumn
{
    // 连接CAD类
    public static class inCAD
    {
        private static string rk;
        public static string UDATA
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return rk;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                rk = value;
            }
        }

        /// <summary>
        ///  启动窗体
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SForm()
        {
            System.Threading.Thread T1 = new System.Threading.Thread(inCAD.SForm2);

            T1.Start();
        }

        /// <summary>
        /// 启动窗体2
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SForm2()
        {
            ZhuForm ZF = new ZhuForm(null, "");
            ZF.ShowDialog();
        }

        /// <summary>
        /// 拾取CAD所有图 添加至集合
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void 拾取图(ZhuForm F, Cherry.Drawing VS)
        {
            if (!Post.ConnectCAD.Connect())
                return;

            //选择集
            dynamic obj = Post.ConnectCAD.SelectionSet("SS1");
            obj.Clear();

            F.TopMost = true;
            Cherry.ZAN.SetForegroundWindow(F.Handle);
            F.TopMost = false;

            //交互选择对象
            if (obj.SelectOnScreen == 0)
                return;

            //遍历选择集，赋值到集合
            for (int i = 0; i < obj.Count; i++)
            {
                string ObjType = (string)obj[i].ObjectName;

                switch (ObjType)
                {
                    case "AcDbLine":
                        {
                            //----------------------------------------------------------------------
                            //Line
                            //----------------------------------------------------------------------

                            dynamic VT1 = obj[i].StartPoint;
                            dynamic VT2 = obj[i].EndPoint;

                            Cherry.DBLine DL = new Cherry.DBLine(
                                  new Bamboo.Point3D(VT1)
                                , new Bamboo.Point3D(VT2));

                            Cherry.DBLine ds = DL;
                            ds.Layer = (string)obj[i].Layer;

                            //颜色需要 转换 
                            try
                            {
                                DL.Color = new Cherry.Color3ub(Post.ConnectCAD.ColorToLisp(obj[i]));
                            }
                            catch { DL.Color = new Cherry.Color3ub(255, 255, 255); }
                            VS.AddEntity(DL);
                            break;
                        }
                    case "AcDbPolyline":
                        {
                            //----------------------------------------------------------------------
                            //Polyline
                            //----------------------------------------------------------------------

                            Cherry.Polyline SP;
                            double[] Coords = obj[i].Coordinates;

                            SP = new Cherry.Polyline(Coords);

                            SP.Color = new Cherry.Color3ub(Post.ConnectCAD.ColorToLisp(obj[i]));
                            SP.Layer = (string)obj[i].Layer;
                            SP.Closed = (bool)obj[i].Closed;

                            //添加
                            double width;
                            double width2;
                            width = 0d; width2 = 0d;
                            obj[i].GetWidth(0, ref width, ref width2);
                            SP.Width = width;

                            VS.AddEntity(SP);

                            break;
                        }
                    case "AcDbText":
                        {
                            //----------------------------------------------------------------------
                            //Text
                            //----------------------------------------------------------------------

                            string TN = obj[i].TextString;
                            double[] IP = obj[i].InsertionPoint;
                            double Gao = obj[i].Height;
                            double Kan = obj[i].ScaleFactor;
                            double JD = obj[i].Rotation;

                            Cherry.DBText CDT = new Cherry.DBText(TN, new Bamboo.Point2D(IP), Gao, JD, Kan);

                            Cherry.DBText dsq = CDT;
                            dsq.Color = new Cherry.Color3ub(Post.ConnectCAD.ColorToLisp(obj[i]));

                            VS.AddEntity(CDT);
                            break;
                        }
                }
            }

            if (VS.Count > 5000)
                MessageBox.Show("集合对象超过5000   请分区画图    x,y需小于1000,000,000    详情依电脑而定", "提示");
        }

        /// <summary>
        /// 画详情    用文本画图        
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void 绘图(List<Cherry.Entity> VS, Bamboo.Point2D iPt, bool isYan, bool isCa)
        {
            if (VS.Count == 0)
                return;
            if (!Post.ConnectCAD.Connect())
                return;

            //获取角度量算点
            dynamic vd = Post.ConnectCAD.GetPoint("选定插入量算点：");
            double[] pt0;
            if (vd == null)
            {
                pt0 = new double[2];
            }
            else
            {
                pt0 = (double[])vd;
                if (pt0 == null || pt0.Length < 2)
                    MessageBox.Show("量算点无效");
                else
                {
                    pt0[0] -= iPt.X;
                    pt0[1] -= iPt.Y;
                }
            }

            if (vd == null)
                return;

            //绘图
            int i = 0;
            Cherry.Entity ii = null;
            try
            {
                string S = "";
                S += "(defun c:newdrawing()";
                for (int n = 0; n < VS.Count; n++)
                {
                    //如果是炎  执行绘炎
                    if (isYan || VS[n] is QuaveroT)
                    {
                        i = n;
                        ii = VS[n];
                        string lisp = "";
                        //锚 锚标 特殊处理
                        if (isCa && VS[n] is QuaveroT)
                            lisp = VS[n].LispText(pt0[0], pt0[1], "Ca*");
                        else
                            lisp = VS[n].LispText(pt0[0], pt0[1], "");

                        if (lisp != "")
                            S += lisp;
                    }
                }
                S += "(print))";
                ((dynamic)Post.ConnectCAD.Document).SendCommand(S);
            }
            catch (Exception x)
            {
                MessageBox.Show(i + "/" + VS.Count + " " + ii.ToString() + " " + x.Message);
            }
        }

        /// <summary>
        /// 画详情    用文本画图        
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void 绘图(List<Cherry.Entity> VS, Bamboo.Point2D iPt)
        {
            if (VS.Count == 0)
                return;
            if (!Post.ConnectCAD.Connect())
                return;

            //获取角度量算点
            dynamic vd = Post.ConnectCAD.GetPoint("选定插入量算点：");
            double[] pt0 = (double[])vd;
            if (vd == null)
            {
                return;
            }
            pt0[0] -= iPt.X;
            pt0[1] -= iPt.Y;

            try
            {
                string S = "";
                S += "(defun c:newdrawing()";
                for (int i = 0; i < VS.Count; i++)
                {
                    string zifuc = VS[i].LispText(pt0[0], pt0[1], "");
                    if (zifuc != "")
                        S += zifuc;
                }
                S += "(print))";

                ((dynamic)Post.ConnectCAD.Document).SendCommand(S);
            }
            catch
            {
            }
        }
    }
}
