/*
 * Appends timestamped INFO and ERROR lines to one log file under the user's local application data
 * folder. The static constructor fixes the path and creates its directory once per process, before
 * any logging call runs. Each logging method then opens the file in append mode, writes a single
 * line of the form "[date|time] - LEVEL: message" and disposes the writer, so no handle stays open
 * between calls.
 */
using System;
using System.IO;

namespace BradaVex.Bootstrapper.Managed
{
    /// <summary>
    /// Small logger class that appends installation messages to a log file
    /// </summary>
    public static class Logger
    {
        private static readonly string FileName;

        static Logger()
        {
            // The folder segment holds its own backslash, so the log sits two directory levels
            // below local application data.
            FileName = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"The BradaVex\Installation"), "TWS_Installation.log");
            var logDir = Path.GetDirectoryName(FileName);

            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }
        }

        private static TextWriter OpenLog()
        {
            // FileMode.Append creates the file if it is absent and writes at its end; each call
            // gets a fresh writer that the caller must dispose.
            return new StreamWriter(new FileStream(FileName, FileMode.Append, FileAccess.Write));
        }

        public static void LogInfoFormat(string format, params object[] arguments)
        {
            using (var writer = OpenLog())
            {
                // The format overloads pass the caller's arguments through string.Format, so a
                // format string with unmatched braces throws FormatException before any line is
                // written.
                writer.WriteLine(string.Format("[{0}] - {1}: {2}", string.Format("{0}|{1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString()), "INFO", string.Format(format, arguments)));
                writer.Flush();
                writer.Close();
            }
        }

        public static void LogInfoFormat(string text)
        {
            using (var writer = OpenLog())
            {
                // The plain-text overloads insert the text as a format argument, so braces inside
                // it are written literally.
                writer.WriteLine(string.Format("[{0}] - {1}: {2}", string.Format("{0}|{1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString()), "INFO", text));
                writer.Flush();
            }
        }

        /// <summary>
        /// Format and write an ERROR message to the log file
        /// </summary>
        public static void LogErrorFormat(string format, params object[] arguments)
        {
            using (var writer = OpenLog())
            {
                writer.WriteLine(string.Format("[{0}] - {1}: {2}", string.Format("{0}|{1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString()), "ERROR", string.Format(format, arguments)));
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// Write an ERROR plain message to the log file
        /// </summary>
        public static void LogErrorFormat(string text)
        {
            using (var writer = OpenLog())
            {
                writer.WriteLine(string.Format("[{0}] - {1}: {2}", string.Format("{0}|{1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString()), "ERROR", text));
                writer.Flush();
                writer.Close();
            }
        }
    }
}
