/*
 * Appends lines to the program's log file, in the folder of the saved record. LogText writes the
 * text, with the date and time in front when withTimestamp is true; LogError writes an error line
 * with its code, message and stack trace. Lines from several threads are written one at a time.
 */
using System;
using System.IO;

namespace CynoTo.Handlers
{
    public class TextLogger
    {
        private static readonly object fileLock = new object();
        public string logFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\EltaZa\Sim Settings\cynoToLog.txt";

        public void LogText(string text, bool withTimestamp)
        {
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(logFilePath));
                File.AppendAllText(logFilePath, (withTimestamp ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") : "") + text + Environment.NewLine);
            }
        }

        public void LogError(string message, string stackTrace, string errorCode)
        {
            LogText("ERROR [" + errorCode + "] " + message + Environment.NewLine + stackTrace, true);
        }
    }
}
