/*
 * Appends timestamped entries to one log file, Log.txt, in a log folder beside the application's
 * startup path. The static constructor sets that path and prepares the folder once. Each WriteLog
 * call then opens, appends to and closes the file. The exception overload turns the whole chain of
 * inner exceptions into a single text block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Bridge
{
    public class LogHelper
    {
        #region 构造函数
        static string logPath = null;

        static LogHelper()
        {
            logPath = null;
            // If the folder already exists, the most recently written file in it is deleted when
            // it exceeds 524880 bytes. When that file is Log.txt, the next write starts it afresh.
            string localPath = Application.StartupPath + @"\log";
            logPath = localPath + @"\Log.txt";
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }
            else
            {
                DirectoryInfo d = new DirectoryInfo(localPath);
                List<FileInfo> fileL = d.GetFiles(@"*.*")
                           .OrderByDescending(F => F.LastWriteTime)
                           .ToList();
                if (fileL != null && fileL.Count > 0)
                { if (fileL[0].Length > 524880) fileL[0].Delete(); }
            }
        }

        #endregion
        #region 写日志

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="logFile">日志类型</param>
        /// <param name="Msg">日志内容</param>
        public static void WriteLog(string logFile, string Msg)
        {
            try
            {

                // File.AppendText creates the file when it is missing, so the first write after a
                // deletion starts a new log.
                StreamWriter writer = File.AppendText(logPath);
                StringBuilder builder = new StringBuilder();
                // Each entry puts the type label and the time on one line and the description on
                // the next.
                builder.Append(logFile + "记录时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n日志描述：");
                builder.Append(Msg);
                writer.WriteLine(builder.ToString());
                writer.Close();
            }
            catch (Exception ex)
            {
                // A failure here is reported to the trace listeners instead of the log file.
                System.Diagnostics.Trace.WriteLine(LogFile.Error.ToString() + ": " + ex.Message.ToString());
            }
        }
        #endregion
        #region 写日志

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="logFile">日志类型</param>
        /// <param name="Msg">日志内容</param>
        public static void WriteLog(LogFile logFile, string msg)
        {
            WriteLog(logFile.ToString(), msg);
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="exception">错误信息</param>
        public static void WriteLog(Exception exception)
        {
            // The exception's Source becomes the type label, and the expanded chain becomes the
            // description.
            WriteLog(exception.Source, extAllStackTrace(exception));
        }

        #endregion

        #region 获取全部堆栈信息

        /// <summary>
        /// 获取全部堆栈信息
        /// </summary>
        private static string extAllStackTrace(Exception exception, string lastStackTrace = null, int exCount = 1)
        {
            // Appends one block per exception, numbered from exCount, holding the message, stack
            // trace, source and any Data entries. It then recurses into InnerException, passing
            // the text built so far. An exception that wraps one inner exception gives blocks 1
            // and 2, from outer to inner.
            Exception tempException = exception;

            lastStackTrace = lastStackTrace ?? string.Empty;

            lastStackTrace += string.Format("----------- Excetpion:{0} message:[Message:{1},StackTrace:{2},Source:{3}] -----------"
                , exCount, tempException.Message, tempException.StackTrace, tempException.Source);
            if (exception.Data.Count > 0)
            {
                lastStackTrace += "-----Excetpion Data------";
                foreach (var datas in exception.Data)
                {
                    // Enumerating an IDictionary yields DictionaryEntry items, so this cast holds
                    // for Exception.Data.
                    var data = (DictionaryEntry)datas;
                    lastStackTrace += string.Format("Excetpion Data--Key:{0} Value:{1}\r\n", data.Key, exception.Data[data.Key]);
                }
            }
            var innerException = tempException.InnerException;
            if (null != innerException)
            {
                return extAllStackTrace(innerException, string.Format("{0}", lastStackTrace), exCount += 1);
            }
            else
            {
                return lastStackTrace;
            }
        }




        #endregion
    }
}
