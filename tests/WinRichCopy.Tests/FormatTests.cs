/*
 * Pins FormatTimeSpanMin's output, including that minutes past 60 are counted in full rather than
 * wrapped into hours.
 */
using System;
using Com.TeldeRen.WinRichCopy.Utilities;
using Xunit;

namespace Com.TeldeRen.WinRichCopy.Tests
{
    public class FormatTests
    {
        [Fact]
        public void FormatTimeSpanMinCountsTotalMinutes()
        {
            Assert.Equal("01:05.250", Format.FormatTimeSpanMin(new TimeSpan(0, 0, 1, 5, 250)));
            Assert.Equal("90:00.000", Format.FormatTimeSpanMin(TimeSpan.FromMinutes(90)));
        }
    }
}
