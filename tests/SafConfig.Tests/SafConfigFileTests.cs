using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using SafConfig.AutoSave;
using SafConfig.FileManage;
using SafConfig.ProductModel;
using SafConfigExInterface.classProduct;
using SafConfigExInterface.classUser;
using SafConfigExInterface.InterfaceProduct;
using SafConfigExInterface.InterfaceProject;
using SafConfigExInterface.oeminterface;
using Xunit;

namespace SafConfig.Tests
{
    /// <summary>
    /// SafConfig's project files (.scfgx) as far as they run without WPF. Any IProject implementation
    /// names UserControl, so none can be loaded here: CFileManage.EncryptedStorage and OpenFile
    /// (which also names MessageBox) are followed by reading. What runs here: OpenFile's product
    /// lookup, the unsaved mark and the auto-save's restore check.
    /// </summary>
    public class SafConfigFileTests
    {
        /// <summary>
        /// A product as a plug-in lists it: only what the file path reads.
        /// </summary>
        private class Product : IProduct
        {
            public string m_strPathDrawImg { get; set; }
            public string m_strPathDrawImg_US { get; set; }
            public string m_CodeName { get; set; }
            public string m_ConfigVer { get; set; }
            public string m_strModelName { get; set; }
            public string m_MainFormDisplayName { get; set; }
            public string m_StrFirmwareVer { get; set; }
            public IProject project { get; set; }
            public Ioem ioem { get; set; }
            public string m_ID_String_Series { get; set; }
            public byte m_ConfigID { get; set; }
            public ObservableCollection<CProductBase> m_SubsetProducts { get; set; }
            public IProject InitProject() { return null; }
            public bool CheckVersion(string configVer) { return configVer == m_ConfigVer; }
            public void SetUser(CUserBase cUser) { }
        }

        private class Products : IProducts
        {
            public List<IProduct> products { get; } = new List<IProduct>();
        }

        /// <summary>
        /// CProductManage with the loaded plug-ins' products, as its Init leaves it (Init itself
        /// scans the program folder and ends on the WPF dispatcher).
        /// </summary>
        private static CProductManage ProductManage(params IProduct[] installed)
        {
            CProductManage productManage = (CProductManage)RuntimeHelpers.GetUninitializedObject(typeof(CProductManage));
            Products plugIn = new Products();
            plugIn.products.AddRange(installed);
            typeof(CProductManage).GetField("listIPoroducts", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(productManage, new List<IProducts>() { plugIn });
            return productManage;
        }

        [Fact]
        public void ProjectFile_OpensWithTheProductItsShellNames_AnUnlistedProductIsRefused()
        {
            Product line1 = new Product() { m_CodeName = "SR-8901-2A", m_strModelName = "8901-2A", m_ConfigVer = "1.0" };
            Product line2 = new Product() { m_CodeName = "SR-8901-2A", m_strModelName = "8901-2A-B", m_ConfigVer = "1.0" };
            CProductManage productManage = ProductManage(line2, line1);

            // CFileManage.OpenFile's lookup with the shell's CodeName, ProductName and ConfigVer; null is refused with errNoCurrentType.
            Assert.Same(line1, productManage.GetProductInstanceByCodeName("SR-8901-2A", "8901-2A", "1.0"));
            Assert.Null(productManage.GetProductInstanceByCodeName("SR-8903", "8903", "1.0"));
        }

        [Fact]
        public void UnsavedMark_ShownOnceWhileChangedAndDroppedBySaveOrClose()
        {
            // The constructor only reads the "untitled" text from the WPF resources.
            CFileManage fileManage = (CFileManage)RuntimeHelpers.GetUninitializedObject(typeof(CFileManage));
            fileManage.m_OpenFileName = "Line1.scfgx";
            fileManage.m_OperateState = CFileManage.Filestate.HasFileSaved;
            Assert.False(fileManage.bIsEnabled_SaveFile);
            Assert.True(fileManage.bIsEnabled_SaveAsFile);

            // MainWindow.Project_OnProjectContentChanged, once for each edit.
            fileManage.m_OperateState = CFileManage.Filestate.HasFileNotSaved;
            fileManage.m_OperateState = CFileManage.Filestate.HasFileNotSaved;
            Assert.Equal("*Line1.scfgx", fileManage.m_OpenFileName);
            Assert.True(fileManage.bIsEnabled_SaveFile);

            // AppSaveFile / AppSaveAsFile after writing.
            fileManage.m_OperateState = CFileManage.Filestate.HasFileSaved;
            Assert.Equal("Line1.scfgx", fileManage.m_OpenFileName);
            Assert.False(fileManage.bIsEnabled_SaveFile);

            // AppCloseFile.
            fileManage.m_OperateState = CFileManage.Filestate.NoFile;
            Assert.False(fileManage.bIsEnabled_SaveFile);
            Assert.False(fileManage.bIsEnabled_SaveAsFile);
        }

        [Fact]
        public void AutoSave_FindsTheProjectThatACrashLeftBehind()
        {
            using (TempFolder temp = new TempFolder())
            {
                CSafConfig.m_tempPath = Path.Combine(temp.Path, "Temp") + Path.DirectorySeparatorChar;
                CSafConfig.m_tempFileName = "AutoSave.scfgx";
                try
                {
                    // First start: the folder is made and nothing is offered. (The timer finds no file
                    // manager here and saves nothing.)
                    Assert.False(new CAutoSave().IsLastSavedFileExist);
                    Assert.True(Directory.Exists(CSafConfig.m_tempPath));

                    // A run that ended without Window_Closing's ClearTempFile leaves the temporary project.
                    File.WriteAllText(CSafConfig.m_tempPath + CSafConfig.m_tempFileName, "");
                    Assert.True(new CAutoSave().IsLastSavedFileExist);
                }
                finally
                {
                    CSafConfig.m_tempPath = null;
                    CSafConfig.m_tempFileName = null;
                }
            }
        }
    }
}
