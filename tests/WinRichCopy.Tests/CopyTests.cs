/*
 * Exercises FileCopyManager, the WinRichCopy form's Start button and the FileReadWrite check
 * helpers against real files. Each test instance works in its own temporary directory, made in the
 * constructor and deleted with its contents in Dispose. Copies run through RunCopy, which blocks
 * until the completion event hands back the result text or the error.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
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
            // 3 MiB + 7 = 3145735 bytes split into four parts of 786433, 786433, 786433 and 786436
            // bytes, so the last part takes the 3-byte remainder.
            byte[] data = new byte[3 * 1024 * 1024 + 7];
            new Random(1).NextBytes(data);
            string source = WriteFile("source.bin", data);
            // The destination is 5000 bytes longer than the source, so the final byte compare only
            // passes if its tail is cut off.
            string destination = WriteFile("destination.bin", new byte[data.Length + 5000]);

            using (FileCopyManager manager = new FileCopyManager(source, destination))
            {
                Assert.Equal("4 of 4 parts copied", RunCopy(manager));

                int pct = 0;
                StringBuilder ns = new StringBuilder();
                manager.GetStatus(ref pct, ref ns);
                Assert.Equal(100, pct);
            }
            Assert.Equal(data, System.IO.File.ReadAllBytes(destination));

            // A source that another program reads, shutting out writers, copies as well.
            using (new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // A holder sharing only reads makes any open that asks for write access fail, so
                // this checks that the copy reads the source without it.
                Assert.Equal("4 of 4 parts copied", RunCopy(new FileCopyManager(source, destination)));
            }
        }

        [Fact]
        public void CopyCountsOnlyPartsReadFromTheSource()
        {
            byte[] data = new byte[4096];
            new Random(2).NextBytes(data);
            string source = WriteFile("source.bin", data);
            string destination = Path.Combine(dir, "destination.bin");

            // The source shrinks after Start: part 2 is cut short and part 3 has nothing left.
            FileCopyManager manager = new FileCopyManager(source, destination);
            // Parts were fixed at 1024 bytes each from the original 4096; after shrinking to 2500,
            // parts 0 and 1 are whole, part 2 gets only 452 bytes and part 3 none, so two reach
            // 100%.
            System.IO.File.WriteAllBytes(source, data.Take(2500).ToArray());
            Assert.Equal("2 of 4 parts copied", RunCopy(manager));
            // Only the surviving 2500 bytes are compared, because the destination was sized to the
            // length read at construction.
            Assert.Equal(data.Take(2500), System.IO.File.ReadAllBytes(destination).Take(2500));

            // A source deleted after Start is not created again.
            manager = new FileCopyManager(source, destination);
            System.IO.File.Delete(source);
            Assert.Equal("0 of 4 parts copied", RunCopy(manager));
            Assert.False(System.IO.File.Exists(source));
        }

        [Fact]
        public void StartStaysOffWhileACopyRuns()
        {
            string source = WriteFile("source.bin", new byte[8 * 1024 * 1024]);
            // Creating a form installs a Windows Forms synchronization context on this thread, so
            // the saved one is restored in finally.
            SynchronizationContext context = SynchronizationContext.Current;
            try
            {
                using (WinRichCopy form = new WinRichCopy())
                {
                    form.Show();
                    form.Controls.Find("textBoxSource", true)[0].Text = source;
                    form.Controls.Find("textBoxDestination", true)[0].Text = Path.Combine(dir, "copy.bin");
                    Button start = (Button)form.Controls.Find("buttonStart", true)[0];
                    MethodInfo enableStart = typeof(WinRichCopy).GetMethod("EnableStart", BindingFlags.NonPublic | BindingFlags.Instance);
                    FieldInfo worker = typeof(WinRichCopy).GetField("Worker", BindingFlags.NonPublic | BindingFlags.Instance);
                    enableStart.Invoke(form, null);
                    start.PerformClick();

                    // What a source Browse does after its dialog, while the copy's completion
                    // waits on the form's message queue.
                    enableStart.Invoke(form, null);
                    // Calling EnableStart again while the copy runs must not turn Start back on.
                    Assert.False(start.Enabled);

                    DateTime until = DateTime.Now.AddSeconds(60);
                    // Pump messages for up to 60 seconds so the copy's completion, posted to the
                    // form, can run and clear Worker.
                    while (worker.GetValue(form) != null && DateTime.Now < until)
                        Application.DoEvents();
                    Assert.True(start.Enabled);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        private static object RunCopy(FileCopyManager manager)
        {
            object result = null;
            ManualResetEvent completed = new ManualResetEvent(false);
            manager.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
            {
                // Returning the error in place of the result makes a failing copy show up in the
                // assertion.
                result = e.Error ?? e.Result;
                completed.Set();
            };
            manager.RunWorkerAsync();
            // The 60-second bound turns a hung copy into a failure instead of a blocked test.
            Assert.True(completed.WaitOne(TimeSpan.FromSeconds(60)));
            return result;
        }

        [Fact]
        public void CheckFindsEqualCopyAndFirstDifference()
        {
            string source = WriteFile("a.bin", new byte[] { 1, 2, 3, 4, 5, 6 });
            string copy = WriteFile("b.bin", new byte[] { 1, 2, 3, 4, 5, 6 });
            string other = WriteFile("c.bin", new byte[] { 1, 2, 3, 4, 9, 6 });

            Assert.Equal(FileReadWrite.ComputeMD5Hash(source), FileReadWrite.ComputeMD5Hash(copy));
            // Index 4 holds 5 in one file and 9 in the other, and 5 is its 1-based position.
            Assert.Equal(5, FileReadWrite.BinaryFileCompare(source, other));

            // Another program reading the source and shutting out writers does not stop the check.
            using (new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Equal(FileReadWrite.ComputeMD5Hash(copy), FileReadWrite.ComputeMD5Hash(source));
                Assert.Equal(5, FileReadWrite.BinaryFileCompare(source, other));
            }

            string missing = Path.Combine(dir, "missing.bin");
            // A missing file gives an empty hash and a compare result of 0 instead of an
            // exception.
            Assert.Equal(string.Empty, FileReadWrite.ComputeMD5Hash(missing));
            Assert.Equal(0, FileReadWrite.BinaryFileCompare(source, missing));
        }
    }
}
