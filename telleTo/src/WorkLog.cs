/*
 * Writes application log entries through log4net into daily files in a Log folder beside the
 * executable. The static constructor sets up the appender once, before any method runs; each
 * method then fetches a logger into the shared static field and writes one entry.
 */
using System;
using log4net;
using log4net.Appender;
using System.IO;
using System.Windows.Forms;


namespace telleTo
{
    /// <summary>
    /// 日志类
    /// </summary>
    public class WorkLog
    {
        static ILog log;

        static WorkLog()
        {
            string path = Path.GetDirectoryName(Application.ExecutablePath);
            RollingFileAppender appender = new RollingFileAppender();
            // The file name is this folder plus the DatePattern, so with StaticLogFileName false
            // each day gets its own file ending in .log.
            appender.File = path + @"\Log\";
            appender.AppendToFile = true;
            // In log4net, -1 keeps old files without limit.
            appender.MaxSizeRollBackups = -1;
            appender.RollingStyle = RollingFileAppender.RollingMode.Date;
            appender.DatePattern = "yyyy-MM-dd\".log\"";
            appender.StaticLogFileName = false;
            // MinimalLock opens the file only during each write, so other processes can read it
            // between writes.
            appender.LockingModel = new FileAppender.MinimalLock();
            appender.Layout = new log4net.Layout.PatternLayout("%date [%thread] %-5level - %message%newline");
            appender.ActivateOptions();
            log4net.Config.BasicConfigurator.Configure(appender);
        }

        /// <summary>
        /// 写普通日志
        /// </summary>
        public static void LogInfo(string info)
        {
            log = LogManager.GetLogger(typeof(RollingFileAppender));
            log.Info(info);
        }

        /// <summary>
        /// 写异常日志
        /// </summary>
        public static void LogException(string exp, Exception ex)
        {
            log = LogManager.GetLogger(typeof(RollingFileAppender));
            log.Error(exp, ex);
        }
        /// <summary>
        /// 写异常日志
        /// </summary>
        public static void Trace(Exception ex)
        {
            log = LogManager.GetLogger(typeof(RollingFileAppender));
            // If ex is null, GetType throws and the catch swallows it, so the entry is logged
            // under this default name.
            string exceptionName = "Exception";
            try
            {
                exceptionName = ex.GetType().Name;
            }
            catch
            { }
            log.Error(exceptionName, ex);
        }

    }
}
