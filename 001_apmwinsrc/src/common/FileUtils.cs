/*
 * Keeps the SDK's persistent state in files under the user's roaming application data folder.
 * ensureFileExist must run first: it fills the path fields, and the other file methods return
 * early or write nothing while a path is null or its file is missing. Events are stored as one
 * JSON array that is rewritten on each append, and getAllEventFromFile hands back only crash
 * events before emptying the file. Most failures are logged and passed to
 * ManagedCrashPlugins.reportCrash as caught CLR crashes, after which the method returns an empty
 * or default value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using apm_win.src.coreBase;
using apm_win.src.plugins;
using apm_win.src.plugins_event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace apm_win.src.common
{
    /// <summary>
    /// Owns three files under ApplicationData/zaldato/apmsdk: the event array, the last report
    /// time and the crash tag.
    /// </summary>
    public class FileUtils
    {
        /// <summary>
        /// Read once when the class initialises; GetFolderPath gives an empty string when the
        /// folder is unavailable, which ensureFileExist treats as failure.
        /// </summary>
        private static String appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private static String zaldato = "zaldato";
        private static String apmSdkDir = "apmsdk";
        private static String apmFileName = "apmWinStat";
        /// <summary>
        /// This field and the two other path fields below stay null until ensureFileExist sets
        /// them, and a null path makes the methods that use it skip their file work.
        /// </summary>
        private static String apmFilePath;

        private static String nativeReportTimeName = "nativeTime";
        private static String nativeReportPath;

        private static String clrCrashTagFileName = "clrCrashTag";
        private static String clrCrashTagFilePath;
        /// <summary>
        /// Creates the zaldato and apmsdk folders and the three files only where missing, and sets
        /// a path field only while it is empty. Repeat calls therefore keep the same paths and
        /// leave existing contents intact. Returns true only when every step succeeds.
        /// </summary>
        public static bool ensureFileExist()
        {
            try
            {
                if (FileUtils.appDataPath == null || FileUtils.appDataPath.Length == 0)
                {
                    return false;
                }
                string dir = Path.Combine(FileUtils.appDataPath, FileUtils.zaldato);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                string sdkDir = Path.Combine(dir, FileUtils.apmSdkDir);
                if (!Directory.Exists(sdkDir))
                {
                    Directory.CreateDirectory(sdkDir);
                }
                if (FileUtils.apmFilePath == null || FileUtils.apmFilePath.Length == 0)
                {
                    FileUtils.apmFilePath = Path.Combine(sdkDir, FileUtils.apmFileName);
                }
                ApmLogger.Info("apm ensureFileExist apmFilePath is " + FileUtils.apmFilePath);
                if (!File.Exists(FileUtils.apmFilePath))
                {
                    // File.Create returns an open stream; the empty using block closes it at once
                    // so later reads and writes can open the file.
                    using (var fs = File.Create(FileUtils.apmFilePath))
                    {

                    }
                }

                if (FileUtils.nativeReportPath == null || FileUtils.nativeReportPath.Length == 0)
                {
                    FileUtils.nativeReportPath = Path.Combine(sdkDir, FileUtils.nativeReportTimeName);
                }
                ApmLogger.Info("apm ensureFileExist nativeReportPath is " + FileUtils.nativeReportPath);
                if (!File.Exists(FileUtils.nativeReportPath))
                {
                    using (var fs = File.Create(FileUtils.nativeReportPath))
                    {

                    }
                }

                if (FileUtils.clrCrashTagFilePath == null || FileUtils.clrCrashTagFilePath.Length == 0)
                {
                    FileUtils.clrCrashTagFilePath = Path.Combine(sdkDir, FileUtils.clrCrashTagFileName);
                }
                ApmLogger.Info("apm ensureFileExist clrCrashTagFilePath is " + FileUtils.clrCrashTagFilePath);
                if (!File.Exists(FileUtils.clrCrashTagFilePath))
                {
                    using (var fs = File.Create(FileUtils.clrCrashTagFilePath))
                    {

                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception gives false, and a path not reached before the failure stays null,
                // so later reads and writes skip that file.
                ApmLogger.Error(e.ToString());
                ManagedCrashPlugins.reportCrash(new CrashEvent { crashType = "clr", isCatchException = "true" }, e, true);
            }
            return false;
        }

        /// <summary>
        /// Parses the event file as a UTF-8 JSON array and returns the entries that are crash
        /// events, deserialized as CrashEvent. An empty file returns an empty list and is not
        /// truncated. If parsing fails partway, the error is reported, the crash events read so far
        /// are returned and the file keeps its contents.
        /// </summary>
        public static List<MonitorEvent> getAllEventFromFile()
        {
            List<MonitorEvent> result = new List<MonitorEvent>();
            try
            {
                if (apmFilePath != null && File.Exists(apmFilePath))
                {
                    string jsonArray = File.ReadAllText(apmFilePath, System.Text.Encoding.UTF8);
                    ApmLogger.Info("jsonArray is " + jsonArray);
                    if (jsonArray.Length == 0)
                    {
                        return result;
                    }
                    JArray array = JArray.Parse(jsonArray);
                    for (int i = 0; i < array.Count; i++)
                    {
                        // Each element is turned back into text so it can be checked as a JObject
                        // and then handed to JsonConvert for typed deserialization.
                        string json = array[i].ToString();
                        ApmLogger.Info("jsonObject is " + json);
                        JObject jsonObject = JObject.Parse(json);
                        // Entries with any other eventTitle, or with none, are skipped; e.g. an
                        // array with one crash event and one other entry returns a list of one,
                        // and the other entry is lost when the file is truncated below.
                        if (jsonObject != null && jsonObject.ContainsKey("eventTitle") && jsonObject["eventTitle"].ToString() == "CrashEvent")
                        {
                            CrashEvent crashEvent = JsonConvert.DeserializeObject<CrashEvent>(json);
                            result.Add(crashEvent);
                        }
                    }
                    // Truncating after a full read means each stored event is returned once; the
                    // next call finds an empty file.
                    new FileStream(apmFilePath, FileMode.Truncate, FileAccess.Write).Close();
                }
                ApmLogger.Info("result " + result.Count.ToString());
                return result;
            } catch (Exception e)
            {
                ApmLogger.Error(e.ToString());
                ManagedCrashPlugins.reportCrash(new CrashEvent { crashType = "clr", isCatchException = "true" }, e, true);
            }
            return result;
        }

        /// <summary>
        /// Returns true when either the event file or the crash-tag file holds any text, judged
        /// only by length. The tag file is emptied after it is read, but the event file is not.
        /// Called after getAllEventFromFile, the event file is already empty, so the answer then
        /// rests on the tag file. Even an event file holding only an empty array, two characters
        /// long, gives true.
        /// </summary>
        public static bool isClrCrashByCheckingFile()
        {
            string jsonArray = "";
            string clrTag = "";
            try
            {
                if (apmFilePath != null && File.Exists(apmFilePath))
                {
                    jsonArray = File.ReadAllText(apmFilePath, System.Text.Encoding.Default);
                    ApmLogger.Info("apm isClrCrashByCheckingFile jsonArray is " + jsonArray);
                }
                if (clrCrashTagFilePath != null && File.Exists(clrCrashTagFilePath))
                {
                    clrTag = File.ReadAllText(clrCrashTagFilePath, System.Text.Encoding.Default);
                    ApmLogger.Info("apm isClrCrashByCheckingFile clrTag is " + clrTag);
                    new FileStream(clrCrashTagFilePath, FileMode.Truncate, FileAccess.Write).Close();
                }
            } catch (Exception e)
            {
                ApmLogger.Error(e.ToString());
                ManagedCrashPlugins.reportCrash(new CrashEvent { crashType = "clr", isCatchException = "true" }, e, true);
            }
            // Text read before an exception still counts, since both variables keep what was
            // assigned.
            return jsonArray.Length > 0 || clrTag.Length > 0;
        }

        /// <summary>
        /// Serializes the event, reads the whole stored array, appends the event and rewrites the
        /// file as UTF-8. A null event is ignored, and nothing is written while the path is unset
        /// or the file is missing. An empty file starts a new array. Content that is not a JSON
        /// array makes JArray.Parse throw, which is reported, and the event is not stored.
        /// </summary>
        public static void writeEventToFile(MonitorEvent monitorEvent)
        {
            try
            {
                if (monitorEvent == null)
                {
                    return;
                }
                string eventJson = JsonConvert.SerializeObject(monitorEvent);
                ApmLogger.Info("writeEventToFile eventJson is " + eventJson);
                JObject jobject = JObject.Parse(eventJson);
                if (apmFilePath != null && File.Exists(apmFilePath))
                {
                    string jsonArray = File.ReadAllText(apmFilePath, System.Text.Encoding.UTF8);
                    ApmLogger.Info("writeEventToFile jsonArray is " + jsonArray);
                    JArray array = new JArray();
                    if (jsonArray != null && jsonArray.Length > 0)
                    {
                        array = JArray.Parse(jsonArray);
                        array.Add(jobject);
                        File.WriteAllText(apmFilePath, array.ToString(), System.Text.Encoding.UTF8);
                    } else
                    {
                        array.Add(jobject);
                        File.WriteAllText(apmFilePath, array.ToString(), System.Text.Encoding.UTF8);
                    }
                }
            } catch (Exception e)
            {
                ApmLogger.Error(e.ToString());
                ManagedCrashPlugins.reportCrash(new CrashEvent { crashType = "clr", isCatchException = "true" }, e, true);
            }

        }

        /// <summary>
        /// Returns the creation time of each file directly inside dir, not in subfolders, as Unix
        /// seconds, in the order Directory.GetFiles lists them. A missing folder gives an empty
        /// list, and an error returns the times gathered so far.
        /// </summary>
        public static List<long> getAllFileTime(string dir)
        {
            List<long> list = new List<long>();
            try
            {
                if (!Directory.Exists(dir))
                {
                    return list;
                }
                string[] fileList = Directory.GetFiles(dir);
                foreach (string file in fileList)
                {
                    // GetCreationTimeUtc yields a UTC DateTime, so the DateTimeOffset carries a
                    // zero offset and the seconds count from the Unix epoch in UTC.
                    long time = new DateTimeOffset(File.GetCreationTimeUtc(file)).ToUnixTimeSeconds();
                    list.Add(time);
                }
            } catch (Exception e)
            {
                ApmLogger.Error(e.ToString());
                ManagedCrashPlugins.reportCrash(new CrashEvent { crashType = "clr", isCatchException = "true" }, e, true);
            }
            return list;
        }

        /// <summary>
        /// Returns the stored text unparsed, or an empty string when the path is unset or the file
        /// is missing. Only IOException is caught here, so other exceptions reach the caller.
        /// </summary>
        public static string getLastReportTime()
        {
            string reportTime = "";
            if (nativeReportPath == null || !File.Exists(nativeReportPath))
            {
                return reportTime;
            }
            try
            {
                reportTime = File.ReadAllText(nativeReportPath, System.Text.Encoding.UTF8);
                ApmLogger.Info("apm getLastReportTime reportTime is " + reportTime);
            }
            catch (IOException e)
            {
                ApmLogger.Error(e.ToString());
                ManagedCrashPlugins.reportCrash(new CrashEvent { crashType = "clr", isCatchException = "true" }, e, true);
            }
            return reportTime;
        }

        /// <summary>
        /// Replaces the file's content with nowReportTime as UTF-8 text, which getLastReportTime
        /// later returns unchanged. Does nothing until ensureFileExist has created the file, and
        /// catches only IOException.
        /// </summary>
        public static void writeLastReportTime(String nowReportTime)
        {
            if (nativeReportPath == null || !File.Exists(nativeReportPath))
            {
                return;
            }
            try
            {
                new FileStream(nativeReportPath, FileMode.Truncate, FileAccess.Write).Close();
                ApmLogger.Info("writeLastReportTime nowReportTime is " + nowReportTime);
                File.WriteAllText(nativeReportPath, nowReportTime, System.Text.Encoding.UTF8);
            }
            catch (IOException e)
            {
                ApmLogger.Error(e.ToString());
                ManagedCrashPlugins.reportCrash(new CrashEvent { crashType = "clr", isCatchException = "true" }, e, true);
            }

        }
        
        
        /// <summary>
        /// Yields 18 digits with no separators (year, month, day, hour, minute, second, four
        /// fractional digits) in the value's own time zone kind. For example, 5.1234 seconds past a
        /// minute ends in 051234. With four-digit years, text order matches time order.
        /// </summary>
        public static string GetTimestamp(DateTime value)
        {
            return value.ToString("yyyyMMddHHmmssffff");
        }
    }

    

}
