/*
 * Checks that TimeSpanFormatter's "c7" output shows negative spans without a sign, whole days
 * before a dot, and "-" for a seven-day span.
 */
using System;
using SharedExtensions;
using Xunit;

namespace PriviTro.Tests
{
    public class TimeSpanFormatterTests
    {
        // The web pages show waiting and post-processing times with "{0:c7}".
        [Theory]
        [InlineData(90 * 60, "01:30:00")]
        [InlineData(-90 * 60, "01:30:00")]
        [InlineData(36 * 3600, "1.12:00:00")]
        [InlineData(7 * 86400, "-")]
        public void FormatsDurationsAsThePagesShowThem(int seconds, string expected)
        {
            Assert.Equal(expected, string.Format(new TimeSpanFormatter(), "{0:c7}", TimeSpan.FromSeconds(seconds)));
        }
    }
}
