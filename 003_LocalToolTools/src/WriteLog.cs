namespace LocalTool
{
    /// <summary>
    /// The error log as the plug-ins write it: LogHelp's error log.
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
