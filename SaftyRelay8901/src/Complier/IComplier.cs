/*
 * Declares the contracts of the plug-in's compiler, which turns a module collection and product
 * into serial configuration data and reads such data back. It also declares a pre-compile check
 * that receives its collection, product and output console through SetParam rather than as
 * StartCheck arguments, and delegate types for callbacks around operations and online data.
 */
using SaftyRelay8901.CommUart;
using SaftyRelay8901.Database;
using SaftyRelay8901.OutputConsole;
using SaftyRelay8901.Product;

namespace SaftyRelay8901.Complier
{
    /// <summary>
    /// 编译器：工程 → 串口配置数据，及其反编译
    /// </summary>
    public interface IComplier
    {
        ICommData_Config ComplieToUart(CModCollection cModuleCollection, CProductBase cProduct);
        /// <summary>
        /// The collection is passed by ref, so an implementation may hand back a different
        /// collection from the one it was given.
        /// </summary>
        int DeComplieFromUart(ICommData_Config cData, ref CModCollection cModuleCollection);
        int DeComplieFromUart(ICommData_Config cData, CProductBase cProduct);
    }

    /// <summary>
    /// 编译前检查
    /// </summary>
    public interface ICheckBeforeComplie
    {
        void SetParam(CModCollection cModuleCollection, CProductBase cProduct, COutputConsole cOutputConsole);
        bool StartCheck();
        void CheckIfSafetyMatExist();
    }

    public delegate void Func_AfterOpt();
    public delegate void Func_AfterError();

    /// <summary>
    /// 在线数据的通知委托
    /// </summary>
    public class CCommData_Monitor
    {
        public delegate ICommData_Config Func_GetData();
        public delegate void Func_SetData(ICommData_Config cData);
        public delegate bool Func_BeforeDownload();
        public delegate bool Func_AfterUpload();
    }
}
