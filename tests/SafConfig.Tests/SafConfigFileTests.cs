using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using LocalTool.Tools;
using Newtonsoft.Json;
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
    /// (which also names MessageBox) are followed by reading, and their steps are taken here with the
    /// program's own file, AES and JSON-shell types and CProductManage's product lookup.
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

        private static readonly Type ShellType = typeof(CFileManage).GetNestedType("CFileJsonShell", BindingFlags.NonPublic);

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

        private static string Field(object shell, string name)
        {
            return (string)ShellType.GetField(name).GetValue(shell);
        }

        /// <summary>
        /// CFileManage.EncryptedStorage: the shell around the project's content, as JSON, AES, written whole.
        /// </summary>
        private static void Save(string path, string codeName, string productName, string configVer, string content)
        {
            object shell = Activator.CreateInstance(ShellType, true);
            ShellType.GetField("CodeName").SetValue(shell, codeName);
            ShellType.GetField("ProductName").SetValue(shell, productName);
            ShellType.GetField("ConfigVer").SetValue(shell, configVer);
            ShellType.GetField("Json").SetValue(shell, content);
            byte[] file = new AESSystem().EncryptStringToBytes_Aes(JsonConvert.SerializeObject(shell));
            new FileSystem().WriteFile(path, file, file.Length);
        }

        /// <summary>
        /// CFileManage.OpenFile: read and decrypt (a failure here is refused as unreadable), then
        /// parse the shell.
        /// </summary>
        private static object Open(string path)
        {
            Assert.Equal(FileSystem.RES_FileSystem.RES_OK, new FileSystem().ReadFile(path, out byte[] file));
            return JsonConvert.DeserializeObject(new AESSystem().DecryptStringFromBytes_Aes(file), ShellType);
        }

        /// <summary>
        /// CFileManage.OpenFile's product lookup; null is refused with errNoCurrentType.
        /// </summary>
        private static IProduct FindProduct(CProductManage productManage, object shell)
        {
            return productManage.GetProductInstanceByCodeName(Field(shell, "CodeName"), Field(shell, "ProductName"), Field(shell, "ConfigVer"));
        }

        private static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), "SafConfigFileTests_" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void ProjectFile_SavedShellIsEncryptedAndReopensToItsProductAndContent()
        {
            Product line1 = new Product() { m_CodeName = "SR-8901-2A", m_strModelName = "8901-2A", m_ConfigVer = "1.0", m_MainFormDisplayName = "SR-8901-2A" };
            Product line2 = new Product() { m_CodeName = "SR-8901-2A", m_strModelName = "8901-2A-B", m_ConfigVer = "1.0" };
            CProductManage productManage = ProductManage(line2, line1);
            string content = "{\"m_listModule\":[{\"Name\":\"急停 \\\"E1\\\"\",\"X\":12.5}]}";
            string dir = NewFolder();
            string path = Path.Combine(dir, "Line1.scfgx");
            try
            {
                // EncryptedStorage names the product by its model name, the name the lookup compares;
                // a product shown under its code name (config ID 0) still reopens.
                Save(path, line1.m_CodeName, line1.m_strModelName, line1.m_ConfigVer, content);
                Assert.DoesNotContain("m_listModule", Encoding.UTF8.GetString(File.ReadAllBytes(path)));

                object shell = Open(path);
                Assert.Same(line1, FindProduct(productManage, shell));
                Assert.Equal(content, Field(shell, "Json"));

                // The display name would find no product.
                Save(path, line1.m_CodeName, line1.m_MainFormDisplayName, line1.m_ConfigVer, content);
                Assert.Null(FindProduct(productManage, Open(path)));
            }
            finally
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
        }

        [Fact]
        public void ProjectFile_ForeignFilesAreRefused()
        {
            CProductManage productManage = ProductManage(new Product() { m_CodeName = "SR-8901-2A", m_strModelName = "8901-2A", m_ConfigVer = "1.0" });
            string dir = NewFolder();
            string path = Path.Combine(dir, "Foreign.scfgx");
            try
            {
                // Plain JSON under the project extension: the decryption fails, OpenFile's catch refuses it.
                new FileSystem().WriteFile(path, "{\"CodeName\":\"SR-8901-2A\",\"ProductName\":\"8901-2A\",\"ConfigVer\":\"1.0\",\"Json\":\"\"}");
                Assert.ThrowsAny<CryptographicException>(() => Open(path));

                // A project of a product that no loaded plug-in lists, or of a version it refuses.
                Save(path, "SR-8903", "8903", "1.0", "{}");
                Assert.Null(FindProduct(productManage, Open(path)));
                Save(path, "SR-8901-2A", "8901-2A", "2.0", "{}");
                Assert.Null(FindProduct(productManage, Open(path)));
            }
            finally
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
        }

        [Fact]
        public void UnsavedMark_ShownOnceWhileChangedAndDroppedBySaveOrClose()
        {
            // The constructor only reads the "untitled" text from the WPF resources.
            CFileManage fileManage = (CFileManage)RuntimeHelpers.GetUninitializedObject(typeof(CFileManage));
            fileManage.m_OpenFileName = "Line1.scfgx";
            fileManage.m_OperateState = CFileManage.Filestate.HasFileSaved;
            Assert.Equal("Line1.scfgx", fileManage.m_OpenFileName);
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
            string dir = NewFolder();
            CSafConfig.m_tempPath = dir + Path.DirectorySeparatorChar;
            CSafConfig.m_tempFileName = "AutoSave.scfgx";
            try
            {
                // First start: the folder is made and nothing is offered. (The timer finds no file
                // manager here and saves nothing.)
                Assert.False(new CAutoSave().IsLastSavedFileExist);
                Assert.True(Directory.Exists(dir));

                // A run that ended without Window_Closing's ClearTempFile leaves the temporary project.
                Save(CSafConfig.m_tempPath + CSafConfig.m_tempFileName, "SR-8901-2A", "8901-2A", "1.0", "{}");
                Assert.True(new CAutoSave().IsLastSavedFileExist);
            }
            finally
            {
                CSafConfig.m_tempPath = null;
                CSafConfig.m_tempFileName = null;
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
