using System;
using System.Threading;

namespace Com.TeldeRen.WinRichCopy.File
{
    /// <summary>
    /// Enters a ReaderWriterLockSlim for the length of a using block:
    /// using (UtilitiesRWLSFile.Read(_sync)) { ... } holds the read lock until the block ends.
    /// </summary>
    public static class UtilitiesRWLSFile
    {
        public static IDisposable Read(ReaderWriterLockSlim sync)
        {
            sync.EnterReadLock();
            return new Releaser(sync.ExitReadLock);
        }

        public static IDisposable Write(ReaderWriterLockSlim sync)
        {
            sync.EnterWriteLock();
            return new Releaser(sync.ExitWriteLock);
        }

        private class Releaser : IDisposable
        {
            private readonly Action exit;

            public Releaser(Action exit)
            {
                this.exit = exit;
            }

            public void Dispose()
            {
                exit();
            }
        }
    }
}
