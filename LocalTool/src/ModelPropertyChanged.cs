/*
 * Hands back the given property name unchanged.
 */
namespace LocalTool
{
    public static class ModelPropertyChanged
    {
        /// <summary>
        /// 模型为该属性触发 PropertyChanged 时使用的名称。
        /// </summary>
        public static string GetPropertyName(string propertyName)
        {
            return propertyName;
        }
    }
}
