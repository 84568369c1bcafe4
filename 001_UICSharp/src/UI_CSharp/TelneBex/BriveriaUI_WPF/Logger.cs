/*
 * Appends one text entry to a log file in Common.tempFolderPath, opening and closing the file on
 * every call.
 */
using System.IO;
namespace TelneBex
{
    class Logger
    {
        public static void Log(string lines)
        {
            StreamWriter writer = new StreamWriter(logFilePath, true);
            try
            {
                writer.WriteLine(lines);
            }
            finally
            {
                // Closing in finally releases the file even when the write throws, so the next
                // call can open it again.
                writer.Close();
            }
        }

        static string logFileName = "SonicStudioApp.log";
        static string logFilePath = Common.tempFolderPath + @"\" + logFileName;
    }
}
