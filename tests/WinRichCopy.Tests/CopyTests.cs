using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using Com.TeldeRen.WinRichCopy.File;
using Xunit;

namespace Com.TeldeRen.WinRichCopy.Tests
{
    public class CopyTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "wrc-" + Guid.NewGuid().ToString("N"));

        public CopyTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string WriteFile(string name, byte[] bytes)
        {
            string path = Path.Combine(dir, name);
            System.IO.File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void CopyOverLongerDestinationGivesSourceBytes()
        {
            byte[] data = new byte[3 * 1024 * 1024 + 7];
            new Random(1).NextBytes(data);
            string source = WriteFile("source.bin", data);
            string destination = WriteFile("destination.bin", new byte[data.Length + 5000]);

            object result = null;
            ManualResetEvent completed = new ManualResetEvent(false);
            using (FileCopyManager manager = new FileCopyManager(source, destination))
            {
                manager.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
                {
                    result = e.Error ?? e.Result;
                    completed.Set();
                };
                manager.RunWorkerAsync();
                Assert.True(completed.WaitOne(TimeSpan.FromSeconds(60)));

                int pct = 0;
                StringBuilder ns = new StringBuilder();
                manager.GetStatus(ref pct, ref ns);
                Assert.Equal(100, pct);
            }
            Assert.IsType<string>(result);
            Assert.Equal(data, System.IO.File.ReadAllBytes(destination));
        }

        [Fact]
        public void CheckFindsEqualCopyAndFirstDifference()
        {
            string source = WriteFile("a.bin", new byte[] { 1, 2, 3, 4, 5, 6 });
            string copy = WriteFile("b.bin", new byte[] { 1, 2, 3, 4, 5, 6 });
            string other = WriteFile("c.bin", new byte[] { 1, 2, 3, 4, 9, 6 });

            Assert.Equal(FileReadWrite.ComputeMD5Hash(source), FileReadWrite.ComputeMD5Hash(copy));
            Assert.Equal(5, FileReadWrite.BinaryFileCompare(source, other));

            string missing = Path.Combine(dir, "missing.bin");
            Assert.Equal(string.Empty, FileReadWrite.ComputeMD5Hash(missing));
            Assert.Equal(0, FileReadWrite.BinaryFileCompare(source, missing));
        }
    }
}
