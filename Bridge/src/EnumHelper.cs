/*
 * Defines two attributes that attach a description or a file extension string to an enum member.
 * The helpers read these back by reflection and fall back to the member's name when the attribute
 * is absent.
 */
using System;

namespace Bridge
{

    #region 自定义注释

    /// <summary>
    /// 枚举属性说明性字段
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class EnumDescriptionAttribute : Attribute
    {
        private string description;

        public string Description
        {
            get { return description; }
        }

        public EnumDescriptionAttribute(string description)
        {
            this.description = description;
        }

    }


    /// <summary>
    /// 枚举后缀名
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class EnumFileExpAttribute : Attribute
    {
        private string fileExp;

        public string FileExp
        {
            get { return fileExp; }
        }

        public EnumFileExpAttribute(string fileExp)
        {
            this.fileExp = fileExp;
        }

    }

    #endregion


    public static class EnumHelper
    {
        #region 获取对应属性

        /// <summary>
        /// 获取description属性
        /// </summary>
        /// <param name="value">当前枚举值</param>
        public static string GetDescription(Enum value)
        {
            // Only a null reference is rejected here, and the exception thrown is
            // ArgumentException rather than ArgumentNullException.
            if (value == null)
            {
                throw new ArgumentException($"参数{nameof(value)}不能为空!");
            }

            // The value must be a single named member. ToString gives the member name, which is
            // then looked up as a field of the enum type. A value with no such field, such as a
            // combined flags value or an undefined number, gets null from GetField.
            var fieldName = value.ToString();
            //获取对应字段信息 
            var fieldInfo = value.GetType().GetField(fieldName);
            var attributes =
            (EnumDescriptionAttribute[])
            fieldInfo.GetCustomAttributes(typeof(EnumDescriptionAttribute), false);
            // AllowMultiple is false on the attribute, so the first element is the only one.
            // Without the attribute the member name is returned, so a member Pdf that has no
            // description gives "Pdf".
            if (attributes != null && attributes.Length > 0)
            {
                fieldName = attributes[0].Description;
            }
            return fieldName;
        }

        /// <summary>
        /// 获取FileExp属性
        /// </summary>
        /// <param name="value">当前枚举值</param>
        public static string GetFileExp(Enum value)
        {
            if (value == null)
            {
                throw new ArgumentException($"参数{nameof(value)}不能为空!");
            }

            // Same lookup as GetDescription, but it reads EnumFileExpAttribute and returns the
            // member name when that attribute is missing.
            var fieldName = value.ToString();
            //获取对应字段信息 
            var fieldInfo = value.GetType().GetField(fieldName);
            var attributes =
            (EnumFileExpAttribute[])
            fieldInfo.GetCustomAttributes(typeof(EnumFileExpAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                fieldName = attributes[0].FileExp;
            }
            return fieldName;
        }

        #endregion
    }
}
