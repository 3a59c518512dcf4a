namespace SafConfigExInterface
{
    /// <summary>
    /// One parameter shown on a block's face: its text value and its check flag.
    /// </summary>
    public class CUIParam
    {
        public string strCallValue = "";
        public bool bCheckValue;
    }
}
