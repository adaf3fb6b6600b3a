using System.IO; 
using Com.TeldeRen.WinRichCopy.Logger; 
 
namespace Com.TeldeRen.WinRichCopy.File
{ 
    public class FilePart 
    { 
        public FilePart(string source, string destination, int threadIndex) 
        { 
            SourceFile = source; 
            DestinationFile = destination; 
            ThreadIndex = threadIndex; 
        } 
 
         
        #region Sorgente/Destinazione 
 
        public string SourceFile; 

        public string DestinationFile; 
         
        /// <summary>
        /// Temporary name per part. Example: "b.bin" with ThreadIndex 2 gives "b.bin.wrfc2".
        /// </summary>
        public string TempFile {
            get
            {
                return this.DestinationFile + ".wrfc" + this.ThreadIndex;
            } 
        } 
 
        #endregion 
 
        #region Parametri di copia 
        public int ThreadIndex; 

        public long BufferSize; 

        /// <summary>
        /// Byte offset of the part in both the source and the destination. Together with PartLength
        /// it gives the range [StartPosition, StartPosition+PartLength).
        /// </summary>
        public long StartPosition; 

        public long PartLength; 
 
        #endregion 
    } 
}
