using System;
using System.IO;

namespace iNetNetAUTH
{
    /// <summary>
    /// Writes the library's error entries to the log at ConfigParams.ERRORLOG_PATH.
    /// </summary>
    public static class ErrorLog
    {
        /// <summary>
        /// Appends one entry: the time, the source file, the method and the message. It is called from catch blocks,
        /// so a log that cannot be written is passed over and nothing is thrown.
        /// </summary>
        public static void WriteLog(string strFileName, string strMethodName, string strMessage)
        {
            try
            {
                File.AppendAllText(ConfigParams.ERRORLOG_PATH, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " | " + strFileName + " | " + strMethodName + " | " + strMessage + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
