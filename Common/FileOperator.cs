using System;
using System.IO;

namespace Common
{
    public class FileOperator
    {
        private static readonly object logLock = new object();

        /// <summary>
        /// Writes a time-stamped line to RunLog.txt beside the program, added to the file when
        /// append is true and replacing it otherwise.
        /// </summary>
        public static void writeRunLog(string text, bool append)
        {
            lock (logLock)
            {
                using (StreamWriter writer = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RunLog.txt"), append))
                {
                    writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, text);
                }
            }
        }
    }
}
