/*
 * Keeps a time-limited registration in values under HKLM\Software\m_subKey_Name: setup date, count
 * of run days, last run date, the current and earlier registration codes, and total registered
 * days, most of them AES-encrypted through EncryptClass. update_RunTime advances the day counter
 * when the calendar date changes. checkRegKey_IsExpire compares that counter with the trial limit
 * or the registered days and sets ResidueDate, and registerCode stores a new code and adds its
 * days. Start runs both once, then every five seconds on a timer. All state is static and shared,
 * and the registry helpers open keys for writing, so they need write access to HKLM.
 */
using System;
using Microsoft.Win32;

using System.Timers;
using System.Collections.Generic;

namespace BRARENEX.Common
{
    public static class RegKeyHelper
    {
        /// <summary>
        /// 试用期结束的日期天数
        /// </summary>
        private static int m_tryUseDate = 7;

        /// <summary>
        /// 注册表相对路径
        /// </summary>
        private static string m_subKey_Name = "VELNEVAN\\HCMonitor20";

        private static string m_regKey_RegCodeName = "RegCode";
        /// <summary>
        /// Overwritten by every setRegKey or getRegKey call with a custom name, so it holds the
        /// last named value accessed.
        /// </summary>
        private static string m_regKey_Name = m_regKey_RegCodeName;
        /// <summary>
        /// 注册码验证结果值
        /// </summary>
        private static bool m_checkResult = false;

        /// <summary>
        /// Holds the message of the last registry exception caught in this class; success does not
        /// clear it.
        /// </summary>
        private static string m_checkresultMsg = "";
        /// <summary>
        /// 当前使用的注册码
        /// </summary>
        private static string m_regCode = "";

        /// <summary>
        /// String caches filled during checks, e.g. RunTime "3" and ResidueDate "4". They stay
        /// empty until checkRegKey_IsExpire, or for m_setupTime the SetupTime getter, has run.
        /// </summary>
        private static string m_setupTime = "";
        private static string m_runTime = "";
        private static string m_residueDate = "";
        private static string m_regDate = "";
        /// <summary>
        /// Maps registry value names containing RegCode to their stored codes. It is filled only by
        /// getRegistedRegCodes, which Start and registerCode call, and registerCode uses it to spot
        /// a code entered before.
        /// </summary>
        public static Dictionary<string, string> m_registedRegCodes = new Dictionary<string, string>();

        /// <summary>
        /// 验证结果值
        /// </summary>
        public static bool CheckResult
        {
            get { return RegKeyHelper.m_checkResult; }
            set { RegKeyHelper.m_checkResult = value; }
        }

        public static string CheckresultMsg
        {
            get { return RegKeyHelper.m_checkresultMsg; }
            set { RegKeyHelper.m_checkresultMsg = value; }
        }

        /// <summary>
        /// 注册码
        /// </summary>
        public static string RegCode
        {
            get { return m_regCode; }
            set { m_regCode = value; }
        }

        /// <summary>
        /// 首次安装时间
        /// </summary>
        public static string SetupTime
        {
            get
            {
                // Cached after the first successful read. A missing SetupTime value is created
                // from today's date, so the first read fixes the install date; an empty string is
                // returned only when that write fails.
                if (m_setupTime != "") return m_setupTime;
                string decResult = "";
                bool hasSetupTime = getRegKey(out decResult, "SetupTime");
                if (!hasSetupTime)  //没有有效的时间
                {
                    decResult = DateTime.Now.ToString("yyyy-MM-dd");
                    bool isok = setRegKey(EncryptClass.EncryptAES(decResult), "SetupTime");
                    if (!isok) return "";
                }
                else  //如果有有效的时间
                {

                    decResult = EncryptClass.DecryptAES(decResult);
                }

                m_setupTime = decResult;
                return decResult;
            }
        }

        /// <summary>
        /// 程序启动时间
        /// </summary>
        public static string RunTime
        {
            get { return RegKeyHelper.m_runTime; }
            set { RegKeyHelper.m_runTime = value; }
        }

        /// <summary>
        /// 剩余时间
        /// </summary>
        public static string ResidueDate
        {
            // Read-only; set by checkRegKey_IsExpire to the days left, or "0" once expired.
            get { return RegKeyHelper.m_residueDate; }
        }


        /// <summary>
        /// 注册天数
        /// </summary>
        public static string RegDate
        {
            get { return RegKeyHelper.m_regDate; }
            set { RegKeyHelper.m_regDate = value; }
        }


        /// <summary>
        /// 设置注册表键值
        /// </summary>
        /// <param name="regKey"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>

        public static bool setRegKey(string regKey, string keyName = "")
        {
            try
            {
                // Both the empty name and RegCode write the RegCode value and replace the cached
                // m_regCode with the string as given; any other name writes that value unchanged.
                if (keyName == "" || keyName == "RegCode")
                {
                    RegistryKey lmKey = Registry.LocalMachine;
                    RegistryKey softWareKey = lmKey.OpenSubKey("Software", true);
                    // The subkey is created on first write, so writes succeed on a fresh machine.
                    // Without the rights to open LocalMachine for writing, the catch records the
                    // error and false is returned.
                    RegistryKey constomerKey = softWareKey.OpenSubKey(RegKeyHelper.m_subKey_Name, true);
                    if (constomerKey == null)
                    {
                        constomerKey = softWareKey.CreateSubKey(RegKeyHelper.m_subKey_Name);
                    }
                    constomerKey.SetValue("RegCode", regKey);

                    m_regCode = regKey;
                    return true;
                }

                RegKeyHelper.m_regKey_Name = keyName;
                RegistryKey lmKey2 = Registry.LocalMachine;
                RegistryKey softWareKey2 = lmKey2.OpenSubKey("Software", true);
                RegistryKey constomerKey2 = softWareKey2.OpenSubKey(RegKeyHelper.m_subKey_Name, true);
                if (constomerKey2 == null)
                {
                    constomerKey2 = softWareKey2.CreateSubKey(RegKeyHelper.m_subKey_Name);
                }
                constomerKey2.SetValue(RegKeyHelper.m_regKey_Name, regKey);

                return true;

            }
            catch (Exception e)
            {
                RegKeyHelper.m_checkresultMsg = e.Message;
            }
            return false;
        }

        /// <summary>
        /// 获取注册表键值 
        /// </summary>
        /// <param name="regKey"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static bool getRegKey(out string regKey, string keyName = "")
        {
            // regKey is empty whenever false is returned, whether the subkey is missing, the value
            // is missing or an exception occurred.
            regKey = "";
            try
            {
                if (keyName == "" || keyName == "RegCode")
                {
                    RegistryKey lmKey = Registry.LocalMachine;
                    RegistryKey softWareKey = lmKey.OpenSubKey("Software", true);
                    RegistryKey constomerKey = softWareKey.OpenSubKey(RegKeyHelper.m_subKey_Name, true);
                    if (constomerKey == null) return false;
                    object regobj = constomerKey.GetValue("RegCode");
                    if (regobj != null)
                        regKey = regobj.ToString();
                    else
                        return false;

                    // Reading RegCode replaces the cached m_regCode with the stored,
                    // still-encrypted code; checkRegKey_IsExpire later replaces it with the
                    // decrypted text.
                    m_regCode = regKey;
                    return true;
                }

                RegKeyHelper.m_regKey_Name = keyName;
                RegistryKey lmKey2 = Registry.LocalMachine;
                RegistryKey softWareKey2 = lmKey2.OpenSubKey("Software", true);
                RegistryKey constomerKey2 = softWareKey2.OpenSubKey(RegKeyHelper.m_subKey_Name, true);
                if (constomerKey2 == null) return false;
                object regobj2 = constomerKey2.GetValue(RegKeyHelper.m_regKey_Name);
                if (regobj2 != null)
                    regKey = regobj2.ToString();
                else
                    return false;
                return true;

            }
            catch (Exception e)
            {
                RegKeyHelper.m_checkresultMsg = e.Message;
            }
            return false;
        }


        /// <summary>
        /// 试用检查
        /// </summary>
        /// <returns></returns>
        public static bool checkRegKey_IsExpire_old()
        {
            #region  检查参数
            // Older variant of checkRegKey_IsExpire with the same registry steps. It sets no
            // ResidueDate, and for a registered code it also requires today to fall between the
            // code's start and expiry dates.
            string decResult = "";
            //检查初次安装时间
            bool hasSetupTime = getRegKey(out decResult, "SetupTime");
            if (!hasSetupTime)  //没有有效的时间
            {

                // Missing values are created with defaults, today for SetupTime and 0 for RunTime;
                // if a write fails, the check reports expired.
                decResult = DateTime.Now.ToString("yyyy-MM-dd");
                bool isok = setRegKey(EncryptClass.EncryptAES(decResult), "SetupTime");
                if (!isok) return false;
            }
            else  //如果有有效的时间
            {
                decResult = EncryptClass.DecryptAES(decResult);
            }
            m_setupTime = decResult;

            //检查程序启动时间
            string decResult2 = "0";
            bool hasRunTime = getRegKey(out decResult2, "RunTime");
            if (!hasRunTime)  //没有有效的时间
            {
                decResult2 = "0";
                bool isok = setRegKey(EncryptClass.EncryptAES(decResult2), "RunTime");
                if (!isok) return false;
            }
            else  //如果有有效的时间
            {
                decResult2 = EncryptClass.DecryptAES(decResult2);
            }
            m_runTime = decResult2;
            #endregion

            #region 检查注册码是否有效果
            string decResult3 = "";
            bool hasRegCode = getRegKey(out decResult3, "RegCode");

            if (!hasRegCode)  //如果注册码没有注册 
            {
                // int.TryParse sets rt to 0 when parsing fails, so the int.MaxValue start value is
                // always replaced. With a 7-day trial, RunTime 7 still passes and 8 fails.
                int rt = int.MaxValue;
                int.TryParse(decResult2, out rt);
                if (rt > m_tryUseDate)
                    return false;
                else
                    return true;
            }
            else  //如果到期 则提示到期
            {
                // The decrypted code is read as a 10-character start date, the machine key, then a
                // 10-character expiry date. A non-empty result shorter than 20 characters makes
                // Substring throw, and the exception propagates to the caller.
                string decResult5 = EncryptClass.DecryptAES(decResult3, "<REG_CODE_KEY>");
                m_regCode = decResult5;
                if (decResult5.Length == 0) return false;
                string startTime = decResult5.Substring(0, 10);
                string expireTime = decResult5.Substring(decResult5.Length - 10, 10);
                string midString = decResult5.Substring(10, decResult5.Length - 20);
                if (midString != EncryptClass.GetMachineKey()) return false;
                // Today is taken at midnight, so both the start day and the expiry day count as
                // inside the range.
                if (DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")) < DateTime.Parse(startTime) || DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")) > DateTime.Parse(expireTime))
                {
                    return false;
                }
                //检查运行时间是否超限
                double totalDay = (DateTime.Parse(expireTime) - DateTime.Parse(startTime)).TotalDays;
                int rt1020 = int.MaxValue;
                int.TryParse(decResult2, out rt1020);
                // The span here is the plain difference in days, so a code whose dates are 30 days
                // apart allows RunTime up to 30.
                if (rt1020 > totalDay)
                    return false;
                else
                    return true;
            }
            #endregion
        }


        /// <summary>
        /// Current check. It sets m_setupTime and m_runTime, decides validity and stores the days
        /// left in m_residueDate; Start and the timer assign its result to CheckResult.
        /// </summary>
        public static bool checkRegKey_IsExpire()
        {
            #region  检查参数
            string decResult = "";
            //检查初次安装时间
            bool hasSetupTime = getRegKey(out decResult, "SetupTime");
            if (!hasSetupTime)  //没有有效的时间
            {

                decResult = DateTime.Now.ToString("yyyy-MM-dd");
                bool isok = setRegKey(EncryptClass.EncryptAES(decResult), "SetupTime");
                if (!isok) return false;
            }
            else  //如果有有效的时间
            {
                decResult = EncryptClass.DecryptAES(decResult);
            }
            m_setupTime = decResult;

            //检查程序启动时间
            string decResult2 = "0";
            bool hasRunTime = getRegKey(out decResult2, "RunTime");
            if (!hasRunTime)  //没有有效的时间
            {
                decResult2 = "0";
                bool isok = setRegKey(EncryptClass.EncryptAES(decResult2), "RunTime");
                if (!isok) return false;
            }
            else  //如果有有效的时间
            {
                decResult2 = EncryptClass.DecryptAES(decResult2);
            }
            m_runTime = decResult2;
            #endregion

            #region 检查注册码是否有效果
            string decResult3 = "";
            bool hasRegCode = getRegKey(out decResult3, "RegCode");

            if (!hasRegCode)  //如果注册码没有注册 
            {
                int rt = int.MaxValue;
                int.TryParse(decResult2, out rt);
                // Trial rule: days left are 7 minus RunTime, and an unparsable RunTime counts as
                // 0. E.g. RunTime 3 leaves "4" and passes; RunTime 7 or more leaves "0" and fails.
                if (m_tryUseDate - rt <= 0)
                {
                    m_residueDate = "0";
                    return false;
                }
                else
                {
                    m_residueDate = (m_tryUseDate - rt).ToString();
                    return true;
                }
            }
            else  //如果到期 则提示到期
            {
                // Only the machine key in the middle of the code is compared here; the start and
                // expiry dates serve just to compute the span and are not compared with today.
                string decResult5 = EncryptClass.DecryptAES(decResult3, "<REG_CODE_KEY>");
                m_regCode = decResult5;
                if (decResult5.Length == 0) return false;
                string startTime = decResult5.Substring(0, 10);
                string expireTime = decResult5.Substring(decResult5.Length - 10, 10);
                string midString = decResult5.Substring(10, decResult5.Length - 20);
                // 比较机器码
                if (midString != EncryptClass.GetMachineKey()) return false;
                //检查运行时间是否超限
                int totalDay = (DateTime.Parse(expireTime) - DateTime.Parse(startTime)).Days + 1;//这里计算出来是相差多少天，注册第一天时，本身就要算1天，所以要＋1

                #region  拆分

                // A RegDate value, written by registerCode and accumulated across codes, takes
                // precedence over the current code's span. E.g. two 31-day codes give RegDate 62
                // while totalDay is only 31.
                string decResult6 = "0";
                bool hasRegDate = getRegKey(out decResult6, "RegDate");
                if (!hasRegDate || decResult6 == "")  //如果没有注册天数 则设置为字符串截取的天数
                {
                    m_regDate = totalDay.ToString();
                }
                else //则从注册表读取出来
                {
                    m_regDate = EncryptClass.DecryptAES(decResult6);
                }
                int rt1020 = int.MaxValue;
                int regDate = int.MaxValue;
                // m_runTime was set from RunTime above. Either value that does not parse becomes
                // 0, and a RegDate of 0 makes the check fail.
                int.TryParse(m_runTime, out rt1020);
                int.TryParse(m_regDate, out regDate);
                // E.g. RegDate 31 and RunTime 10 leave "21"; RunTime 31 leaves "0" and fails.
                if (rt1020 >= regDate)
                {
                    m_residueDate = "0";
                    return false;
                }
                else
                {
                    m_residueDate = (regDate - rt1020).ToString();
                    return true;
                }
                #endregion

            }
            #endregion
        }

        /// <summary>
        /// update  runtime time
        /// </summary>
        /// <returns></returns>
        public static bool update_RunTime()
        {
            #region  检查参数
            // Counts days of use: RunTime goes up by one whenever the current date differs from
            // the stored LastDate, and LastDate then moves to today.
            string decResult = "";
            //检查初次安装时间
            bool hasSetupTime = getRegKey(out decResult, "SetupTime");
            if (!hasSetupTime)  //没有有效的时间
            {

                decResult = DateTime.Now.ToString("yyyy-MM-dd");
                bool isok = setRegKey(EncryptClass.EncryptAES(decResult), "SetupTime");
                if (!isok) return false;
            }
            else  //如果有有效的时间
            {
                decResult = EncryptClass.DecryptAES(decResult);
            }


            //检查程序启动时间
            string decResult2 = "0";
            bool hasRunTime = getRegKey(out decResult2, "RunTime");
            if (!hasRunTime)  //没有有效的时间
            {
                decResult2 = "0";
                bool isok = setRegKey(EncryptClass.EncryptAES(decResult2), "RunTime");
                if (!isok) return false;
            }
            else  //如果有有效的时间
            {
                decResult2 = EncryptClass.DecryptAES(decResult2);
            }


            #endregion
            // The initial value is replaced, because getRegKey clears its out value. A missing
            // LastDate is created as today, so the first run does not count a day.
            string decResult3 = DateTime.Now.ToString("yyyy-MM-dd");
            bool hasLastDate = getRegKey(out decResult3, "LastDate");
            if (!hasLastDate)  //没有有效的时间
            {
                decResult3 = DateTime.Now.ToString("yyyy-MM-dd");
                bool isok = setRegKey(EncryptClass.EncryptAES(decResult3), "LastDate");
                if (!isok) return false;
            }
            else  //如果有有效的时间
            {
                decResult3 = EncryptClass.DecryptAES(decResult3);
            }
            //检查运行时间
            int rt = int.MaxValue;
            int.TryParse(decResult2, out rt);
            //检查程序最后运行时间 如果跨越一天了
            TimeSpan time = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")) - DateTime.Parse(decResult3);
            // Math.Abs makes a backward date change count too, and a gap of several days still
            // adds only one. E.g. LastDate three days ago with RunTime 2 becomes RunTime 3 and
            // LastDate today.
            if (Math.Abs(time.Days) > 0)
            {
                rt++;
                decResult2 = rt.ToString();
                // RunTime is written before LastDate, so if the LastDate write fails, the next
                // call still sees the old date and increments again.
                bool isok2 = setRegKey(EncryptClass.EncryptAES(decResult2), "RunTime");
                if (!isok2) return false;
                bool isok = setRegKey(EncryptClass.EncryptAES(DateTime.Now.ToString("yyyy-MM-dd")), "LastDate");
                if (!isok) return false;
            }
            return true;


        }
        /// <summary>
        /// 注册新的注册码，并在原有注册天数上累加
        /// </summary>
        /// <param name="regCode"></param>
        /// <returns></returns>
        public static int registerCode(string regCode)
        {
            // Returns 0 after a new code is stored, 1 if the exact code text is already among the
            // stored RegCode values, 2 if writing RegCode failed and 3 if writing its timestamped
            // copy failed. CheckResult is refreshed for 0 and 1.
            string decResult4 = "";
            string midString = "";
            // The previous RegCode is read before it is overwritten, so an empty result marks the
            // first registration on this machine; the call also sets m_regCode to that stored
            // value.
            getRegKey(out decResult4, "RegCode");

            // Compares the raw code text. Because the dictionary is filled only by
            // getRegistedRegCodes, nothing counts as already registered before Start has run.
            foreach (KeyValuePair<string, string> regCodeKv in m_registedRegCodes)
            {
                if (regCodeKv.Value == regCode)
                {
                    CheckResult = checkRegKey_IsExpire();
                    return 1;
                }
            }

            //否则新增一个注册码 在原来的基础上增加 
            if (!setRegKey(regCode, "")) return 2;
            // Each code is also stored under its own value name with a timestamp to the second,
            // which getRegistedRegCodes later picks up because the name contains RegCode.
            if (!setRegKey(regCode, ("RegCode_" + DateTime.Now.ToString("yyyyMMdd-HHmmss")))) return 3;

            // Same layout as in checkRegKey_IsExpire; the machine key in the middle is not
            // compared here.
            string decResult5 = EncryptClass.DecryptAES(regCode, "<REG_CODE_KEY>");
            string fristRegDate = decResult5.Substring(0, 10);
            string endRegDate = decResult5.Substring(decResult5.Length - 10, 10);

            midString = decResult5.Substring(10, decResult5.Length - 20);
            //获得 ID 该电脑注册的id所注册的天数
            #region  拆分
            m_regCode = decResult5;
            // Inclusive span: dates 30 days apart give 31 registered days.
            int regDate = (DateTime.Parse(endRegDate) - DateTime.Parse(fristRegDate)).Days + 1;
            // First registration sets RegDate to this span and resets RunTime to 0. Later ones add
            // the span to the existing RegDate and leave RunTime alone, e.g. RegDate 31 plus a new
            // 31-day code gives 62.
            if (decResult4 == "")
            {
                //写入注册天数
                setRegKey(EncryptClass.EncryptAES(regDate.ToString()), "RegDate");
                //初始化 程序运行时间为0 
                setRegKey(EncryptClass.EncryptAES("0"), "RunTime");
            }
            else
            {
                //检查之前已经注册了  几天了 
                string decResult6 = "";
                bool hasRegDate = getRegKey(out decResult6, "RegDate");
                // int.Parse throws if RegDate is missing or does not decrypt to a number. The
                // exception leaves registerCode after the new code has already been written.
                int rt1020 = int.Parse(EncryptClass.DecryptAES(decResult6));

                //新累加的时间
                setRegKey(EncryptClass.EncryptAES((rt1020 + regDate).ToString()), "RegDate");
            }
            #endregion
            //注册成功
            CheckResult = checkRegKey_IsExpire();
            // Refreshes the dictionary so a later call recognises the code just stored.
            getRegistedRegCodes();
            return 0;
        }

        /// <summary>
        /// Rebuilds m_registedRegCodes from every value name containing RegCode, both the current
        /// RegCode and the timestamped copies. If the subkey is missing, it returns false and keeps
        /// the previous entries.
        /// </summary>
        private static bool getRegistedRegCodes()
        {
            try
            {
                RegistryKey lmKey = Registry.LocalMachine;
                RegistryKey softWareKey = lmKey.OpenSubKey("Software", true);
                RegistryKey constomerKey = softWareKey.OpenSubKey(RegKeyHelper.m_subKey_Name, true);
                if (constomerKey == null) return false;
                object regobj = constomerKey.GetValue("RegCode");

                m_registedRegCodes.Clear();
                String[] names = constomerKey.GetValueNames();
                foreach (string name in names)
                {
                    if (name.Contains("RegCode"))
                    {
                        object regobj2 = constomerKey.GetValue(name);

                        if (regobj2 != null) m_registedRegCodes.Add(name, regobj2.ToString());
                    }
                }

                return true;

            }
            catch (Exception e)
            {
                RegKeyHelper.m_checkresultMsg = e.Message;
            }
            return false;
        }

        public static void DeleteRegistInformation()
        {
            RegistryKey lmKey = Registry.LocalMachine;
            RegistryKey softWareKey = lmKey.OpenSubKey("Software", true);
            // throwOnMissingSubKey is false, so this does nothing when nothing is stored;
            // otherwise all values, SetupTime and RunTime included, are removed together.
            softWareKey.DeleteSubKey(m_subKey_Name, false);
            softWareKey.Close();
        }

        /// <summary>
        /// 每隔 毫秒 去检查注册码的有效性
        /// </summary>
        public static Timer m_timer = null;

        public static void Start()
        {
            // Sets the calling thread's culture to en before the date formatting and parsing done
            // by the first checks.
            System.Threading.Thread.CurrentThread.CurrentCulture =
  System.Globalization.CultureInfo.CreateSpecificCulture("en");
            update_RunTime();//如果启动则自动更新运行天数
            RegKeyHelper.CheckResult = RegKeyHelper.checkRegKey_IsExpire();
            // The timer is created once and reused, so a later Start only restarts it; every 5000
            // ms it repeats the run-day update and the check.
            if (m_timer == null)
            {
                m_timer = new Timer();
                m_timer.Interval = 5000;
                m_timer.Elapsed += new ElapsedEventHandler(m_timer_Elapsed);
            }
            m_timer.Start();
            // Loaded after the first check, so registerCode's duplicate test has data once Start
            // has returned.
            getRegistedRegCodes();
        }

        public static void Stop()
        {
            if (m_timer != null)
            {
                m_timer.Stop();
            }
        }

        static void m_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                update_RunTime();//如果启动则自动更新运行天数
                RegKeyHelper.CheckResult = RegKeyHelper.checkRegKey_IsExpire();
            }
            catch (Exception ex)
            {
                // Exceptions from a tick are discarded. A failed registry or parse step leaves
                // CheckResult at its previous value, and the timer keeps running.
                ex.ToString();
            }
        }
    }
}
