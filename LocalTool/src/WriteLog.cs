/*
 * One shared instance passes error text to LogHelp's error log.
 */
namespace LocalTool
{
    /// <summary>
    /// 插件写入的错误日志：即 LogHelp 的错误日志。
    /// </summary>
    public class WriteLog
    {
        public static readonly WriteLog instance = new WriteLog();

        public void WriteError(string strError)
        {
            LogHelp.WriteErrorLog(strError);
        }
    }
}
