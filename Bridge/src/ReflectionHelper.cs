using System;
using System.Reflection;

namespace Bridge
{
    public static class ReflectionHelper
    {
        #region 反射生成类实例

        /// <summary>
        /// 生成指定类的实例
        /// </summary>
        /// <typeparam name="T">返回的类型</typeparam>
        /// <param name="fullName">完整类名</param>
        /// <param name="assemblyName">DLL文件名</param>
        public static T CreateInstance<T>(string fullName, string assemblyName)
        {
            // Joins into an assembly-qualified name such as "Ns.Type,AsmName"; if the type cannot
            // be resolved, GetType returns null and CreateInstance throws.
            string path = fullName + "," + assemblyName;
            Type o = Type.GetType(path);
            // The true argument allows a non-public parameterless constructor.
            object objType = Activator.CreateInstance(o, true);//获取DLL中的对象
            return (T)objType;//指定类型并返回
        }

        /// <summary>
        /// 根据完整命名空间返回一个新对象
        /// </summary>
        /// <param name="fullName">完整命名空间,例如:System.String </param>
        public static T CreateInstance<T>(string fullName)
        {
            // Only types in this assembly are found; an unknown name yields null, which casts to
            // null for reference types and throws for value types.
            Assembly asmb = Assembly.GetExecutingAssembly();//GetExecutingAssembly 获取包含当前执行的代码的程序集

            dynamic obj = asmb.CreateInstance(fullName);//根据完整命名空间,实例化 Assembly 中定义的类型

            return (T)obj;
        }

        /// <summary>
        /// 通过影射生成指定类的实例
        /// </summary>
        /// <param name="assemblyName">类所在程序集名称</param>
        /// <param name="nameSpace">类所在命名</param>
        /// <param name="className">类名称</param>
        public static T CreateInstance<T>(string assemblyName, string nameSpace, string className)
        {
            // Unlike the other overloads, any failure (load, construction or cast) comes back as
            // default(T) with no exception.
            try
            {
                string fullName = nameSpace + "." + className;//命名空间.类型名
                Object objType = Assembly.Load(assemblyName).CreateInstance(fullName);//加载程序集，创建程序集里面的 命名空间.类型名 实例
                return (T)objType;
            }
            catch
            {
                return default(T);//发生异常，返回类型的默认值
            }
        }

        #endregion
    }
}
