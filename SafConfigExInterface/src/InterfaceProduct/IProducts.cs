/*
 * Exposes a list of IProduct instances for callers to enumerate.
 */
using System.Collections.Generic;

namespace SafConfigExInterface.InterfaceProduct
{
    public interface IProducts
    {
        List<IProduct> products { get; }
    }
}
