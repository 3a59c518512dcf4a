/*
 * Describes a configurable product as a contract. It carries descriptive, model and version
 * strings, builds a project through InitProject and exposes it through project, and holds OEM
 * resource settings. It also receives the current user and keeps a collection of nested
 * CProductBase products.
 */
using SafConfigExInterface.classFileManage;
using SafConfigExInterface.classProduct;
using SafConfigExInterface.classUser;
using SafConfigExInterface.InterfaceProject;
using SafConfigExInterface.oeminterface;
using System.Collections.ObjectModel;

namespace SafConfigExInterface.InterfaceProduct
{
    public interface IProduct
    {
        /// <summary>
        /// 绘图.png 参考路径
        /// </summary>
        string m_strPathDrawImg { get; set; }

        /// <summary>
        /// A second drawing-image path, kept alongside m_strPathDrawImg.
        /// </summary>
        string m_strPathDrawImg_US { get; set; }

        /// <summary>
        /// 中文名
        /// </summary>
        string m_CodeName { get; set; }

        /// <summary>
        /// 产品代号
        /// </summary>
        string m_ConfigVer { get; set; }

        /// <summary>
        /// 产品型号
        /// </summary>
        string m_strModelName { get; set; }

        /// <summary>
        /// 主窗体名称
        /// </summary>
        string m_MainFormDisplayName { get; set; }

        /// <summary>
        /// 固件版本号
        /// </summary>
        string m_StrFirmwareVer { get; set; }

        /// <summary>
        /// How the project is created is left to implementations; the contract does not say whether
        /// the result is also stored in project.
        /// </summary>
        IProject InitProject();
        IProject project { get; set; }
        Ioem ioem { get; set; }
        /// <summary>
        /// Takes a configuration version string and answers with a bool; how it is compared is up
        /// to each implementation.
        /// </summary>
        bool CheckVersion(string configVer);
        void SetUser(CUserBase cUser);
        /// <summary>
        /// 系列号
        /// </summary>
        string m_ID_String_Series { get; set; }
        byte m_ConfigID { get; set; }
        /// <summary>
        /// Being an ObservableCollection, adding or removing sub-products raises change
        /// notifications to bound views.
        /// </summary>
        ObservableCollection<CProductBase> m_SubsetProducts { get; set; }
    }

}
