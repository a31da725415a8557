/*
 * Starts a WPF application: calls ConfigSetting.getMutexInstance, lets runInit fill a system code
 * passed to MainWindow, and runs until that window closes. Any exception is written to file,
 * shown, posted, then the process exits.
 */
using CydeDex;
using System;
using System.Windows;

namespace StartUp
{
    class Program
    {
        /// <summary>
        /// WPF windows need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //单例运行
            ConfigSetting.getMutexInstance("ALBEDOR");
            try
            {
                string SystemCode = "";
                ConfigSetting.runInit(ref SystemCode);
                Application app = new Application();
                Window mainWindow = new MainWindow(SystemCode);
                app.Run(mainWindow);
                // Reached only after app.Run returns, once the main window has closed.
                ConfigSetting.ReleaseMutex();
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                ConfigSetting.FileWrite("Main异常:" + ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message);
                ConfigSetting.PostLog("Main异常:" + ex.Message + ex.StackTrace);
                Environment.Exit(0);

            }
        }
    }
}
