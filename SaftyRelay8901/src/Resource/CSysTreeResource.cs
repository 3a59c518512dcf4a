/*
 * Holds the fixed English message shown when an online operation finds no connected device.
 */
namespace SaftyRelay8901.Resource
{
    /// <summary>
    /// 在线操作的提示文字
    /// </summary>
    public static class CSysTreeResource
    {
        public static string m_AssertionEquipmentNotExist = "The device does not exist or is not connected.";
    }
}
