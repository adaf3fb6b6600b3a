using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO; 
using System.Text;
using System.Threading;
using Com.TeldeRen.WinRichCopy.Logger; 

namespace Com.TeldeRen.WinRichCopy.File
{
    /// <summary>
    /// Copies one file by splitting it into FileParts, each copied by a FileCopyWorker on the
    /// thread pool. Progress and the final result reach the caller through the BackgroundWorker
    /// events.
    /// </summary>
    public class FileCopyManager : BackgroundWorker
    {
        private const int PartCount = 4;
        private const long BufferSize = 1024 * 1024;

        public DateTime StartTime = DateTime.Now;

        private readonly string SourceFile;
        private readonly string DestinationFile;
        private readonly long SourceLength;
        private readonly List<FileCopyWorker> Workers = new List<FileCopyWorker>();

        /// <summary>
        /// Splits the source into at most PartCount parts covering [0, length) with no gap; the
        /// last part takes the remainder. Example: 10 bytes give parts of 2, 2, 2 and 4 bytes.
        /// </summary>
        public FileCopyManager(string source, string destination)
        {
            this.SourceFile = source;
            this.DestinationFile = destination;
            this.WorkerReportsProgress = true;

            long length = this.SourceLength = new FileInfo(source).Length;
            int parts = (int)Math.Min(PartCount, length);
            for (int i = 0; i < parts; i++)
            {
                FilePart part = new FilePart(source, destination, i);
                part.BufferSize = BufferSize;
                part.StartPosition = i * (length / parts);
                part.PartLength = (i == parts - 1) ? length - part.StartPosition : length / parts;

                FileCopyWorker worker = new FileCopyWorker(part, new ManualResetEvent(false));
                worker.Progress += new FileCopyWorker.ProgressEvHandler(WorkerProgress);
                this.Workers.Add(worker);
            }
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            int currID = DcLog.OpBeg();
            // An older, longer destination must not keep its tail.
            using (FileStream fs = new FileStream(this.DestinationFile, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
            {
                fs.SetLength(this.SourceLength);
            }

            foreach (FileCopyWorker worker in this.Workers)
            {
                ThreadPool.QueueUserWorkItem(worker.ThreadPoolCallback);
            }
            foreach (FileCopyWorker worker in this.Workers)
            {
                worker.DoneEvent.WaitOne();
            }

            int copied = 0;
            foreach (FileCopyWorker worker in this.Workers)
            {
                if (worker.ProgressPct == 100)
                    copied++;
            }
            e.Result = copied + " of " + this.Workers.Count + " parts copied";
            DcLog.OpTrace(currID, this.SourceFile + " -> " + this.DestinationFile + ": " + e.Result);
            DcLog.OpEnd(currID);
        }

        /// <summary>
        /// A worker reports once more after it has finished, when the work may have ended and
        /// ReportProgress would throw, so only unfinished workers are forwarded.
        /// </summary>
        private void WorkerProgress(object threadObj)
        {
            FileCopyWorker worker = (FileCopyWorker)threadObj;
            if (worker.Finished)
                return;

            int pct = 0;
            StringBuilder ns = new StringBuilder();
            GetStatus(ref pct, ref ns);
            this.ReportProgress(pct, ns.ToString());
        }

        /// <summary>
        /// pct is the overall percent, the parts weighted by their length; one line per part is
        /// appended to ns.
        /// </summary>
        public void GetStatus(ref int pct, ref StringBuilder ns)
        {
            long total = 0;
            long done = 0;
            foreach (FileCopyWorker worker in this.Workers)
            {
                int partPct = worker.ProgressPct;
                total += worker.Item.PartLength;
                done += worker.Item.PartLength * partPct;
                ns.AppendLine("Part " + worker.Item.ThreadIndex + ": " + partPct + "%");
            }
            pct = (total > 0) ? (int)(done / total) : 0;
        }
    }
}
