/*
 * Deep-copies an object graph by reflection: each reference object is shallow-cloned, then its
 * non-primitive fields are copied in turn. A dictionary keyed by reference maps each original to
 * its copy, so shared objects stay shared and cycles end.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace LocalTool.Tools
{
    /// <summary>
    /// 深拷贝 [Serializable] 模型，如配置行为撤销保存的参数。
    /// </summary>
    public static class CopyTool
    {
        /// <summary>
        /// MemberwiseClone is protected, so it is reached by reflection to clone any type.
        /// </summary>
        private static readonly MethodInfo memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// 复制对象及其字段引用到的全部对象；[NonSerialized] 字段（事件处理程序）
        /// 在副本中置空，与序列化的结果相同。
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            return (T)Copy(obj, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static object Copy(object source, Dictionary<object, object> copies)
        {
            if (source == null)
                return null;
            Type type = source.GetType();
            // Immutable values are returned as they are rather than copied.
            if (type.IsPrimitive || type.IsEnum || source is string || source is decimal || source is DateTime)
                return source;
            if (copies.TryGetValue(source, out object done))
                return done;

            if (source is Array array)
            {
                Array arrayCopy = (Array)array.Clone();
                // Registered before the elements are copied, so an element that refers back to the
                // array gets this copy.
                copies[source] = arrayCopy;
                // Clone has already copied primitive elements.
                if (!type.GetElementType().IsPrimitive)
                {
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(Copy(array.GetValue(i), copies), i);
                }
                return arrayCopy;
            }

            object copy = memberwiseClone.Invoke(source, null);
            // Registered before the fields are copied, for the same reason as for arrays.
            copies[source] = copy;
            // GetFields with DeclaredOnly skips base-class private fields, so each base type is
            // walked in turn.
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false))
                        field.SetValue(copy, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    else if (!field.FieldType.IsPrimitive)
                        field.SetValue(copy, Copy(field.GetValue(source), copies));
                }
            }
            return copy;
        }
    }
}
