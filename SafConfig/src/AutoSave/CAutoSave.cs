/*
 * Runs a one-shot 3-second timer. Each time it fires, it saves the project to a temp file if the
 * file manager is flagged NeedSave, then rearms itself. The constructor also creates the temp
 * folder when needed and records whether a temp file was already present.
 */
using SafConfig.FileManage;
using System.IO;
using System.Timers;

namespace SafConfig.AutoSave
{
    public class CAutoSave
    {
       private Timer autoSaveTimer;

        public bool IsLastSavedFileExist = false;//是否存在上一次的自动保存文件

        public CAutoSave() 
         {
            // AutoReset is off, so the next interval starts only when the handler calls Start
            // again, and a slow save cannot overlap the next tick.
            autoSaveTimer = new Timer(3000) { AutoReset = false };//实例化Timer类，设置间隔时间为3000毫秒（即3秒）；   
            autoSaveTimer.Elapsed += new ElapsedEventHandler(AutoSaveTimer_Elapsed);//到达时间的时候执行实质性的动作事件（AutoSaveTimer_Elapsed）
            autoSaveTimer.Start();
            if (!Directory.Exists(CSafConfig.m_tempPath))
            {
                Directory.CreateDirectory(CSafConfig.m_tempPath);
            }

            // Checked once, before the first tick can write the file; the path is plain
            // concatenation, so m_tempPath must end with a separator.
            IsLastSavedFileExist = File.Exists(CSafConfig.m_tempPath + CSafConfig.m_tempFileName);
        }


        private void AutoSaveTimer_Elapsed(object sender, ElapsedEventArgs e)
        { 
            CFileManage fileManage= CSafConfig.cFileManage;
            if (fileManage?.m_autoSaveState == CFileManage.AutoSaveState.NeedSave) 
            {
                // The flag is cleared before saving, so a NeedSave set while the save runs stays
                // set for the next tick. A null cFileManage skips the save, but the timer is still
                // rearmed.
                fileManage.m_autoSaveState = CFileManage.AutoSaveState.NoNeedSave;
                fileManage.SaveFileForAutoSave(CSafConfig.cProject, CSafConfig.m_tempPath + CSafConfig.m_tempFileName);
            }
            autoSaveTimer.Start();
        }

    }
}
