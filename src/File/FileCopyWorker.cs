/*
 * Copies one byte range of a source file into the same offsets of a destination file, as a
 * thread-pool work item that can run beside other workers copying other ranges. ThreadPoolCallback
 * opens its own FileReadWrite on each file, then reads and writes the range in chunks of
 * Item.BufferSize. After each chunk it advances CurrentPosition and raises Progress, so listeners
 * can read ProgressPct. Whether it succeeds or fails, it then marks Finished, disposes both
 * handles and sets DoneEvent for whoever waits on the worker. StopThread acts on the thread that
 * calls it and also sets DoneEvent.
 */
using System;
using System.IO;
using System.Threading;
 
using Com.TeldeRen.WinRichCopy.Logger; 
 
 
namespace Com.TeldeRen.WinRichCopy.File
{ 
    public class FileCopyWorker
    {
        /// <summary>
        /// Raised on the worker thread after every chunk, and once more after DoneEvent is set; the
        /// argument passed is this worker.
        /// </summary>
        public event ProgressEvHandler Progress; 
 
        public FilePart Item; 
        public DateTime StartTime=DateTime.Now; 
        /// <summary>
        /// Absolute offset, in both files, of the next byte to copy. It starts at
        /// Item.StartPosition and grows by each chunk written, and ProgressPct reads it while the
        /// copy runs.
        /// </summary>
        private long CurrentPosition; 
        public bool Finished; 
        /// <summary>
        /// Supplied by the creator and set when the copy ends, fails or is stopped, so a waiter can
        /// learn when this range is done.
        /// </summary>
        public ManualResetEvent DoneEvent; 

        /// <summary>
        /// Share of the part copied so far, as a whole percent. Example: StartPosition 1000,
        /// PartLength 500, CurrentPosition 1250 gives 50. A zero PartLength gives 0.
        /// </summary>
        public int ProgressPct
        {
            get
            {
                int ret = 0;
                if (this.Item != null)
                {
                    double pos = this.CurrentPosition - this.Item.StartPosition;
                    double len = this.Item.PartLength;

                    double pct = ((pos / len) * 100.0);

                    // A zero PartLength with no bytes copied gives 0/0, which is NaN here.
                    if (pct < 0 || double.IsNaN(pct))
                    {
                        pct = 0;
                    }

                    // The cast truncates toward zero, so 49.9 reports 49.
                    ret = (int)pct;
                }


                return ret;
            }
        }
       

        #region Constractors 
 
        public FileCopyWorker(FilePart item, ManualResetEvent doneEvent) 
        { 
            this.Item = item; 
            this.DoneEvent = doneEvent; 
 
        } 
 
        #endregion 
 
        #region Progress - Thread Safe 
 
        public delegate void ProgressEvHandler(object threadObj); 
 
        /// <summary>
        /// The delegate is copied to a local first, so a handler removed on another thread between
        /// the null check and the call cannot cause a null invocation.
        /// </summary>
        public void OnProgress(object threadObj) 
        { 
            ProgressEvHandler handler = this.Progress; 
            if (handler != null) 
                handler(threadObj); 
        } 
 
        #endregion 
 
        /// <summary>
        /// Takes an object so it can be queued as a WaitCallback; threadContext is not used. A null
        /// Item skips the copy but still sets Finished and DoneEvent.
        /// </summary>
        public void ThreadPoolCallback(Object threadContext)
        { 
            FileReadWrite frwDestination=null; 
            FileReadWrite frwSource=null; 
  
            try 
            { 
 
                int currID; 
                 
                this.StartTime = DateTime.Now; 
                if (this.Item != null) 
                { 
 
                    frwSource = new FileReadWrite(this.Item.SourceFile, FileAccess.Read); 
                    // The destination is opened with the default ReadWrite access and must already
                    // exist. If either open throws, the outer catch logs it and the finally still
                    // signals completion.
                    frwDestination =new FileReadWrite(this.Item.DestinationFile); 

 
                    CurrentPosition = this.Item.StartPosition; 
                    // Starts as a full chunk, e.g. BufferSize 65536 gives 65536-byte reads until
                    // the shortened last one.
                    int bytesToRead = (int)Item.BufferSize; 
                    try 
                    { 

                        // Loops until the whole part is copied, or until a read past the end of a
                        // shorter source returns an empty buffer.
                        while (CurrentPosition < this.Item.StartPosition + this.Item.PartLength) 
                        { 
                            if (CurrentPosition < this.Item.StartPosition) 
                            { 
                                currID = DcLog.OpBeg(); 
                                DcLog.OpTrace(currID, "CurrentPosition=" + CurrentPosition); 
                            } 
                            long nextPosition = CurrentPosition - this.Item.StartPosition; 
 
                            // Shrinks the last read so it does not run past the end of the part.
                            // Example: PartLength 10, BufferSize 4, offset 8 reads 2 bytes.
                            if (this.Item.PartLength - nextPosition < this.Item.BufferSize) 
                            { 
                                bytesToRead = (int)(this.Item.PartLength - nextPosition); 
                            } 
 
                            byte[] byteBuffer = frwSource.ReadBytes(CurrentPosition, bytesToRead); 
 
                            if (byteBuffer != null) 
                            { 
                                // Written at the same absolute offset it was read from, so parts
                                // copied by different workers land in their own ranges of the
                                // destination.
                                frwDestination.WriteBytes(CurrentPosition, byteBuffer); 

                                if (byteBuffer.Length > 0) 
                                    CurrentPosition += byteBuffer.Length; 
                                else 
                                    break; 
                            } 
                            byteBuffer = null; 
                             
                            this.OnProgress(this); 
                        } 
                    } 
                    catch (Exception ex) 
                    { 
                        // A read or write failure ends the loop here. The worker still completes
                        // through the finally, so a failed part shows up only in the log.
                        currID = DcLog.OpBeg(); 
 
                        string msg = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString("000") + "  Generation of " + this.Item.ToString() + " FAILED!"; 
                        DcLog.OpErr(currID, msg, ex); 
                    } 
                } 
            } 
            catch (Exception ex) 
            { 
                // Logging is wrapped so that a failure while reporting cannot escape the callback.
                try 
                { 
                    int currID = DcLog.OpBeg(); 
 
                    string msg = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString("000") + "  Generation of " + this.Item.ToString() + " FAILED!"; 
                    DcLog.OpErr(currID, msg, ex); 
                } 
                catch  
                { 
                
                } 
 
 
            } 
            finally 
            { 
                // Set before the handles are closed and DoneEvent is set, so Finished is already
                // true when a waiter wakes.
                this.Finished = true; 
                try 
                { 
                    if (frwSource != null) 
                        frwSource.Dispose(); 
                    if (frwDestination != null) 
                        frwDestination.Dispose(); 
                } 
                catch 
                { 
                
                } 
 
                // Set only after both handles are disposed, so the destination is flushed and
                // closed by the time waiters continue.
                this.DoneEvent.Set(); 
            } 
            // Runs after DoneEvent, so a listener may still be handling this last report after
            // waiters have moved on.
            this.OnProgress(this); 
        } 
 
        /// <summary>
        /// Inspects Thread.CurrentThread, the thread calling this method. If it is blocked in a
        /// wait, sleep or join it is interrupted; otherwise, unless an abort is already requested,
        /// it is aborted.
        /// </summary>
        public void StopThread() 
        { 
            int currID = DcLog.OpBeg(); 
            try 
            { 
                Thread currThread = Thread.CurrentThread; 

                if (currThread != null) 
                {
                    if ((currThread.ThreadState & System.Threading.ThreadState.WaitSleepJoin) > 0)
                    {
                        DcLog.OpTrace(currID, "Thread " + this.Item.ThreadIndex + " Send Interrupt sugnal.");
                        currThread.Interrupt(); 
                    }
                    else if ((currThread.ThreadState & System.Threading.ThreadState.AbortRequested) <= 0)
                    {
                        DcLog.OpTrace(currID, "Thread " + this.Item.ThreadIndex + " Send Abort sugnal.");
                        currThread.Abort();
                    }

                    DcLog.OpTrace(currID, "Thread " + this.Item.ThreadIndex +" State: " + currThread.ThreadState.ToString());

                    // Set here as well as in ThreadPoolCallback, so a waiter on this worker is
                    // released after a stop.
                    this.DoneEvent.Set();
                }
                 
            } 
            catch (Exception ex) 
            { 
                DcLog.OpErr(ex); 
            } 
            DcLog.OpEnd(currID); 
        } 
    } 
     
}
