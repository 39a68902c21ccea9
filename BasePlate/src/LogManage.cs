/*
 * Writes timestamped entries to a per-day text file in a Log folder beside the application, and
 * turns exceptions into text with their whole inner-exception chain. The static constructor sets
 * the base path and turns on DEBUG entries. Write reopens the writer when the date changes and
 * writes each entry under logFileLock. The two handler methods send unhandled exceptions to the
 * log and then show a message box.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;

namespace BasePlate
{
    class LogManage
    {
        static bool IsDebug = false;
        public static string DirPath;
        public static string FilePath;
        private static string appPath;
        public static string AppPath
        {
            get { return appPath; }
            set
            {
                appPath = value;
                // These are format strings: {0} is the date folder and {1} the file name, so a
                // date of 2024-05-01 gives Log\2024-05-01\2024-05-01.txt under the base directory.
                DirPath = appPath + @"Log\{0}";
                FilePath = appPath + @"Log\{0}\{1}.txt";
            }
        }
        /// <summary>
        /// Date of the file the writer has open. It is empty until the first Write, so the first
        /// call always opens a writer.
        /// </summary>
        static string FileData = string.Empty;
        static StreamWriter sw;

        /// <summary>
        /// 操作日志
        /// </summary>
        public static object logFileLock = new object();

        static LogManage()
        {
            //初始化文件目录
            AppPath = AppDomain.CurrentDomain.BaseDirectory;

            // A file named DEBUG in the base directory is the only thing that lets DEBUG entries
            // through.
            if (File.Exists(AppPath + @"DEBUG"))
            {
                IsDebug = true;
            }
        }

        public static void Write(ELogType EType, string LogMsg)
        {
            if (EType == ELogType.DEBUG && !IsDebug)
                return;
            DateTime dt = DateTime.Now;
            // A new date opens a new file, one per day. The writer appends, so earlier entries of
            // the same day are kept.
            if (FileData != dt.ToString("yyyy-MM-dd"))
            {
                FileData = dt.ToString("yyyy-MM-dd");
                string file = string.Format(FilePath, FileData, FileData);
                if (!File.Exists(file) && !Directory.Exists(file))
                {
                    // Creates the date folder by cutting the file path at its last backslash.
                    Directory.CreateDirectory(file.Substring(0, file.LastIndexOf("\\")));
                }
                sw = new StreamWriter(file, true);
                // Each line goes to disk as soon as it is written.
                sw.AutoFlush = true;
            }

            lock (logFileLock)
            {
                sw.WriteLine("“" + EType + "” " + "“[" + dt.ToString("yyyy-MM-dd hh:mm:ss") + "] " + "“" + LogMsg + "\n-----------------");
            }
        }
        /// <summary>
        /// 日记方法
        /// </summary>
        public static void WriteException(Exception ex)
        {
            Write(ELogType.ERROR, ExtractAllStackTrace(ex));
        }

        /// <summary>
        /// Recurses down InnerException, numbering each level from 1 and joining the levels with
        /// "WAS CAUSED BY". An exception with one inner exception gives nr:1 followed by nr:2.
        /// </summary>
        private static string ExtractAllStackTrace(Exception exception, string lastStackTrace = null, int exCount = 1)
        {
            Exception ex = exception;
            lastStackTrace = lastStackTrace ?? string.Empty;
            lastStackTrace += string.Format(
                "(nr:{0}) {1}.\r\nexception stack trace: {2}\r\nexception source: {3}\r\n", exCount, ex.Message, firstStack(ex), ex.Source);
            if (exception.Data.Count > 0)
            {
                lastStackTrace += "exception data: {";
                foreach (var dictionary in exception.Data)
                {
                    var entry = (System.Collections.DictionaryEntry)dictionary;
                    lastStackTrace += string.Format("--{0}: {1}  |", entry.Key, exception.Data[entry.Key]);
                }
            }
            if ((ex = ex.InnerException) != null)
            {
                return ExtractAllStackTrace(ex, string.Format("{0} \r\n ---WAS CAUSED BY--->  ", lastStackTrace), exCount += 1);
            }
            else
                return lastStackTrace;
        }

        private static string firstStack(Exception ex)
        {
            string stack = ex.StackTrace ?? string.Empty;
            // Keeps only the first line of the stack trace, cut at the first carriage return. A
            // trace with no carriage return is kept whole.
            var firstRetPos = stack.IndexOf('\r');
            if (firstRetPos > 0)
            {
                stack = stack.Substring(0, firstRetPos);
            }
            return stack;
        }

        public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;
            LogManage.WriteException(ex);
            MessageBox.Show("哎呀，出错啦！请将系统水印截图及操作日志发给信息部。", "错误提示");
        }

        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            LogManage.WriteException(e.Exception);
            MessageBox.Show(e.Exception.Message, "错误提示");
        }
    }
}
