using System;

namespace Common
{
    public class ToolClass
    {
        /// <summary>
        /// Writes text to the console behind the current time.
        /// </summary>
        public static void ConsoleOutput(string text)
        {
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, text);
        }
    }
}
