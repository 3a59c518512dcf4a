using System;
using System.Collections.Generic;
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
                new VersionEntry { name = "SafConfig", ver = "1.1.0", starter_ver = "1.0.0", content = "fixes" },
                new VersionEntry { name = "SafConfig", ver = "1.2.0", starter_ver = "1.0.0", beta = true },
            });
            server.Start(0);
        }

        public void Dispose()
        {
            server.Dispose();
            CSafConfig.cStarterConfig = null;
        }

        /// <summary>What ProductSelect's update worker does: CheckVersion with the starter config's values.</summary>
        private static int CheckAsProductSelect(CUpdateApp cUpdateApp)
        {
            CConfigData config = CSafConfig.cStarterConfig;
            return cUpdateApp.CheckVersion(config.name, config.version, config.starter_version);
        }

        [Fact]
        public void UpdateCheck_NewerVersionIsOffered()
        {
            CSafConfig.cStarterConfig = new CConfigData { name = "SafConfig", version = "1.0.0", starter_version = "1.0.0", serverDomain = server.Prefix };

            // code 0: ProductSelect shows btnUpload; the offered release is listed.
            CUpdateApp cUpdateApp = new CUpdateApp(server.Prefix);
            Assert.Equal(0, CheckAsProductSelect(cUpdateApp));
            Assert.Contains(cUpdateApp.listVersionData, v => v.ver == "1.1.0" && v.content == "fixes");
        }

        [Fact]
        public void UpdateCheck_BetaStarterAsksWithDevAndIsOfferedTheBeta()
        {
            CSafConfig.cStarterConfig = new CConfigData { name = "SafConfig", version = "1.1.0", starter_version = "1.0.0", serverDomain = server.Prefix, Beta = true };

            CUpdateApp cUpdateApp = new CUpdateApp(server.Prefix);
            Assert.Equal(0, CheckAsProductSelect(cUpdateApp));
            Assert.Contains(cUpdateApp.listVersionData, v => v.ver == "1.2.0");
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
        }
    }
}
