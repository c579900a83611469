/*
 * Collects the details of one crash. These cover where it happened (process, thread, method,
 * activity), what was thrown and its stack, the memory figures of the process, and when the dump
 * file was made. Further fields record how the APM SDK initialisation went and what source the
 * report came from. Every field is a string with no default, so any field left unset stays null,
 * and callers turn numbers and times into text themselves. The last two fields add the
 * conversation and the AB string current when the crash happened.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic(EventId = "050101999")]
    public class CrashReportModule : BaseModule
    {
        [ZensalioDataStatistic(Key= "abi")]
        public string abi { get; set; }

        /// <summary>
        /// isCatchedException is a string, not a bool, so the caller chooses how the flag is
        /// written.
        /// </summary>
        [ZensalioDataStatistic(Key = "is_catched_exception")]
        public string isCatchedException { get; set; }

        [ZensalioDataStatistic(Key = "process")]
        public string process { get; set; }

        [ZensalioDataStatistic(Key = "crash_type")]
        public string crashType { get; set; }

        [ZensalioDataStatistic(Key = "crash_exception_name")]
        public string crashExceptionName { get; set; }

        [ZensalioDataStatistic(Key = "crash_message")]
        public string crashMessage { get; set; }

        [ZensalioDataStatistic(Key = "crash_thread_tag")]
        public string crashThreadTag { get; set; }

        [ZensalioDataStatistic(Key = "package_name")]
        public string packageName { get; set; }

        /// <summary>
        /// The stack is held as one string, so a multi-line trace must be joined by the caller
        /// before assigning.
        /// </summary>
        [ZensalioDataStatistic(Key = "crash_thread_stack")]
        public string crashThreasStack { get; set; }

        [ZensalioDataStatistic(Key = "crash_time")]
        public string crashTime { get; set; }

        [ZensalioDataStatistic(Key = "crash_source")]
        public string crashSource { get; set; }

        [ZensalioDataStatistic(Key = "crash_method")]
        public string crashMethod { get; set; }

        [ZensalioDataStatistic(Key = "cur_activity")]
        public string curActivity { get; set; }


        /// <summary>
        /// The seven memory fields are all strings, so units and formatting are left to whoever
        /// fills them.
        /// </summary>
        [ZensalioDataStatistic(Key = "virtual_memory")]
        public string virtualMemory { get; set; }

        [ZensalioDataStatistic(Key = "peak_virtual_memory")]
        public string peakVirtualMemory { get; set; }

        [ZensalioDataStatistic(Key = "working_set")]
        public string workingSet { get; set; }

        [ZensalioDataStatistic(Key = "peak_working_set")]
        public string peakWorkingSet { get; set; }

        [ZensalioDataStatistic(Key = "private_memory")]
        public string privateMemory { get; set; }

        [ZensalioDataStatistic(Key = "page_memory")]
        public string pageMemory { get; set; }

        [ZensalioDataStatistic(Key = "peak_page_memory")]
        public string peakPageMemory { get; set; }

        [ZensalioDataStatistic(Key = "dmp_file_create_time")]
        public string dmpFileCreateTime { get; set; }

        /// <summary>
        /// The init flag and its failure reason are filled separately, and nothing here requires a
        /// reason when initialisation fails.
        /// </summary>
        [ZensalioDataStatistic(Key = "is_apm_sdk_init_in_win")]
        public string isApmSdkInitInWin { get; set; }

        [ZensalioDataStatistic(Key = "apm_sdk_init_in_win_fail_reason")]
        public string apmSdkInitInWinFailReason { get; set; }

        /// <summary>
        /// crashReportSource is free text, unlike crashSource, and the two are set independently.
        /// </summary>
        [ZensalioDataStatistic(Key = "crash_report_source")]
        public string crashReportSource { get; set; }

        //此crash上报发生时的会话ID
        [ZensalioDataStatistic(Key = "convid")]
        public string convid { get; set; }

        //此crash上报发生时 黄金手指相关的ab情况
        [ZensalioDataStatistic(Key = "av_ab_str")]
        public string av_ab_str { get; set; }
    }
}
