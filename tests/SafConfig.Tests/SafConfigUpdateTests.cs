using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using SafConfig.AutoUpdate;
using SafConfig.AutoUpdate.DataBase;
using UpdateServer;
using Xunit;

namespace SafConfig.Tests
{
    /// <summary>
    /// The update check (S10) as ProductSelect runs it: CUpdateApp over HttpTool, asking the
    /// update-server stand-in, started in-process on loopback, with a version list of its own.
    /// </summary>
    public class SafConfigUpdateTests : IDisposable
    {
        private readonly Server server;

        public SafConfigUpdateTests()
        {
            server = new Server(new List<VersionEntry>
            {
                new VersionEntry { name = "SafConfig", ver = "1.0.0", starter_ver = "1.0.0" },
                new VersionEntry { name = "SafConfig", ver = "1.1.0", starter_ver = "1.0.0", content = "fixes" },
                new VersionEntry { name = "SafConfig", ver = "1.2.0", starter_ver = "1.0.0", beta = true },
                new VersionEntry { name = "OtherProgram", ver = "9.0.0", starter_ver = "1.0.0" },
            });
            server.Start(0);
        }

        public void Dispose()
        {
            server.Dispose();
            CSafConfig.cStarterConfig = null;
        }

        private static string SourceDir([CallerFilePath] string path = "")
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary>The shipped ..\StarterConfig.json, read as CFileManage.GetStarterConfig reads it.</summary>
        private static CConfigData ShippedStarterConfig()
        {
            string path = Path.Combine(SourceDir(), "..", "..", "005_SafConfig", "StarterConfig.json");
            return JsonConvert.DeserializeObject<CConfigData>(File.ReadAllText(path));
        }

        /// <summary>What ProductSelect's update worker does: CheckVersion with the starter config's values.</summary>
        private static int CheckAsProductSelect(CUpdateApp cUpdateApp)
        {
            CConfigData config = CSafConfig.cStarterConfig;
            return cUpdateApp.CheckVersion(config.name, config.version, config.starter_version);
        }

        [Fact]
        public void UpdateCheck_NewerVersionIsOffered_SameVersionShowsNothing()
        {
            CConfigData config = ShippedStarterConfig();
            // The shipped file names the stand-in on this machine; here it listens on a free port.
            Assert.True(new Uri(config.serverDomain).IsLoopback);
            Assert.EndsWith("/", config.serverDomain);
            Assert.Equal("1.0.0", config.version);
            Assert.False(config.Beta);
            config.serverDomain = server.Prefix;
            CSafConfig.cStarterConfig = config;

            // 1.0.0 asked: code 0 (ProductSelect shows btnUpload), the newer release listed, not the beta.
            CUpdateApp cUpdateApp = new CUpdateApp(config.serverDomain);
            Assert.Equal(0, CheckAsProductSelect(cUpdateApp));
            Assert.Equal(new[] { "1.1.0" }, cUpdateApp.listVersionData.Select(v => v.ver));
            Assert.Equal("fixes", cUpdateApp.listVersionData[0].content);

            // The newest version asked: a code other than 0, nothing offered.
            config.version = "1.1.0";
            cUpdateApp = new CUpdateApp(config.serverDomain);
            Assert.NotEqual(0, CheckAsProductSelect(cUpdateApp));
            Assert.Empty(cUpdateApp.listVersionData);
        }

        [Fact]
        public void UpdateCheck_BetaStarterAsksWithDevAndIsOfferedTheBeta()
        {
            CSafConfig.cStarterConfig = new CConfigData { name = "SafConfig", version = "1.1.0", starter_version = "1.0.0", serverDomain = server.Prefix, Beta = true };

            CUpdateApp cUpdateApp = new CUpdateApp(server.Prefix);
            Assert.Equal(0, CheckAsProductSelect(cUpdateApp));
            Assert.Equal(new[] { "1.2.0" }, cUpdateApp.listVersionData.Select(v => v.ver));
        }

        [Fact]
        public void UpdateCheck_UnreachableServerThrowsSoTheWorkerOffersNothing()
        {
            string prefix = server.Prefix;
            server.Dispose();
            CSafConfig.cStarterConfig = new CConfigData { name = "SafConfig", version = "1.0.0", starter_version = "1.0.0", serverDomain = prefix };

            // ProductSelect's BackgroundWorker keeps the exception in e.Error; code stays -1.
            CUpdateApp cUpdateApp = new CUpdateApp(prefix);
            Assert.ThrowsAny<Exception>(() => CheckAsProductSelect(cUpdateApp));
            Assert.Empty(cUpdateApp.listVersionData);
        }
    }
}
