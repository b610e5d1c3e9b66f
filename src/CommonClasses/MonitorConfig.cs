/*
 * Keeps the monitor's run-time settings as mutable static fields and derives time values from
 * them. UTC and GPS time conversions shift by the LeapSecond field. MostLeapSecond votes on the
 * leap-second values stored per string key in LeapSecondsStatistics. Each LeapSecCount records one
 * reported value and when it was last seen, which the vote uses to drop stale entries.
 */
namespace BRARENEX.Common
{
    using System;
    using System.Collections.Generic;
    using GNSSBase.BaseCls;

    public class MonitorConfig
    {
        public static Dictionary<string, LeapSecCount> LeapSecondsStatistics = new Dictionary<string, LeapSecCount>();

        /// <summary>
        /// Returns the leap-second value held by the most entries seen within the last ten minutes,
        /// or LeapSecondDefault when no entry is fresh. For example, fresh values 18, 18 and 17
        /// count as {18: 2, 17: 1} and return 18. On a tie the value enumerated first is kept,
        /// because the comparison is strict. Changing LeapSecondsStatistics during this enumeration
        /// throws InvalidOperationException.
        /// </summary>
        public static int MostLeapSecond
        {
            get
            {
                Dictionary<int, int> leapSecondCounts = new Dictionary<int, int>();
                foreach (string key in  LeapSecondsStatistics.Keys)
                {
                    // Uses local DateTime.Now, as the LeapSecCount constructor does, so both times
                    // are on the same clock.
                    if ((DateTime.Now -  LeapSecondsStatistics[key].newestTime).TotalMinutes > 10.0)
                    {
                        continue;
                    }

                    if (leapSecondCounts.ContainsKey(LeapSecondsStatistics[key].LeapSecondValue))
                    {
                        leapSecondCounts[LeapSecondsStatistics[key].LeapSecondValue]++;
                    }
                    else
                    {
                        leapSecondCounts.Add(LeapSecondsStatistics[key].LeapSecondValue, 1);
                    }
                }
                int mostLeapSecond = LeapSecondDefault;
                int mostCount = 0;
                foreach (int key in leapSecondCounts.Keys)
                {
                    if (leapSecondCounts[key] > mostCount)
                    {
                        mostLeapSecond = key;
                        mostCount = leapSecondCounts[key];
                    }
                }
                return mostLeapSecond;
            }
        }

        /// <summary>
        /// Adds the LeapSecond field, not the voted MostLeapSecond; with 18, 12:00:00 becomes
        /// 12:00:18.
        /// </summary>
        public static DateTime GetGpsTimefromUTC(DateTime utcTime)
        {
            return utcTime.AddSeconds(LeapSecond);
        }

        /// <summary>
        /// Inverse of GetGpsTimefromUTC using the same field, so a round trip returns the input
        /// only if LeapSecond is unchanged between the two calls.
        /// </summary>
        public static DateTime GetUtcTimefromGpst(DateTime gpsTime)
        {
            return gpsTime.AddSeconds(-1.0*LeapSecond);
        }

        /// <summary>
        /// Seconds since midnight divided by 86400, giving a value in [0, 1); 06:00:00 gives 21600
        /// / 86400 = 0.25.
        /// </summary>
        public static double GetFracOfDay(DateTime Time)
        {
            return (Time -  Time.Date).TotalSeconds / MonitorCommon.secondsNumberOfADay;
        }

        public static string UsedLanguage = "zh";
        public static bool IsUseX64Access = false;
        public static bool ShowHCLogo = true;
        public static string CompanyName = "";
        public static string SoftwareName = "";
        public static string LogoName = "";
        public static double PlaneLimit = 0.05;
        public static double HeightLimit = 0.1;
        public static int CPUCoreNumLimit = 0;
        public static string LBURL = "http://203.0.113.10:9011";
        public static int CLBType = 1;
        public static bool StoragePostSolutionDataToRinex = false;
        public static bool PrintPostSolutionInfoToLog = false;
        public static bool SendExceptionToMop = false;
        public static bool TargetIsStatic = true;
        public static long SleepTimeLength = 50L;

        public static int MaxLeapSecond = 30;
        public static int LeapSecondDefault = 18;
        /// <summary>
        /// Value the UTC/GPS conversions use; it starts equal to LeapSecondDefault and is separate
        /// from the vote in MostLeapSecond.
        /// </summary>
        public static int LeapSecond = 18;
        public static bool ForceUseLeapSecond = false;
        public static int SendStationDataFlowToGZPlatform = 0;
        public static bool QCSateSystem = false;
        public static bool QCObsMode = false;
        public static bool QCSampInterval = false;
        public static bool QCResoLength = false;
        public static double QCThresholdX = 0.0;
        public static double QCThresholdY = 0.0;
        public static double QCThresholdH = 0.0;
        public static double FilterThresholdX = 0.0;
        public static double FilterThresholdY = 0.0;
        public static double FilterThresholdH = 0.0;
        public static int SNRThreshold = 0;
        public static bool isUseSMN = false;
        public static string SMNUserName = "";
        public static string SMNDomainName = "";
        public static string SMNPassword = "";
        public static string SMNRegionName = "";
        public static string SMNTopicUrn = "";
        public static bool isUseOMMS = false;
        public static string OMMSUrl = "";
        public static string OMMSProjectNum = "";
        public static string OMMSProjectKey = "";
        public static double SPThreshold = 50.0;
        public static double LeapThreshold = 0.05;
        public static double DelayPercent = 10.0;
        public static double DelayLength = 2.0;
        public static double MedianFilterThreshold = 0.1;
        public static bool IsUseVote = false;
        public static bool IsIOTMonitor = false;
        public static string RTKStreamID = "L1_GP_1";
        public static string PostStreamID = "L1_GP_1";
        public static bool UseSWASBRDC = false;
        public static string RinexStoragePath = "C:\\HCMonitorV2\\Data\\";
        public static GPStime GPSTime0 = new GPStime(0, 0.0);
    }

    /// <summary>
    /// One leap-second report. newestTime must be refreshed on each report, or MostLeapSecond
    /// ignores the entry once it is more than ten minutes old.
    /// </summary>
    public class LeapSecCount
    {
        public int LeapSecondValue;
        public DateTime newestTime;

        public LeapSecCount()
        {
            LeapSecondValue = 18;
            newestTime = DateTime.Now;
        }
    }
}
