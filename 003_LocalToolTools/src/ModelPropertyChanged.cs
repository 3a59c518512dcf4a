namespace LocalTool
{
    public static class ModelPropertyChanged
    {
        /// <summary>
        /// The name under which a model raises PropertyChanged for its property.
        /// </summary>
        public static string GetPropertyName(string propertyName)
        {
            return propertyName;
        }
    }
}
