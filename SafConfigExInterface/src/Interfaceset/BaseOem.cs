namespace SafConfigExInterface.Interfaceset
{
    /// <summary>
    /// Base of a product's OEM information (help file, contacts, themes) that it hands out as Ioem.
    /// </summary>
    public class BaseOem
    {
    }
}
