/*
 * Static helpers that append lines to text log files. Each Write opens the file, appends one line
 * and closes it again. Init only creates an empty file if none exists.
 */
using System;
using System.IO;
using System.Text;

namespace BusinessObjects.service
{
    public class LoggerWriter
    {
        public static void Init(String path)
        {
            FileInfo file = new FileInfo(path);
            if (!file.Exists)
            {
                file.Create().Close();
            }
        }

        public static void Write(String path, String message)
        {
            // This overload writes ASCII without a timestamp to the path it is given.
            StreamWriter LogFile = new StreamWriter(path, true, Encoding.ASCII);
            LogFile.WriteLine(message);
            LogFile.Close();
        }

        public static void Write(String message)
        {
            // This overload always writes to selleZa.log in the application base directory, in
            // UTF-8, with each line prefixed by DateTime.Now.
            String path = AppDomain.CurrentDomain.BaseDirectory + "selleZa.log";
            StreamWriter LogFile = new StreamWriter(path, true, Encoding.UTF8);
            LogFile.WriteLine(DateTime.Now + ": " + message);
            LogFile.Close();
        }
    }
}
