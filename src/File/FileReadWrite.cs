/*
 * Wraps one FileStream with two BufferedStream views, one for reads and one for writes, and offers
 * positioned reads and writes of byte arrays guarded by a per-instance ReaderWriterLockSlim. Each
 * call seeks to an absolute offset before its I/O, so it starts from its own offset rather than
 * wherever the previous call left the shared stream. Each write is also flushed before the call
 * returns. Static helpers hash a file with MD5 and compare two files byte by byte. Every member
 * except BinaryFileCompare is bracketed by DcLog begin and end entries.
 */
using System; 
using System.IO; 
using System.Threading;
using Com.TeldeRen.WinRichCopy.Logger; 
using System.Security.Cryptography;
 
namespace Com.TeldeRen.WinRichCopy.File
{
    public class FileReadWrite:IDisposable
    { 
        /// <summary>
        /// Both buffered streams wrap this one stream and so share its position, which is why every
        /// read and write seeks first.
        /// </summary>
        public FileStream fs = null; 
        public BufferedStream bufOutStream = null; 
        public BufferedStream bufInStream = null;

        /// <summary>
        /// Kept per instance: it orders calls on this object only, not calls made through other
        /// FileReadWrite objects open on the same file.
        /// </summary>
        private ReaderWriterLockSlim _sync = new ReaderWriterLockSlim();
     
        public FileReadWrite(string strFilePath, FileAccess access = FileAccess.ReadWrite) 
        { 
 
            int currID = DcLog.OpBeg(); 
            try 
            { 
                // Shared ReadWrite lets several workers open the same destination at once and write
                // their own ranges. A missing file throws; the copy creates the destination first.
                fs = new FileStream(strFilePath, FileMode.Open, access, FileShare.ReadWrite); 
 
                bufOutStream = new BufferedStream(fs); 
                bufInStream = new BufferedStream(fs); 
            } 
            catch (Exception ex) 
            { 
                DcLog.OpErr(currID, ex); 
                // Rethrown after logging, so callers such as FileCopyWorker see the failure.
                throw; 
            } 
            DcLog.OpEnd(currID); 
 
        }   
        #region IDisposable Members 

        public void Dispose() 
        { 
            int currID = DcLog.OpBeg(); 
            try 
            { 
                if (fs != null) 
                { 
                    // The output buffer is flushed first, so pending written bytes reach the file
                    // before the streams close.
                    bufOutStream.Flush(); 
                    bufOutStream.Close(); 
                    bufInStream.Close(); 
                    fs.Close(); 
                } 
            } 
            catch (Exception ex) 
            { 
                 DcLog.OpErr(currID,ex); 
                 // If flushing or closing fails, the underlying stream is still closed.
                 fs.Close(); 
            } 
            DcLog.OpEnd(currID); 
        } 

        #endregion 
 
        /// <summary>
        /// Returns null when start is negative. A failed read throws. At end of file the returned
        /// array holds only the bytes actually read, and is empty past the end.
        /// </summary>
        public byte[] ReadBytes(long start, int length) 
        {
            using (UtilitiesRWLSFile.Read(_sync))  
            { 
                int currID = DcLog.OpBeg(); 
                byte[] bytes = null; 
 
                if (start < 0) 
                { 
                    DcLog.OpTrace(currID, "start = " + start + " ."); 
 
                } 
                else 
                { 
                    // Sized to the request; e.g. a 4096-byte read starting 1000 bytes before end
                    // of file comes back as a 1000-byte array after the resize.
                    bytes = new byte[length]; 
                    try 
                    { 
                        bufInStream.Seek(start, SeekOrigin.Begin); 
                        int bytesRead = bufInStream.Read(bytes, 0, bytes.Length); 

                        DcLog.OpTrace(currID, "readed " + bytesRead + " bytes.");
                        Array.Resize(ref bytes, bytesRead);

                    } 
                    catch (Exception ex) 
                    { 
                        DcLog.OpErr(currID, ex); 
                        throw; 
                    } 
                } 
                DcLog.OpEnd(currID);

                return bytes;
            }
        } 

        /// <summary>
        /// Writes nothing when buf is null or start is negative, but still writes the begin and end
        /// log entries.
        /// </summary>
        public void WriteBytes(long start, byte[] buf) 
        {
            using (UtilitiesRWLSFile.Write(_sync)) 
            { 
                int currID = DcLog.OpBeg(); 
 
                if (buf != null && start >= 0) 
                { 
                    try 
                    { 
                        try 
                        { 
                            bufOutStream.Seek(start, SeekOrigin.Begin); 
                            bufOutStream.Write(buf, 0, buf.Length); 
                        } 
                        catch (Exception ex) 
                        { 
                            DcLog.OpErr(currID, ex); 
                            throw; 
                        } 
                    } 
                    finally 
                    { 
                        // Flushed in the finally, so the bytes leave the write buffer before the
                        // write lock is released, even when Write throws.
                        bufOutStream.Flush(); 
                    } 
                } 
 
                DcLog.OpEnd(currID); 
            } 
        }
 
        /// <summary>
        /// Computes the MD5 hash of the file at the given path
        /// </summary>
        /// <param name="FileNameAndPath">file name and path</param>
        /// <returns>The computed MD5 hash as a Base64 string</returns>
        public static string ComputeMD5Hash(string FileNameAndPath)
        {
            int currOP = DcLog.OpBeg();
            // Stays empty when opening or hashing fails. The failure is only logged, so callers
            // get an empty string rather than an exception.
            string computedHash = string.Empty;
            FileStream fileStream = null; 
            try 
            { 
                // Opened for Read with shared ReadWrite so the hash can be taken while other
                // handles are open.
                fileStream = new FileStream(FileNameAndPath, FileMode.Open ,FileAccess.Read, FileShare.ReadWrite); 
                // The overload disposes the stream it is given, so the Close in the finally acts
                // on an already closed stream.
                computedHash = ComputeMD5Hash(fileStream);
            } 
            catch (Exception ex) 
            { 
                DcLog.OpErr(ex);
            } 
            finally 
            { 
                if (fileStream!=null) 
                    fileStream.Close(); 
            } 
            DcLog.OpTrace(currOP, FileNameAndPath + " MD5Hash:[" + computedHash + "]");
            DcLog.OpEnd(currOP);


            return computedHash;

        }

        /// <summary>
        /// Computes the MD5 hash of the given file stream
        /// </summary>
        /// <param name="fs">the file to hash</param>
        /// <returns>The computed MD5 hash as a Base64 string</returns>
        public static string ComputeMD5Hash(FileStream fs)
        {
            int currOP = DcLog.OpBeg();
            string computedHash = string.Empty; 
            try 
            { 
                // Disposes the caller's stream whether hashing succeeds or fails, so the stream
                // cannot be used afterwards.
                using (fs)
                {
                    // Hashes from the stream's current position to its end. The 16-byte MD5 digest
                    // becomes a 24-character Base64 string.
                    computedHash = Convert.ToBase64String(new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(fs));
                }
            }
            catch (Exception ex)
            {
                DcLog.OpErr( ex);
            }

            DcLog.OpTrace(currOP, fs.Name + " MD5Hash:[" + computedHash + "]");
            DcLog.OpEnd(currOP);

            return computedHash;
        }


        /// <summary>
        /// Returns -1 when the files are identical, 0 when either file is not found, and otherwise
        /// the destination's position just after the first differing byte. Example: source "ABC"
        /// against destination "ABX" differs on the third read and gives 3. Source "ABC" against
        /// destination "AB" gives 2, because a read at end of file returns -1 without moving the
        /// position.
        /// </summary>
        public static long BinaryFileCompare(string source, string destination)
        {
            long retValue = -1;
            
            int sourceByte = 0;
            int destinationByte = 0;

            FileStream sourceStream=null;
            FileStream destinationStream = null;

            try
            {
                // Only FileNotFoundException is handled here; any other failure to open the source
                // propagates out of the method.
                sourceStream = new FileStream(source, FileMode.Open, FileAccess.Read);
            }
            catch (FileNotFoundException fnfe)
            {
                DcLog.OpErr( fnfe);
                System.Console.WriteLine(fnfe.Message);
                retValue = 0;
            }

            try
            {
                destinationStream = new FileStream(destination, FileMode.Open, FileAccess.Read);
            }
            catch (FileNotFoundException fnfe)
            {
                DcLog.OpErr(fnfe);
                System.Console.WriteLine(fnfe.Message);
                retValue = 0;
            }
            catch
            {
                // Closes the already opened source before rethrowing any other failure to open the
                // destination.
                if (sourceStream != null)
                    sourceStream.Close();
                throw;
            }

            try
            {
                // When a file is missing, one stream stays null and the comparison is skipped,
                // leaving the 0 set above.
                if (sourceStream != null && destinationStream != null)
                {

                    do //byte by byte comparison until they are not equal or until EOF (-1)
                    {
                        sourceByte = sourceStream.ReadByte();
                        destinationByte = destinationStream.ReadByte();
                    }
                    while ((sourceByte == destinationByte) && (sourceByte != -1 && destinationByte != -1));

                    // A shorter file shows up as a mismatch against -1, since equal bytes can only
                    // end the loop when both streams end together.
                    if (sourceByte != destinationByte)
                    {
                        retValue = destinationStream.Position;
                        System.Console.WriteLine("Files differ at position [" + retValue + "]");
                    }
                    else
                    {
                        System.Console.WriteLine("Files are the same.");
                    }
                } 
            }
            catch (IOException ioe)
            {
                DcLog.OpErr( ioe);
                System.Console.WriteLine(ioe.Message);
            }
            finally
            {
                //Always close, if they change the code, make sure it always closes.
                if (sourceStream != null)
                {
                    sourceStream.Close(); 
                }

                if (destinationStream != null)
                {
                    destinationStream.Close();
                }
            }

            return retValue;
        }


    }
}
