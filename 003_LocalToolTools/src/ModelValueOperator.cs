using System;
using System.Globalization;
using System.Reflection;

namespace LocalTool.Tools
{
    /// <summary>
    /// Reads and writes a model's property by its name, for views that know their model only as an
    /// object (the batch-download window, the config rows behind a binding).
    /// </summary>
    public static class ModelValueOperator
    {
        public static object GetModelValue(string propertyName, object model)
        {
            return GetProperty(propertyName, model).GetValue(model);
        }

        /// <summary>
        /// Sets the property, converting the value to the property's type when it is another one
        /// (the text of an edit box written to a number).
        /// </summary>
        public static void SetModelValue(string propertyName, object value, object model)
        {
            PropertyInfo property = GetProperty(propertyName, model);
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value != null && !property.PropertyType.IsInstanceOfType(value))
                value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            property.SetValue(model, value);
        }

        private static PropertyInfo GetProperty(string propertyName, object model)
        {
            PropertyInfo property = model.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
            if (property == null)
                throw new ArgumentException(model.GetType().Name + " has no property " + propertyName);
            return property;
        }
    }
}
