/*
 * Writes timestamped lines to one log file per local day inside a given directory. Both public
 * methods only format a line and pass it to Append, which does the file work under a static lock.
 * For example, WriteLog(dir, "A", "B", "boom") appends the current time followed by "ERROR class=A
 * method=B message=boom".
 */
using System;
using System.IO;

namespace dordeDex.Utils
{
    public class LogTextHelper
    {
        /// <summary>
        /// The lock serializes writers only within this process, and a single object guards every
        /// directory.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// 写入一行格式化的日志
        /// </summary>
        /// <param name="dir">日志目录</param>
        /// <param name="format">格式</param>
        /// <param name="args">参数</param>
        public static void WriteLine(string dir, string format, params object[] args)
        {
            Append(dir, string.Format(format, args));
        }

        /// <summary>
        /// 写入一行错误日志
        /// </summary>
        /// <param name="dir">日志目录</param>
        /// <param name="className">类名</param>
        /// <param name="methodName">方法名</param>
        /// <param name="message">错误消息</param>
        public static void WriteLog(string dir, string className, string methodName, string message)
        {
            Append(dir, string.Format("ERROR class={0} method={1} message={2}", className, methodName, message));
        }

        /// <summary>
        /// 在目录下当天的日志文件末尾追加一行带时间的记录
        /// </summary>
        private static void Append(string dir, string line)
        {
            lock (locker)
            {
                // CreateDirectory does nothing when the folder already exists, so the first write
                // of a day or after a deletion still succeeds.
                Directory.CreateDirectory(dir);
                // The name has the form yyyyMMdd.log, so the first line after local midnight
                // starts a new file.
                string file = Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log");
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + line + Environment.NewLine);
            }
        }
    }
}
