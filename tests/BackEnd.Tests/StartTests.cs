/*
 * Checks start-up helpers: the single-instance lock can be taken and released, runInit gives the
 * same 32-digit uppercase hex code on each run, and an error text is written to ErrorLog.txt and
 * posted to the service.
 */
using CydeDex;
using System;
using System.IO;
using Xunit;

namespace BackEnd.Tests
{
    public class StartTests : ServiceTest
    {
        [Fact]
        public void StartTakesTheLockComputesTheMachineCodeAndLogsAndPostsErrors()
        {
            ConfigSetting.getMutexInstance("ALBEDOR_TEST");
            ConfigSetting.ReleaseMutex();

            string systemCode = "", again = "";
            ConfigSetting.runInit(ref systemCode);
            ConfigSetting.runInit(ref again);
            Assert.Matches("^[0-9A-F]{32}$", systemCode);
            Assert.Equal(systemCode, again);

            // A fresh Guid keeps the text unique, so an older line in ErrorLog.txt cannot satisfy
            // the check.
            string error = "Main异常:" + Guid.NewGuid();
            ConfigSetting.FileWrite(error);
            ConfigSetting.PostLog(error);
            Assert.Contains(error, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog.txt")));
            Assert.Equal(new[] { error }, server.logs);
        }
    }
}
