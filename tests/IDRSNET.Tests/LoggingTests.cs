/*
 * Checks that engine log lines reach each logger that is set: a caller's ILogger on a CIDRS, the
 * file logger set process-wide through WGIDRSSetup, and the console logger. Each test loads a 2 x
 * 1 image through LoadAnImage so that the engine writes lines, then detaches its logger. The
 * console test swaps the process's standard output descriptor through libc's dup and dup2, so it
 * needs a platform where libc can be loaded.
 */
using System.Runtime.InteropServices;
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class LoggingTests
    {
        private class RecordingLogger : ILogger
        {
            /// <summary>
            /// Keeps each line with its level, in the order received.
            /// </summary>
            internal readonly List<(SeverityLevel Level, string Text)> Lines = new List<(SeverityLevel, string)>();

            public void OnReceivedMessage(SeverityLevel evSeverityLevel, string strMessage)
            {
                Lines.Add((evSeverityLevel, strMessage));
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int dup(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int dup2(int oldfd, int newfd);

        private static void LoadAnImage(CIDRS idrs)
        {
            using WGImageIO io = new WGImageIO(IntPtr.Zero);
            io.Create(idrs);
            using CImage image = io.LoadImage(new MemoryStream(ImageIOTests.Pnm("P5 2 1 255\n", 7, 9)), 0);
        }

        [Fact]
        public void EngineLinesReachTheCallersLoggerFromItsLevelAndTheFileLogger()
        {
            string logFile = Path.Combine(Path.GetTempPath(), "idrs-" + Guid.NewGuid() + ".log");
            try
            {
                using CIDRS idrs = Engine.NewIdrs();
                RecordingLogger caller = new RecordingLogger();
                // With Info as the level, the loaded-image line arrives and no line below Info
                // does.
                idrs.m_wgInstance.SetLoggerCallback(caller, SeverityLevel.Info);
                LoadAnImage(idrs);
                Assert.Contains(caller.Lines, l => l.Level == SeverityLevel.Info && l.Text.StartsWith("CImageIO_LoadImage3: loaded image 0"));
                Assert.DoesNotContain(caller.Lines, l => l.Level < SeverityLevel.Info);
                // Passing null detaches the caller's logger, so the next load adds nothing to
                // caller.Lines.
                idrs.m_wgInstance.SetLoggerCallback(null, SeverityLevel.Info);

                using CFileLogger file = new CFileLogger(new WGFileLogger().Create(logFile), true);
                // The file logger is set process-wide at Debug, so it also gets the Debug line
                // about the image size. Each line is prefixed by its level in brackets.
                WGIDRSSetup.SetLoggerCallback(file, SeverityLevel.Debug);
                LoadAnImage(idrs);
                // The log file is read only after Unload, and it must hold lines at both levels.
                WGIDRSSetup.Unload();
                string[] written = File.ReadAllLines(logFile);
                Assert.Contains(written, l => l.StartsWith("[DEBUG] CImageIO_LoadImage3: image of 2 x 1 pixels"));
                Assert.Contains(written, l => l.StartsWith("[INFO] CImageIO_LoadImage3: loaded image 0"));
                // There is still only one loaded line, because the second load happened after the
                // caller's logger was detached.
                Assert.Single(caller.Lines, l => l.Text.StartsWith("CImageIO_LoadImage3: loaded image 0"));
            }
            finally
            {
                File.Delete(logFile);
            }
        }

        [Fact]
        public void TheConsoleLoggerPrintsTheEngineLinesOfItsCIDRS()
        {
            string outFile = Path.Combine(Path.GetTempPath(), "idrs-" + Guid.NewGuid() + ".out");
            using CIDRS idrs = Engine.NewIdrs();
            using CConsoleLogger console = new CConsoleLogger(new WGConsoleLogger().Create(), true);
            idrs.m_wgInstance.SetLoggerCallback(console, SeverityLevel.Info);
            // dup keeps a copy of descriptor 1 so that standard output can be put back. dup2 then
            // points descriptor 1 at the file, which catches writes made to it from any layer.
            int stdout = dup(1);
            using (FileStream captured = new FileStream(outFile, FileMode.Create))
            {
                dup2((int)captured.SafeFileHandle.DangerousGetHandle(), 1);
                try
                {
                    LoadAnImage(idrs);
                }
                finally
                {
                    // Standard output is restored and the logger detached in finally, before the
                    // file is closed, even when the load fails.
                    dup2(stdout, 1);
                    idrs.m_wgInstance.SetLoggerCallback(null, SeverityLevel.Info);
                }
            }
            // The console line carries the same bracketed level prefix as the file logger's lines.
            Assert.Contains(File.ReadAllLines(outFile), l => l.StartsWith("[INFO] CImageIO_LoadImage3: loaded image 0"));
            File.Delete(outFile);
        }
    }
}
