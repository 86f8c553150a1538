/*
 * Appends timestamped lines to one text file per day in a log folder under the application base
 * directory, and creates the folder when it is missing. The exception overload writes the
 * exception's full text, including its stack trace, through the same path.
 */
using System;
using System.IO;

namespace Manage.Core.Common
{
    /// <summary>
    /// 日志帮助类
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// One lock shared by every caller, so appends from different threads never interleave
        /// inside a file.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// 按天写日志：log\yyyyMMdd.txt，位于程序根目录
        /// </summary>
        public static void WriteByDaily(string msg, MsgType msgType)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
            lock (locker)
            {
                Directory.CreateDirectory(dir);
                // The file name comes from the clock at the moment of writing, so a message logged
                // just after midnight goes into the new day's file.
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".txt"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, msgType, msg, Environment.NewLine));
            }
        }

        /// <summary>
        /// 按天写异常日志
        /// </summary>
        public static void WriteByDaily(Exception ex, MsgType msgType)
        {
            WriteByDaily(ex.ToString(), msgType);
        }
    }
}
