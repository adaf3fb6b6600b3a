/*
 * A single-file copy window: the user picks a source file and a destination folder, Start hands
 * both paths to a FileCopyManager that runs in the background, and its ProgressChanged and
 * RunWorkerCompleted events drive the progress bar, tooltip and status box through UpdateProgress.
 * The Worker field is the shared state: it is non-null only while a copy runs, and EnableStart
 * reads it to keep Start disabled until WorkerCompleted clears it. The MD5 button compares the two
 * files' hashes on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Com.TeldeRen.WinRichCopy.File;
using Com.TeldeRen.WinRichCopy.Utilities;


namespace Com.TeldeRen.WinRichCopy
{
    public partial class WinRichCopy : Form
    {
        /// <summary>
        /// Set in buttonStart_Click and reset to null in WorkerCompleted, so null means no copy is
        /// running.
        /// </summary>
        private FileCopyManager Worker;
        /// <summary>
        /// One ToolTip per control, created on first use by GetTooltip and then reused.
        /// </summary>
        protected Dictionary<Control, ToolTip> ToolTipsDic = new Dictionary<Control, ToolTip>();

        public WinRichCopy()
        {
            InitializeComponent();
            // Run once here so the buttons start disabled, because both path boxes are empty.
            EnableStart();
        }

        /// <summary>
        /// Destination browsing needs a source, because the destination name is taken from it;
        /// Start and MD5 also need an existing, non-empty source file, and Start no running copy.
        /// </summary>
        private void EnableStart()
        {
            this.buttonStart.Enabled = false;
            this.buttonDestination.Enabled = false;
            this.buttonCheckMD5Hash.Enabled = false;
            if (!string.IsNullOrEmpty(this.textBoxSource.Text))
            {
                this.buttonDestination.Enabled = true;
            }
            if (!string.IsNullOrEmpty(this.textBoxSource.Text) && !string.IsNullOrEmpty(this.textBoxDestination.Text))
            {
                FileInfo src = new FileInfo(this.textBoxSource.Text);
                if (src.Exists && src.Length > 0)
                {
                    // A running copy keeps Start disabled even when both paths are valid; MD5
                    // stays available.
                    this.buttonStart.Enabled = this.Worker == null;
                    this.buttonCheckMD5Hash.Enabled = true;
                }
            }
        }

        private void buttonSource_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Title = "Select a source file";
            openFileDialog1.Multiselect = false;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string fileName = openFileDialog1.FileName;
                if (System.IO.File.Exists(fileName))
                {
                    FileInfo src = new FileInfo(fileName);
                    this.textBoxSource.Text = src.FullName;
                    // The destination is cleared because its file name was built from the previous
                    // source, which forces the user to browse for the folder again.
                    this.textBoxDestination.Text = "";
                }
            }
            // Runs even when the dialog is cancelled, so button states always match the text
            // boxes.
            EnableStart();
        }

        private void buttonDestination_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            folderBrowserDialog1.Description = "Select a destination folder";
            FileInfo src = new FileInfo(this.textBoxSource.Text);
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                string folderName = folderBrowserDialog1.SelectedPath;
                if (Directory.Exists(folderName))
                {
                    DirectoryInfo destDir = new DirectoryInfo(folderName);
                    // The copy keeps the source file name, e.g. source C:\a\report.txt and folder
                    // D:\backup give D:\backup\report.txt.
                    FileInfo dest = new FileInfo(destDir.FullName + "\\" + src.Name);
                    this.textBoxDestination.Text = dest.FullName;
                }
            }
            EnableStart();
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // Disabled at once so a second click cannot start another copy before the Worker field
            // is set.
            this.buttonStart.Enabled = false;
            StringBuilder ns = new StringBuilder();
            ns.AppendLine("Start copy");
            ns.AppendLine("File:" + this.textBoxSource.Text);
            ns.AppendLine("To   :" + this.textBoxDestination.Text);
            this.textBoxNotification.Text = ns.ToString();
            progressBarProcess.Value = 1;
            progressBarProcess.Minimum = 0;
            progressBarProcess.Maximum = 100;
            progressBarProcess.Step = 1;
            Worker = new FileCopyManager(this.textBoxSource.Text, this.textBoxDestination.Text);
            // Both handlers are attached before RunWorkerAsync so no progress report or completion
            // is missed.
            Worker.ProgressChanged += new ProgressChangedEventHandler(ProgressChanged);
            Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerCompleted);
            Worker.RunWorkerAsync();
            int pct = 0;
            ns = new StringBuilder();
            // Shows an initial status right away instead of waiting for the first progress event.
            Worker.GetStatus(ref pct, ref ns);
            this.UpdateProgress(pct, ns.ToString(), Worker.StartTime);
        }

        // this event handler will be called when the worker is finished doing its job
        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            FileCopyManager worker = (FileCopyManager)sender;
            StringBuilder ns = new StringBuilder();
            int pct = 0;
            if (e.Cancelled)
            {
                ns.AppendLine("You cancelled!");
            }
            else if (e.Error != null)
            {
                ns.AppendLine("Worker exception: " + e.Error.ToString());
            }
            else
            {
                ns.AppendLine("Result - " + e.Result);
            }
            // The worker's own status is appended after the result line from the completion event.
            worker.GetStatus(ref pct, ref ns);
            this.UpdateProgress(pct, ns.ToString(), worker.StartTime);
            Worker.Dispose();
            // Must be null before EnableStart, which enables Start only when Worker is null.
            Worker = null;
            EnableStart();
        }

        /// <summary>
        /// Interface progress bar updated by actual progress percentage passed within event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // pass current progress percentage (already calculated in the worker)
            // pass message (passed in via ReportProgress) as "user state"
            FileCopyManager worker = (FileCopyManager)sender;
            // UserState is cast to string, so progress reports must pass a string message or null.
            this.UpdateProgress(e.ProgressPercentage, (string)e.UserState, worker.StartTime);
            this.Refresh();
        }

        private void UpdateProgress(int progressPct, string msg, DateTime start)
        {
            // ProgressBar throws ArgumentOutOfRangeException for values outside Minimum..Maximum
            // (0..100 once Start has set them).
            this.progressBarProcess.Value = progressPct;
            TimeSpan elapsed = DateTime.Now - start;
            long ticks = 0;
            if (this.progressBarProcess.Value > 0)
            {
                // Remaining time assumes a steady rate: 25% after 10 s gives 75 × (10 s / 25) = 30
                // s. The tick division is integer and truncates.
                ticks = (100 - this.progressBarProcess.Value) * (elapsed.Ticks / this.progressBarProcess.Value);
            }
            else
            {
                // At 0% there is nothing to divide by, so the estimate is 100 times the elapsed
                // time.
                ticks = (100 - this.progressBarProcess.Value) * (elapsed.Ticks);
            }
            StringBuilder tip = new StringBuilder();
            tip.AppendLine("     Progress " + this.progressBarProcess.Value + "%. ");
            // At 100% ticks is 0, so only the elapsed time is shown.
            if (ticks > 0)
            {
                TimeSpan remaining = new TimeSpan(ticks);
                tip.AppendLine("     Remaining time " + Format.FormatTimeSpanMin(remaining) + ".");
            }
            tip.AppendLine("     Elapsed time " + Format.FormatTimeSpanMin(elapsed) + ".");
            // The same text goes into the tooltip and, below, into the status box.
            SetToolTip(this.progressBarProcess, tip.ToString());

            StringBuilder ns = new StringBuilder();
            ns.AppendLine("Status:");
            ns.AppendLine(tip.ToString());
            ns.AppendLine(msg);
            this.textBoxNotification.Text = ns.ToString();
            this.Refresh();
        }

        public ToolTip GetTooltip(Control userControl)
        {
            // Creating a ToolTip only on first use stops every progress update from adding a new
            // one.
            if (!this.ToolTipsDic.ContainsKey(userControl))
            {
                ToolTip toolTip1 = new ToolTip();
                this.ToolTipsDic.Add(userControl, toolTip1);
            }
            ToolTip thisToolTip = this.ToolTipsDic[userControl];
            // The delays are reapplied on every call, including for cached tooltips.
            thisToolTip.AutoPopDelay = 50000;
            thisToolTip.InitialDelay = 100;
            thisToolTip.ReshowDelay = 500;
            thisToolTip.ShowAlways = true;
            return thisToolTip;
        }
        public void SetToolTip(Control userControl, string message)
        {
            ToolTip thisToolTip = GetTooltip(userControl);
            thisToolTip.SetToolTip(userControl, message);
        }

        /// <summary>
        /// Runs synchronously on the UI thread, so the window does not respond while both files are
        /// hashed.
        /// </summary>
        private void buttonCheckMD5Hash_Click(object sender, EventArgs e)
        {
            StringBuilder ns = new StringBuilder();
            DateTime start = DateTime.Now;
            ns.AppendLine("CheckMD5");
            ns.AppendLine("____________________");
            // Passing 0 resets the progress bar and shows the heading before the slow hashing
            // starts.
            this.UpdateProgress(0, ns.ToString(), start);
            try
            {
                string md5Src = FileReadWrite.ComputeMD5Hash(this.textBoxSource.Text);
                string md5Dest = FileReadWrite.ComputeMD5Hash(this.textBoxDestination.Text);
                if (md5Src.Equals(md5Dest))
                {
                    ns.AppendLine("MD5Hash Equal:");
                    ns.AppendLine("         source [" + md5Src + "]");
                    ns.AppendLine("         dest    [" + md5Dest + "]");
                }
                else
                {
                    // Only when the hashes differ is a byte-by-byte compare run to report where
                    // the files diverge.
                    long position = FileReadWrite.BinaryFileCompare(this.textBoxSource.Text, this.textBoxDestination.Text);
                    ns.AppendLine("MD5Hash Difference:");
                    ns.AppendLine("         source [" + md5Src + "]");
                    ns.AppendLine("         dest   [" + md5Dest + "]");
                    ns.AppendLine("Difference in position   [" + position + "]");
                }
            }
            catch (Exception error)
            {
                // Any failure, such as an unreadable destination, is written to the status box
                // instead of being raised.
                ns.AppendLine(error.Message);
                ns.AppendLine(error.StackTrace);
            }
            // The same start time is used so the elapsed time covers both hash computations.
            this.UpdateProgress(0, ns.ToString(), start);
        }
    }
}
