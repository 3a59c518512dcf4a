/*
 * Pairs a product's internal code name with its display name.
 */
namespace SafConfigExInterface.classProduct
{
    public class CProductBase
    {
        public string m_CodeName { get; set; }    //内部代号
        public string m_DisplayName { get; set; } //展示名
    }
}
