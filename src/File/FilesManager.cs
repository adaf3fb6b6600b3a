using System.IO; 
using System.Management; 
using Microsoft.Win32; 
using Com.TeldeRen.WinRichCopy.Logger; 

namespace Com.TeldeRen.WinRichCopy.File
{
    class FilesManager
    {
    }
}
