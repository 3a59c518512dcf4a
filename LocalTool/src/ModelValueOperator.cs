/*
 * Reads and writes a model's public instance property by name, converting the value to the
 * property's type when writing.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace LocalTool.Tools
{
    /// <summary>
    /// 按属性名读写模型的属性，供只以 object 持有模型的视图使用（批量下载窗口、绑定背后的配置行）。
    /// </summary>
    public static class ModelValueOperator
    {
        public static object GetModelValue(string propertyName, object model)
        {
            return GetProperty(propertyName, model).GetValue(model);
        }

        /// <summary>
        /// 设置属性；值的类型不同时先转换为属性的类型（如编辑框的文本写入数值属性）。
        /// </summary>
        public static void SetModelValue(string propertyName, object value, object model)
        {
            PropertyInfo property = GetProperty(propertyName, model);
            // For a nullable property the conversion targets the inner type, so text becomes an
            // int for an int? property.
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value != null && !property.PropertyType.IsInstanceOfType(value))
                value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            property.SetValue(model, value);
        }

        private static PropertyInfo GetProperty(string propertyName, object model)
        {
            // The name match is case-sensitive, and a missing property throws ArgumentException.
            PropertyInfo property = model.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
            if (property == null)
                throw new ArgumentException(model.GetType().Name + " has no property " + propertyName);
            return property;
        }
    }
}
