/*
 * Checks that apm_win.dll and apm-nativecrash.dll sit in the folder of the executing assembly and
 * logs an error for the first file found missing. It also sends the APM init result through
 * ZalteLioManager as a crash report module.
 */
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonLog;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Zaldato.Dispatcher.Base
{
    /// <summary>
    /// APM相关的文件存放在Win用户目录下，EXE启动成功后需要检查对应的文件是否存在，如果不存在则下载，
    /// 在检查版本更新之前
    /// 1.需要知道当前节点用户是否在参与AB测试
    /// 2.需要知道AB策略下发URL并且请求成功
    /// </summary>
    public class ApmFileUtils
    {
        /// <summary>
        /// The &amp;&amp; short-circuits: when apm_win.dll is missing, the native dll is neither
        /// checked nor logged.
        /// </summary>
        static public bool checkIfApmAndNativeFileExist()
        {
            return checkIfApmDllFileExist() && checkIfNativeDllFileExist();
        }

        static public bool checkIfApmDllFileExist()
        {
            // Location is the path of this assembly's file, so the dlls are looked for beside it,
            // not in the working directory.
            String assemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string path_apm_win = Path.Combine(assemblyDir, "apm_win.dll");

            if (File.Exists(path_apm_win))
            {
                return true;
            }
            else
            {
                LogHelper.Error("ApmFileUtils checkIfApmDllFileExist dll is not exist: " + path_apm_win, null);
                return false;
            }
        }

        static public bool checkIfNativeDllFileExist()
        {
            // Same folder as in checkIfApmDllFileExist; keep the two in step.
            String assemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var pathNative = Path.Combine(assemblyDir, "apm-nativecrash.dll");

            if (File.Exists(pathNative))
            {
                return true;
            }
            else
            {
                LogHelper.Error("ApmFileUtils checkIfNativeDllFileExist dll is not exist: " + pathNative, null);
                return false;
            }
        }


        /// <summary>
        /// 用于数据监控
        /// </summary>
        /// <param name="isInitSuccess"></param>
        /// <param name="failReason"></param>
        public static void reportApmInitSuccess(Boolean isInitSuccess, String failReason)
        {
            // abi comes from the OS bitness, so a 32-bit process on 64-bit Windows still reports
            // "64"; isInitSuccess.ToString() yields "True" or "False".
            ZalteLioManager.Instance.ReadyReport(new CrashReportModule()
            {
                abi = Environment.Is64BitOperatingSystem ? "64" : "32",
                process = Process.GetCurrentProcess().ProcessName,
                packageName = Assembly.GetExecutingAssembly().GetName().Name.ToString(),
                curActivity = "todo",
                isApmSdkInitInWin = isInitSuccess.ToString() ?? "",
                apmSdkInitInWinFailReason = failReason,
            }, false);
        }
    }
}
