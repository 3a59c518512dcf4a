/*
 * Lets a product be handed a CFileManageBase object through SetFileManage.
 */
using SafConfigExInterface.classFileManage;

namespace SafConfigExInterface.interfaceProduct
{
    public interface IProduct_FileManage
    {
        void SetFileManage(CFileManageBase cFileManageBase);
    }
}
