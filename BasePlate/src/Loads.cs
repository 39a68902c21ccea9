using System;
using System.Linq;
using System.Reflection;

namespace BasePlate.主界面UI
{
    /// <summary>
    /// 许可加载：许可程序在隐藏资源 Properties.Resources.Silver 中，这里不解码它。
    /// 没有载荷时 LoadAssem 返回 null，各项检查都不通过。
    /// </summary>
    public static class Loads
    {
        public static Type LoadAssem()
        {
            // The license program is loaded anew on each call. The type is not cached.
            byte[] b = Properties.Resources.Silver;
            if (b == null)
            {
                // With no payload, this null passes through every wrapper below, and each returns
                // its default.
                return null;
            }
            try
            {
                return Assembly.Load(b).GetExportedTypes().FirstOrDefault();
            }
            catch (BadImageFormatException)
            {
                // Only a bad image is turned into null. Other load errors reach the caller.
                return null;
            }
        }

        private static object Call(Type t, string name, params object[] args)
        {
            // Only public static methods are called. A null type or a missing method yields null,
            // which the wrappers turn into four empty strings, "", false or 0.
            MethodInfo m = t == null ? null : t.GetMethod(name, BindingFlags.Public | BindingFlags.Static);
            return m == null ? null : m.Invoke(null, args);
        }

        /// <summary>
        /// 文件关联
        /// </summary>
        public static void FileRelation()
        {
            Call(LoadAssem(), "FileRelation");
        }

        /// <summary>
        /// 读取许可记录
        /// </summary>
        public static string[] ReadAll(Type t)
        {
            return (string[])Call(t, "ReadAll") ?? new string[] { "", "", "", "" };
        }

        /// <summary>
        /// 机器序号
        /// </summary>
        public static string Xh(Type t)
        {
            return (string)Call(t, "Xh") ?? "";
        }

        /// <summary>
        /// 许可检查
        /// </summary>
        public static bool Ck(Type t)
        {
            // A result that is not a bool counts as false.
            return Call(t, "Ck") as bool? ?? false;
        }

        /// <summary>
        /// 写回许可记录
        /// </summary>
        public static int ReWrite(Type t, string stat, string date, string r0, string r1)
        {
            // A result that is not an int gives 0, which Lian treats as failure.
            return Call(t, "ReWrite", stat, date, r0, r1) as int? ?? 0;
        }
    }
}
