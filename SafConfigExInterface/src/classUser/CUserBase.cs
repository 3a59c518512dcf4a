/*
 * Holds a user's authority level and numeric communication password, built on BaseModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using LocalTool.BaseINotify;

namespace SafConfigExInterface.classUser
{
    public class CUserBase : BaseModel
    {
        /// <summary>
        /// Members take the implicit values 0 to 4 in the order declared, so inserting or
        /// reordering members changes any stored numbers.
        /// </summary>
        public enum ENUM_Authority
        {
            /// <summary>
            /// 工厂权限
            /// </summary>
            eFactory,

            /// <summary>
            /// 研发权限
            /// </summary>
            eR_D,

            /// <summary>
            /// 默认权限
            /// </summary>
            eDefault,

            /// <summary>
            /// 管理员权限
            /// </summary>
            eAdmin,

            /// <summary>
            /// 用户权限 未使用
            /// </summary>
            eUserDefine
        }

        public ENUM_Authority m_eAuthority;
        /// <summary>
        /// A ushort, so the password must lie in the range 0 to 65535.
        /// </summary>
        public ushort m_CommPassword;

        /// <summary>
        /// The selected product's model code, palette (sensors, function blocks, others) and
        /// channel layout, which IProduct.SetUser reads.
        /// </summary>
        public int ModelCode;
        public int InputAndOutputSpacing;
        public List<string> Listsensors;
        public List<string> ListFBs;
        public List<string> ListOther;
        public int InputsNum;
        public int OutputsNum;


    }
}
