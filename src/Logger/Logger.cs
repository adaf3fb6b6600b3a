/*
 * Traces nested operations to log4net. Each OpBeg captures the caller's stack into an Operation,
 * stores it under a new integer ID and writes a begin entry. Later OpTrace, OpErr and OpEnd calls
 * with that ID format their messages from the stored stack and start time. Entries are indented
 * one dash per consecutive frame in this program's namespace, name the calling method and report
 * time elapsed since OpBeg. The registry and ID counter live in a lazily created DcLog singleton
 * guarded by one static lock, and an ID used after OpEnd is reported to the console and ignored.
 */
using System; 
using System.Collections.Generic; 
using System.Text; 
using System.Reflection; 
using System.Diagnostics; 
using log4net.Config; 
using log4net; 
using Com.TeldeRen.WinRichCopy.Utilities; 
 
namespace Com.TeldeRen.WinRichCopy.Logger
{ 
    /// <summary>
    /// Holds what OpBeg captured for one ID. Frame 0 of CallStack is DcLog.OpBeg itself, so the
    /// caller is frame 1, or frame 2 when the call came through another DcLog method.
    /// </summary>
    public class Operation 
    { 
        public int ID; 
        public System.Diagnostics.StackFrame[] CallStack; 
        public DateTime BeginTime;
         
        /// <summary>
        /// Builds one dash per level, e.g. level 2 gives "--"; the begin, end, trace and error
        /// messages all use it as their indent.
        /// </summary>
        public string getLeadSpaces() 
        { 
            string strLeadingSpaces = ""; 
            int MethodLevel = this.MethodLevel(); 
 
            for (int i = 0; i < MethodLevel; i++) 
            { 
                strLeadingSpaces += "-"; 
            } 
            return strLeadingSpaces; 
        } 
 
        /// <summary>
        /// Counts consecutive frames above the first whose type namespace is this program's. It
        /// stops at the first frame that does not match.
        /// </summary>
        private int MethodLevel() 
        { 
            int level = 0; 
 
            // Example: OpBeg called from FileReadWrite.ReadBytes, called from
            // FileCopyWorker.ThreadPoolCallback, called from framework thread-pool code, finds two
            // frames in the namespace and then stops, so the level is 2.
            for (int i = 1; i < CallStack.Length; i++) 
            { 
                string ns = CallStack[i].GetMethod().ReflectedType.Namespace; 
                if (ns != null && ns.StartsWith("Com.TeldeRen.WinRichCopy")) 
                { 
                    level++; 
                } 
                else 
                { 
                    break; 
                } 
            } 
            return level; 
        } 
 
        private string GetCallerName() 
        { 
            int i = 1; 
 
            if (CallStack[1].GetMethod().ReflectedType == typeof(DcLog)) 
            { 
                i = 2; 
            } 
            return CallStack[i].GetMethod().ReflectedType + "\t" 
                + CallStack[i].GetMethod().Name; 
        } 
 
        /// <summary>
        /// Skips a DcLog frame, so an error logged through OpErr(Exception) names the method that
        /// called OpErr rather than OpErr itself.
        /// </summary>
        private string GetCallerMethodName() 
        { 
            int i = 1; 
 
            if (CallStack[1].GetMethod().ReflectedType == typeof(DcLog)) 
            { 
                i = 2; 
            } 
            return CallStack[i].GetMethod().Name; 
        } 
 
        public string getBeginMessage() 
        { 
            StringBuilder msg = new StringBuilder(); 
            msg.Append(this.getLeadSpaces()); 
            msg.Append("-> "); 
            msg.Append(this.GetCallerMethodName()); 
            return msg.ToString(); 
        } 
 
        public string getEndMessage() 
        { 
            StringBuilder msg = new StringBuilder(); 
            // Measured from the BeginTime set by OpBeg, so the end entry reports how long the
            // operation was open.
            TimeSpan diffTs = DateTime.Now - this.BeginTime; 
             
            msg.Append("<-"); 
            msg.Append(this.getLeadSpaces() +" "  ); 
            msg.Append(this.GetCallerMethodName()); 
             
            msg.Append(" Elapsed time " + Format.FormatTimeSpanMin(diffTs) ); 
            return msg.ToString(); 
        } 
 
        public string getTraceMessage(string message) 
        { 
            StringBuilder msg = new StringBuilder(); 
            TimeSpan diffTs = DateTime.Now - this.BeginTime; 
 
            msg.Append(this.getLeadSpaces()); 
            msg.Append("-> "); 
            msg.Append(this.GetCallerMethodName());

            msg.Append(" " + message + " (" + Format.FormatTimeSpanMin(diffTs) + ")");
            return msg.ToString(); 
        }
 
    } 
 
    /// <summary>
    /// Process-wide singleton for operation logging. Every OpBeg adds an Operation to
    /// operationState, and OpEnd removes it.
    /// </summary>
    public class DcLog 
    { 
        readonly ILog log = LogManager.GetLogger(typeof(DcLog)); 
        /// <summary>
        /// Guards singleton creation, the ID counter and the operationState dictionary. C# lock is
        /// re-entrant, so OpBeg can reach Instance while already holding it.
        /// </summary>
        static readonly object locker = new object(); 
 
        DcLog() 
        { 
            this.operationState = new Dictionary<int, Operation>(); 
        } 
 
        static DcLog instance = null; 
        /// <summary>
        /// Starts at 1 and is only incremented under the lock, so concurrent OpBeg calls get
        /// different IDs and 0 is not issued.
        /// </summary>
        static int operationSequence = 1; 
 
        private Dictionary<int, Operation> operationState = new Dictionary<int, Operation>(); 
 
        public static DcLog Instance 
        { 
            get 
            { 
                lock (locker) 
                { 
                    if (instance == null) 
                    { 
                        // Assigned before log4net is configured, so the OpErr call in the catch,
                        // which goes back through Instance, finds this instance instead of
                        // creating a second one.
                        instance = new DcLog(); 
                        try 
                        { 
                            System.Xml.XmlElement config =   
                                System.Configuration.ConfigurationManager.GetSection("log4net") as  
                                System.Xml.XmlElement; 
                            // Reads the "log4net" section of the application configuration. If
                            // that fails, log4net falls back to its basic console setup.
                            XmlConfigurator.Configure(config); 
                        } 
                        catch (Exception ex) 
                        { 
                            BasicConfigurator.Configure(); 
                            OpErr( ex); 
                        } 
                    } 
                } 
                return instance; 
            } 
        } 
 
        /// <summary>
        /// For an unknown ID, writes an error and the current call stack to the console and returns
        /// null; each caller then returns without logging.
        /// </summary>
        private Operation GetOperation(int opID) 
        { 
            Operation op = null; 
            lock (locker) 
            { 
                if (operationState.ContainsKey(opID)) 
                { 
                    op = operationState[opID]; 
                } 
                else 
                { 
                    Console.WriteLine("ERROR : No Operation ID [" + opID + "]"); 
                    System.Diagnostics.StackFrame[] currCallStack = new System.Diagnostics.StackTrace().GetFrames(); 
                    for (int i = 1; i < currCallStack.Length; i++) 
                    { 
                        Console.WriteLine(currCallStack[i].GetMethod().ReflectedType + "\t" 
                        + currCallStack[i].GetMethod().Name); 
                    } 
                } 
            } 
            return op; 
        } 
 
 
 
        public static int OpBeg() 
        { 
            int opID = 0; 
            lock (locker) 
            { 
                Operation op = new Operation(); 
                op.ID = operationSequence++; 
                op.BeginTime = DateTime.Now; 
                op.CallStack = new System.Diagnostics.StackTrace().GetFrames(); 
                Instance.operationState.Add(op.ID, op); 
 
                // The begin entry is written while the lock is still held, in the same step as the
                // ID assignment.
                Instance.logBegin(op); 
                opID = op.ID; 
            } 
 
            return opID; 
        } 
 
        public static void OpEnd(int operationID) 
        { 
            Operation op = Instance.GetOperation(operationID); 
            if (op == null) {return;} 
 
            // The end entry is written before the Operation is removed, because formatting it
            // needs the stored stack and start time.
            Instance.logEnd( op); 
            lock (locker) { Instance.operationState.Remove(operationID); } 
        } 
 
        public static void OpTrace(int operationID, string message) 
        { 
            Operation op = Instance.GetOperation(operationID); 
            if (op == null) { return; } 

            Instance.logTrace(op, message); 
        } 
 
        /// <summary>
        /// For errors outside any operation: it opens and closes its own ID around the error entry.
        /// </summary>
        public static void OpErr(Exception ex) 
        { 
            int currID = DcLog.OpBeg(); 
            DcLog.OpErr(currID, ex); 
            DcLog.OpEnd(currID); 
        } 
 
        public static void OpErr(int operationID, Exception ex) 
        {  
            DcLog.OpErr(operationID, string.Empty,ex); 
        } 
 
        public static void OpErr(int operationID,string message, Exception ex) 
        { 
            Operation op = Instance.GetOperation(operationID); 
            if (op == null) { return; } 
 
            Instance.logError(op, message, ex); 
        } 
         
        private ILog GetLogger(Operation op) 
        { 
            // The logger is named after the type that called OpBeg, skipping DcLog itself as
            // GetCallerName does.
            Type refType = op.CallStack[1].GetMethod().ReflectedType; 
            if (refType == typeof(DcLog)) 
            { 
                refType = op.CallStack[2].GetMethod().ReflectedType; 
            } 

            return LogManager.GetLogger(refType); 
        } 
 
        private void logBegin(Operation op) 
        { 
            ILog log = this.GetLogger(op); 
            // "{0,-130}" pads the message with spaces to at least 130 characters and leaves longer
            // messages whole.
            log.Debug(string.Format("{0,-130}", op.getBeginMessage())); 
        } 
 
        private void logTrace(Operation op, string message) 
        { 
            ILog log = this.GetLogger(op); 
            log.Debug(string.Format("{0,-130}", op.getTraceMessage(message))); 
        } 
 
        private void logEnd(Operation op) 
        { 
            ILog log = this.GetLogger(op); 
            log.Debug(string.Format("{0,-130}", op.getEndMessage())); 
        } 

        /// <summary>
        /// Writes two error entries. The first is the trace-style line with the exception attached;
        /// the second is a block between dashed rules holding the exception message and its stack
        /// trace.
        /// </summary>
        private void logError(Operation op,string message,Exception ex) 
        { 
            ILog log = this.GetLogger(op); 
            StringBuilder msg = new StringBuilder(); 
            msg.AppendLine(op.getLeadSpaces() + "-----------------------------------"); 
            msg.AppendLine(op.getLeadSpaces() + " Message: " + ex.Message); 
            msg.AppendLine(); 
            if (ex.StackTrace != null)  
            { 
                msg.AppendLine(ex.StackTrace); 
            } 
            msg.AppendLine(op.getLeadSpaces() + "-----------------------------------"); 
            log.Error(op.getTraceMessage(message), ex); 

            log.Error(msg.ToString()); 
        } 
    } 
}
