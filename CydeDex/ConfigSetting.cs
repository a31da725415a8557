using Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using TelroRex;

namespace CydeDex
{
    public class ConfigSetting
    {
        private static Mutex mutex;

        private static readonly object logLock = new object();

        /// <summary>
        /// Takes the named mutex; when another instance holds it, says so and ends this one.
        /// </summary>
        public static void getMutexInstance(string name)
        {
            bool createdNew;
            mutex = new Mutex(true, name, out createdNew);
            if (!createdNew)
            {
                exitAsRunning();
            }
        }

        /// <summary>
        /// Kept apart from getMutexInstance so that taking the mutex needs no WPF assembly.
        /// </summary>
        private static void exitAsRunning()
        {
            MessageBox.Show("程序已经在运行");
            Environment.Exit(0);
        }

        public static void ReleaseMutex()
        {
            mutex.ReleaseMutex();
        }

        /// <summary>
        /// Fills systemCode with this machine's code (the m_code of the login calls): the MD5 of
        /// the machine's name, processor count and system version, the same on every run.
        /// </summary>
        public static void runInit(ref string systemCode)
        {
            systemCode = MD5Data.MD5sEncrypt(Environment.MachineName + "#" + Environment.ProcessorCount + "#" + Environment.OSVersion).ToUpper();
        }

        /// <summary>
        /// 写错误日志
        /// </summary>
        public static void FileWrite(string text)
        {
            writeLog("ErrorLog.txt", text);
        }

        /// <summary>
        /// 写发送报价日志
        /// </summary>
        public static void writeSendLog(string text)
        {
            writeLog("SendLog.txt", text);
        }

        /// <summary>
        /// 上传日志到服务端
        /// </summary>
        public static void PostLog(string text)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("log", text);
            new HttpClass(null).Request_Json(Global.POST_LOG_URL, JsonConvert.SerializeObject(postData));
        }

        private static void writeLog(string fileName, string text)
        {
            lock (logLock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName), string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, text, Environment.NewLine));
            }
        }
    }
}
