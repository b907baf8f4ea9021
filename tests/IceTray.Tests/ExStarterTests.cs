using System;
using System.IO;
using System.Threading;
using IceTray.Files;
using Xunit;

namespace IceTray.Tests
{
    public class ExStarterTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "icetray-run-" + Guid.NewGuid().ToString("N"));

        public ExStarterTests() { Directory.CreateDirectory(dir); }

        public void Dispose()
        {
            ExStarter.MyRemove(".sh");
            Directory.Delete(dir, true);
        }

        [Fact]
        public void RunStartsTheProgramRegisteredForTheExtensionWithTheFile()
        {
            // パス設定 registers /bin/sh for .sh: started with the source, sh runs it.
            string marker = Path.Combine(dir, "started.txt");
            string source = Path.Combine(dir, "source file.sh");
            File.WriteAllText(source, "echo \"$0\" > '" + marker + "'\n");
            ExStarter.MyAdd(".sh", "/bin/sh");

            IceWatch.FileRunAndWatch(source);

            for (int i = 0; i < 100 && !File.Exists(marker); i++) Thread.Sleep(50);
            Thread.Sleep(100);
            Assert.Equal(source, File.ReadAllText(marker).Trim());
        }
    }
}
