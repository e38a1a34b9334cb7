/*
 * Builds one text line per call and appends it to a file named by the local date. Error, Info and
 * Write all pass through Append, which writes the time, the level, then msg and extra if present,
 * then the object's text. One static lock serializes the writes, and the folder is created on
 * demand.
 */
using System;
using System.IO;
using System.Text;

namespace AooFu.Tools
{
    /// <summary>
    /// 日志：按天写入应用目录下的 App_Data/logs/yyyyMMdd.log
    /// </summary>
    public static class Log
    {
        private static readonly object s_lock = new object();

        public static void Error(object obj, string msg = null, string extra = null)
        {
            Append("ERROR", obj, msg, extra);
        }

        public static void Info(object obj, string msg = null)
        {
            Append("INFO", obj, msg, null);
        }

        public static void Write(string msg)
        {
            Append("INFO", msg, null, null);
        }

        private static void Append(string level, object obj, string msg, string extra)
        {
            StringBuilder line = new StringBuilder();
            // The stamp keeps milliseconds. The level sits in brackets, and msg and extra are each
            // followed by a space.
            line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(" [").Append(level).Append("] ");
            if (msg != null) line.Append(msg).Append(" ");
            if (extra != null) line.Append(extra).Append(" ");
            // StringBuilder.Append(object) writes obj's ToString, so an exception logs its full
            // text; a null obj adds nothing.
            line.Append(obj);
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "logs");
            // The lock stops concurrent appends in this process from interleaving or colliding on
            // the shared file.
            lock (s_lock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"), line.AppendLine().ToString(), Encoding.UTF8);
            }
        }
    }
}
