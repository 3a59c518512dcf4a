using System;
using System.IO;

namespace SafConfig.Tests
{
    /// <summary>
    /// A new folder under the system's temporary folder, deleted with all it holds on Dispose.
    /// </summary>
    public sealed class TempFolder : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SafConfigTests_" + Guid.NewGuid().ToString("N"));

        public TempFolder()
        {
            Directory.CreateDirectory(Path);
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }
}
