/*
 * Tests the GNSS helpers in MonitorCommon, MonitorConfig and DeformValueConvert, using numbers
 * worked out by hand. DeformationTable is also used by ChartTests to build its input.
 */
using System;
using System.Data;
using Xunit;

// The library keeps its settings in static fields and files of the program's folder: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRARENEX.Common.Tests
{
    public class GnssTests
    {
        [Fact]
        public void GetSatNo_NumbersEachSystemAfterThePreviousOnes()
        {
            // Numbers from later systems follow those of earlier ones. Satellite 5 becomes 5, 38,
            // 63 and 127 for systems 0 to 3, so 33, 58 and 122 numbers come before systems 1, 2
            // and 3. System 4 gives 0.
            Assert.Equal(5, MonitorCommon.GetSatNo(0, 5));
            Assert.Equal(38, MonitorCommon.GetSatNo(1, 5));
            Assert.Equal(63, MonitorCommon.GetSatNo(2, 5));
            Assert.Equal(127, MonitorCommon.GetSatNo(3, 5));
            Assert.Equal(0, MonitorCommon.GetSatNo(4, 5));
        }

        [Fact]
        public void UpdateGLOLcCoef_UsesTheFrequenciesOfTheChannel()
        {
            // At channel -7, L1 is 1602 - 3.9375 = 1598.0625 MHz and L2 is 1246 - 3.0625 =
            // 1242.9375 MHz, matching the formulas in Constant. Both the bases and the steps are
            // in the ratio 9/7, so F1/F2 is 9/7 on every channel.
            MonitorCommon.UpdateGLOLcCoef(-7);

            Assert.Equal(1602E+06 - 7 * 0.5625E+06, MonitorCommon.F1_R, 3);
            Assert.Equal(1246E+06 - 7 * 0.4375E+06, MonitorCommon.F2_R, 3);
            Assert.Equal(60.0 * 9 / 7, MonitorCommon.LcCoef1_R, 9);
            Assert.Equal(MonitorCommon.F1_R - MonitorCommon.F2_R, MonitorCommon.Fw_R, 3);
        }

        [Fact]
        public void MostLeapSecond_IsTheValueReportedMostInTheLastTenMinutes()
        {
            MonitorConfig.LeapSecondsStatistics.Clear();
            // With no statistics, the default leap second is used.
            Assert.Equal(MonitorConfig.LeapSecondDefault, MonitorConfig.MostLeapSecond);

            MonitorConfig.LeapSecondsStatistics["S01"] = new LeapSecCount { LeapSecondValue = 17 };
            MonitorConfig.LeapSecondsStatistics["S02"] = new LeapSecCount { LeapSecondValue = 19 };
            MonitorConfig.LeapSecondsStatistics["S03"] = new LeapSecCount { LeapSecondValue = 19 };
            for (int i = 4; i < 7; i++)
            {
                // These three entries are 11 minutes old, so they are left out. That leaves 17
                // once and 19 twice, so the result is 19, even though 20 was reported most often
                // overall.
                MonitorConfig.LeapSecondsStatistics["S0" + i] = new LeapSecCount { LeapSecondValue = 20, newestTime = DateTime.Now.AddMinutes(-11) };
            }
            Assert.Equal(19, MonitorConfig.MostLeapSecond);
            // Cleared again so later cases start from empty statistics.
            MonitorConfig.LeapSecondsStatistics.Clear();
        }

        [Fact]
        public void GpsTime_IsUtcShiftedByLeapSecond()
        {
            DateTime utc = new DateTime(2024, 3, 1, 18, 0, 0);
            // LeapSecond is a static setting, so it is set here rather than relied on from another
            // case.
            MonitorConfig.LeapSecond = 18;

            Assert.Equal(utc.AddSeconds(18), MonitorConfig.GetGpsTimefromUTC(utc));
            Assert.Equal(utc, MonitorConfig.GetUtcTimefromGpst(utc.AddSeconds(18)));
            // 18:00 is 18 / 24 = 0.75 of the day.
            Assert.Equal(0.75, MonitorConfig.GetFracOfDay(utc), 12);
        }

        internal static DataTable DeformationTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("GPSTime", typeof(DateTime));
            dt.Columns.Add("X", typeof(double));
            dt.Columns.Add("Y", typeof(double));
            dt.Columns.Add("H", typeof(double));
            return dt;
        }

        [Fact]
        public void GetRelativeDeformValue_SubtractsTheFirstRow()
        {
            DataTable dt = DeformationTable();
            DateTime t = new DateTime(2024, 3, 1);
            dt.Rows.Add(t, 100.0, 200.0, 50.0);
            dt.Rows.Add(t.AddSeconds(1), 100.5, 199.0, 50.25);
            dt.Rows.Add(t.AddSeconds(2), 99.75, 200.0, 50.0);

            DataTable relative = DeformValueConvert.GetRelativeDeformValue(dt);

            Assert.Equal(new object[] { t, 0.0, 0.0, 0.0 }, relative.Rows[0].ItemArray);
            // Each value minus the first row's value: 100.5 - 100 = 0.5, 199 - 200 = -1 and 50.25
            // - 50 = 0.25. The values are exact in binary, so exact equality holds.
            Assert.Equal(new object[] { t.AddSeconds(1), 0.5, -1.0, 0.25 }, relative.Rows[1].ItemArray);
            Assert.Equal(new object[] { t.AddSeconds(2), -0.25, 0.0, 0.0 }, relative.Rows[2].ItemArray);

            DataTable empty = dt.Clone();
            // An empty table comes back as the same instance, not a copy.
            Assert.Same(empty, DeformValueConvert.GetRelativeDeformValue(empty));
        }
    }
}
