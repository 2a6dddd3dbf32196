/*
 * Captures console output while Log.Info runs and checks that the line is prefixed with a date and
 * time separated by pipes.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using MiteRix.Logging;
using Xunit;

namespace MiteRix.Tests
{
    public class LogTests
    {
        [Fact]
        public void MessageComesOutBehindTimePrefix()
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Log.Info("log test message");
            }
            finally
            {
                // Restoring Console.Out in finally keeps later tests writing to the real console,
                // even if Info throws.
                Console.SetOut(console);
            }

            // Carriage returns are stripped so the Multiline $ anchor also matches CRLF output.
            Assert.Matches(new Regex(@"^\d{2}-\d{2}-\d{4}\|\d{2}:\d{2}:\d{2}\|log test message$", RegexOptions.Multiline), output.ToString().Replace("\r", ""));
        }
    }
}
