/*
 * xUnit creates a new instance of the class for each case, so the constructor and Dispose wrap
 * every case. Cases set up states such as a trial already seven days old, or a last run yesterday,
 * by writing values directly with setRegKey, encrypted with EncryptClass. RunTime reads the day
 * count back through getRegKey and DecryptAES.
 */
using System;
using Xunit;

namespace BRARENEX.Common.Tests
{
    /// <summary>
    /// The trial check on Mono's registry; each case starts on a machine with no key and leaves none.
    /// </summary>
    public class RegKeyHelperTests : IDisposable
    {
        public RegKeyHelperTests()
        {
            RegKeyHelper.DeleteRegistInformation();
        }

        public void Dispose()
        {
            // Stop is called after every case, including cases that never called Start.
            RegKeyHelper.Stop();
            RegKeyHelper.DeleteRegistInformation();
        }

        private static string RunTime()
        {
            string runTime;
            RegKeyHelper.getRegKey(out runTime, "RunTime");
            return EncryptClass.DecryptAES(runTime);
        }

        [Fact]
        public void Start_OnAMachineWithNoKey_BeginsTheSevenDayTrial()
        {
            RegKeyHelper.Start();

            Assert.True(RegKeyHelper.CheckResult);
            Assert.Equal("7", RegKeyHelper.ResidueDate);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), RegKeyHelper.SetupTime);
            Assert.Equal("0", RunTime());
        }

        [Fact]
        public void CheckRegKey_FailsOnceTheTrialHasRunSevenDays()
        {
            // update_RunTime is called first, then RunTime is overwritten with an encrypted 7 to
            // stand for a trial that has been used up.
            RegKeyHelper.update_RunTime();
            RegKeyHelper.setRegKey(EncryptClass.EncryptAES("7"), "RunTime");

            // Seven days used out of seven fails the check and leaves 7 - 7 = 0 days.
            Assert.False(RegKeyHelper.checkRegKey_IsExpire());
            Assert.Equal("0", RegKeyHelper.ResidueDate);
        }

        [Fact]
        public void UpdateRunTime_CountsADayOnlyWhenLastDateIsAnEarlierDay()
        {
            RegKeyHelper.update_RunTime();
            // Setting LastDate to yesterday makes the next update count one more day, so RunTime
            // goes from 0 to 1. A second update on the same day leaves it at 1.
            RegKeyHelper.setRegKey(EncryptClass.EncryptAES(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")), "LastDate");

            RegKeyHelper.update_RunTime();
            Assert.Equal("1", RunTime());
            RegKeyHelper.update_RunTime();
            Assert.Equal("1", RunTime());
        }

        [Fact]
        public void RegisterCode_WithACodeThatDoesNotDecrypt_LeavesTheCheckFailing()
        {
            RegKeyHelper.update_RunTime();

            // ThrowsAny also accepts types derived from ArgumentOutOfRangeException. After the
            // failed registration, the check must still fail.
            Assert.ThrowsAny<ArgumentOutOfRangeException>(() => RegKeyHelper.registerCode("not-a-registration-code"));
            Assert.False(RegKeyHelper.checkRegKey_IsExpire());
        }

        [Fact]
        public void DeleteRegistInformation_RemovesTheKey()
        {
            RegKeyHelper.update_RunTime();
            RegKeyHelper.DeleteRegistInformation();

            string value;
            // getRegKey returns false once the value is gone.
            Assert.False(RegKeyHelper.getRegKey(out value, "RunTime"));
        }
    }
}
