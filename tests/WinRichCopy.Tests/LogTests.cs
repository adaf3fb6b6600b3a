/*
 * Sends log4net output to an in-memory appender and checks what DcLog writes for one operation:
 * begin and end lines named after the calling method, no trace after the end, and each error once.
 */
using System;
using System.Linq;
using Com.TeldeRen.WinRichCopy.Logger;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

namespace Com.TeldeRen.WinRichCopy.Tests
{
    public class LogTests
    {
        [Fact]
        public void OperationWritesBeginEndAndItsErrorOnce()
        {
            MemoryAppender memory = new MemoryAppender();
            BasicConfigurator.Configure(memory);

            int id = DcLog.OpBeg();
            DcLog.OpErr(id, "copy of part 7 FAILED!", new InvalidOperationException("disk gone"));
            DcLog.OpErr(id, new System.IO.IOException("no such file"));
            DcLog.OpEnd(id);
            DcLog.OpTrace(id, "after its end");

            // Only events logged under this test class's name are kept, which is where the begin
            // and end lines appear.
            string[] lines = memory.GetEvents()
                .Where(e => e.LoggerName == typeof(LogTests).FullName)
                .Select(e => e.RenderedMessage).ToArray();
            Assert.Contains(lines, l => l.TrimEnd() == "--> OperationWritesBeginEndAndItsErrorOnce");
            Assert.Contains(lines, l => l.StartsWith("<-- OperationWritesBeginEndAndItsErrorOnce Elapsed time"));
            Assert.DoesNotContain(lines, l => l.Contains("after its end"));
            LoggingEvent[] errors = memory.GetEvents().Where(e => e.Level == Level.Error).ToArray();
            Assert.Single(errors, e => e.RenderedMessage.Contains("copy of part 7 FAILED!"));
            // The error given without its own text is found through its exception's message.
            Assert.Single(errors, e => e.RenderedMessage.Contains("Message: no such file"));
        }
    }
}
