/*
 * Holds process-wide GNSS constants and shared mutable state: combination frequencies and
 * wavelengths for three systems, Earth and time constants, a float lookup table, and a mapping
 * from system code and prn to one satellite index. The GPS and BeiDou sets are fixed by static
 * initializers that use the GPS L1/L2 and BeiDou B1/B2 frequencies. The GLONASS set starts at zero
 * and stays unusable until UpdateGLOLcCoef is called for a channel. Every member is static, so any
 * change is seen by all callers at once.
 */
namespace BRARENEX.Common
{
    using GNSSBase.BaseCls;

    public class MonitorCommon
    {
        public static int StationResultMessageLength = 51;
        public const int satellitePeriod = 86164;
        /// <summary>
        /// 2592000 seconds is 30 × 86400, thirty days.
        /// </summary>
        public static double CheckDogPromptOuttime = 2592000.0;
        /// <summary>
        /// Single shared instance, so changing its contents changes it for every reader.
        /// </summary>
        public static GPStime CurrentNavTime = new GPStime();
        public static double LcCoef1_G = 77.0;
        public static double LcCoef2_G = -60.0;
        /// <summary>
        /// L1 minus L2: 1575.42 MHz − 1227.6 MHz = 347.82 MHz.
        /// </summary>
        public static double Fw_G = 347820000.0;
        /// <summary>
        /// Static initializers run in textual order, so this reads the LcCoef fields above; moving
        /// it before them would read 0. With 77 and −60 it is 77 × 1575.42 MHz − 60 × 1227.6 MHz =
        /// 47651.34 MHz.
        /// </summary>
        public static double Fc_G = (LcCoef1_G * 1.57542E+09) + (LcCoef2_G * 1.2276E+09);
        public static double Fg_G = (-LcCoef2_G * 1.57542E+09) - (LcCoef1_G * 1.2276E+09);
        /// <summary>
        /// Wavelength in metres as light speed over frequency; for 347.82 MHz that is about 0.862
        /// m.
        /// </summary>
        public static double Bw_G = 299792458.0 / Fw_G;
        public static double Bc_G = 299792458.0 / Fc_G;
        public static double Bg_G = 299792458.0 / Fg_G;
        /// <summary>
        /// 77.59322 / 60 equals the B1/B2 ratio 1561.098 / 1207.14 = 1.29322, just as 77 / 60
        /// equals 1575.42 / 1227.6 for GPS.
        /// </summary>
        public static double LcCoef1_C = 77.59322;
        public static double LcCoef2_C = -60.0;
        /// <summary>
        /// B1 minus B2: 1561.098 MHz − 1207.14 MHz = 353.958 MHz.
        /// </summary>
        public static double Fw_C = 353958000.0;
        public static double Fc_C = (LcCoef1_C * 1.561098E+09) + (LcCoef2_C * 1.20714E+09);
        public static double Fg_C = (-LcCoef2_C * 1.561098E+09) - (LcCoef1_C * 1.20714E+09);
        public static double Bw_C = 299792458.0 / Fw_C;
        public static double Bc_C = 299792458.0 / Fc_C;
        public static double Bg_C = 299792458.0 / Fg_C;
        public static double LcCoef1_R = 77.14;
        public static double LcCoef2_R = -60.0;
        public static double F1_R = 0.0;
        public static double F2_R = 0.0;
        public static double Fw_R = 0.0;
        public static double Fc_R = 0.0;
        public static double Fg_R = 0.0;
        public static double B1_R;
        public static double B2_R;
        /// <summary>
        /// These initializers divide by the zero frequencies above, and double division by zero
        /// does not throw in C#. So Bw_R, Bc_R and Bg_R start as positive infinity, and B1_R and
        /// B2_R start as 0, until UpdateGLOLcCoef assigns them.
        /// </summary>
        public static double Bw_R = 299792458.0 / Fw_R;
        public static double Bc_R = 299792458.0 / Fc_R;
        public static double Bg_R = 299792458.0 / Fg_R;
        /// <summary>
        /// Recomputes the GLONASS set for one frequency channel from the L1 and L2 frequencies
        /// returned by Constant, using the same formulas as the fixed GPS and BeiDou fields. The
        /// results overwrite shared statics, so they describe only the channel passed most
        /// recently. Work that spans several channels has to call this again for each one.
        /// </summary>
        public static void UpdateGLOLcCoef(int channel)
        {
            F1_R = Constant.GetGloL1Fre(channel);
            F2_R = Constant.GetGloL2Fre(channel);
            // Scaling the frequency ratio to 60 keeps LcCoef1_R / −LcCoef2_R equal to F1_R / F2_R,
            // the same pattern as the GPS and BeiDou coefficients. A zero F2_R makes this infinite
            // or NaN.
            LcCoef1_R = (F1_R / F2_R) * 60.0;
            LcCoef2_R = -60.0;
            Fw_R = F1_R - F2_R;
            Fc_R = (LcCoef1_R * F1_R) + (LcCoef2_R * F2_R);
            Fg_R = (-LcCoef2_R * F1_R) - (LcCoef1_R * F2_R);
            // Same light speed as the initializers, written in exponent form.
            B1_R = 2.99792458E+08 / F1_R;
            B2_R = 2.99792458E+08 / F2_R;
            Bw_R = 2.99792458E+08 / Fw_R;
            Bc_R = 2.99792458E+08 / Fc_R;
            Bg_R = 2.99792458E+08 / Fg_R;
        }

        public const int secondsNumberOfAWeek = 604800;
        public const int secondsNumberOfADay = 86400;
        public const int secondsNumberOfAHour = 3600;
        public const int minutesNumberOfADay = 1440;
        public const int hoursNumberOfADay = 24;
        public const double GM = 398600500000000.0;
        /// <summary>
        /// Earth rotation rate in radians per second.
        /// </summary>
        public const double we = 7.2921151467E-05;
        public const double C2 = -0.00048416685;
        public const double f = 0.003352810664747481;
        /// <summary>
        /// Equals f(2 − f) for the flattening below: 0.0033528107 × 1.9966471893 ≈ 0.0066943800.
        /// </summary>
        public const double ee = 0.00669437999014132;
        /// <summary>
        /// WGS-84 semi-major axis in metres; f above is the WGS-84 flattening 1/298.257223563.
        /// </summary>
        public const double A = 6378137.0;
        /// <summary>
        /// In radians: 12 × π / 180 ≈ 0.20944, i.e. 12 degrees. Unlike the neighbouring consts it
        /// is a static field, so it can be changed at run time.
        /// </summary>
        public static double MaxcutAngle = 0.20943951023931953;
        /// <summary>
        /// GPS relativistic clock correction constant, in seconds per square root of metre.
        /// </summary>
        public const double FR = -4.442807633E-10;
        public const int lagInterpolatorDemonstrates = 11;
        public const double factorDMF = 0.032;
        public const double DZ = 0.0002;
        public const int smoothWindow = 49;
        public const int subSectionOfZTD = 144;
        public const double initialNw = 36.0;
        public const int searchVolume = 2500;
        public const double ratio = 1.8;
        public const double c1Limit = 0.25;
        public const double cwLimit = 0.2;
        public const double gap = 4.0;
        public const double machineDelay = 0.0;
        public static int sizeOfFilterWindow = 10;
        /// <summary>
        /// The values never rise, running from 8.9 at index 0 down to 1.56 at the last index.
        /// Reading at or past the array length throws IndexOutOfRangeException.
        /// </summary>
        public static float[] F = new float[] { 
            8.9f, 8.59f, 8.31f, 8.05f, 7.81f, 7.59f, 7.38f, 7.18f, 7f, 6.83f, 
            6.67f, 6.52f, 6.37f, 6.24f, 6.11f, 5.99f, 5.87f, 5.76f, 5.66f, 5.56f, 
            5.47f, 5.38f, 5.29f, 5.21f, 5.13f, 5.05f, 4.98f, 4.91f, 4.85f, 4.78f, 
            4.72f, 4.66f, 4.6f, 4.55f, 4.49f, 4.44f, 4.39f, 4.34f, 4.3f, 4.25f, 
            4.21f, 4.17f, 4.12f, 4.08f, 4.05f, 4.01f, 3.97f, 3.94f, 3.9f, 3.87f, 
            3.84f, 3.8f, 3.77f, 3.74f, 3.71f, 3.69f, 3.66f, 3.63f, 3.6f, 3.58f, 
            3.55f, 3.53f, 3.5f, 3.48f, 3.46f, 3.43f, 3.41f, 3.39f, 3.37f, 3.35f, 
            3.33f, 3.31f, 3.29f, 3.27f, 3.25f, 3.23f, 3.22f, 3.2f, 3.18f, 3.16f, 
            3.15f, 3.13f, 3.12f, 3.1f, 3.09f, 3.07f, 3.06f, 3.04f, 3.03f, 3.01f, 
            3f, 2.99f, 2.97f, 2.96f, 2.95f, 2.93f, 2.92f, 2.91f, 2.9f, 2.88f, 
            2.87f, 2.86f, 2.85f, 2.84f, 2.83f, 2.82f, 2.81f, 2.8f, 2.78f, 2.77f, 
            2.76f, 2.75f, 2.74f, 2.74f, 2.73f, 2.72f, 2.71f, 2.7f, 2.69f, 2.68f, 
            2.67f, 2.66f, 2.65f, 2.65f, 2.64f, 2.63f, 2.62f, 2.61f, 2.6f, 2.6f, 
            2.59f, 2.58f, 2.57f, 2.57f, 2.56f, 2.55f, 2.54f, 2.54f, 2.53f, 2.52f, 
            2.52f, 2.51f, 2.5f, 2.5f, 2.49f, 2.48f, 2.48f, 2.47f, 2.46f, 2.46f, 
            2.45f, 2.45f, 2.44f, 2.43f, 2.43f, 2.42f, 2.42f, 2.41f, 2.41f, 2.4f, 
            2.39f, 2.39f, 2.38f, 2.38f, 2.37f, 2.37f, 2.36f, 2.36f, 2.35f, 2.35f, 
            2.34f, 2.34f, 2.33f, 2.33f, 2.32f, 2.32f, 2.31f, 2.31f, 2.3f, 2.3f, 
            2.29f, 2.29f, 2.29f, 2.28f, 2.28f, 2.27f, 2.27f, 2.26f, 2.26f, 2.26f, 
            2.25f, 2.25f, 2.24f, 2.24f, 2.24f, 2.23f, 2.23f, 2.22f, 2.22f, 2.22f, 
            2.21f, 2.21f, 2.2f, 2.2f, 2.2f, 2.19f, 2.19f, 2.19f, 2.18f, 2.18f, 
            2.18f, 2.17f, 2.17f, 2.17f, 2.16f, 2.16f, 2.15f, 2.15f, 2.15f, 2.15f, 
            2.14f, 2.14f, 2.14f, 2.13f, 2.13f, 2.13f, 2.12f, 2.12f, 2.12f, 2.11f, 
            2.11f, 2.11f, 2.1f, 2.1f, 2.1f, 2.1f, 2.09f, 2.09f, 2.09f, 2.08f, 
            2.08f, 2.08f, 2.08f, 2.07f, 2.07f, 2.07f, 2.06f, 2.06f, 2.06f, 2.06f, 
            2.05f, 2.05f, 2.05f, 2.05f, 2.04f, 2.04f, 2.04f, 2.04f, 2.03f, 2.03f, 
            2.03f, 2.03f, 2.02f, 2.02f, 2.02f, 2.02f, 2.01f, 2.01f, 2.01f, 2.01f, 
            2f, 2f, 2f, 2f, 2f, 1.99f, 1.99f, 1.99f, 1.99f, 1.98f, 
            1.98f, 1.98f, 1.98f, 1.98f, 1.97f, 1.97f, 1.97f, 1.97f, 1.97f, 1.96f, 
            1.96f, 1.96f, 1.96f, 1.96f, 1.95f, 1.95f, 1.95f, 1.95f, 1.95f, 1.94f, 
            1.94f, 1.94f, 1.94f, 1.94f, 1.93f, 1.93f, 1.93f, 1.93f, 1.93f, 1.92f, 
            1.92f, 1.92f, 1.92f, 1.92f, 1.92f, 1.91f, 1.91f, 1.91f, 1.91f, 1.91f, 
            1.9f, 1.9f, 1.9f, 1.9f, 1.9f, 1.9f, 1.89f, 1.89f, 1.89f, 1.89f, 
            1.89f, 1.89f, 1.88f, 1.88f, 1.88f, 1.88f, 1.88f, 1.88f, 1.87f, 1.87f, 
            1.87f, 1.87f, 1.87f, 1.87f, 1.87f, 1.86f, 1.86f, 1.86f, 1.86f, 1.86f, 
            1.86f, 1.85f, 1.85f, 1.85f, 1.85f, 1.85f, 1.85f, 1.85f, 1.84f, 1.84f, 
            1.84f, 1.84f, 1.84f, 1.84f, 1.84f, 1.83f, 1.83f, 1.83f, 1.83f, 1.83f, 
            1.83f, 1.83f, 1.82f, 1.82f, 1.82f, 1.82f, 1.82f, 1.82f, 1.82f, 1.82f, 
            1.81f, 1.81f, 1.81f, 1.81f, 1.81f, 1.81f, 1.81f, 1.8f, 1.8f, 1.8f, 
            1.8f, 1.8f, 1.8f, 1.8f, 1.8f, 1.79f, 1.79f, 1.79f, 1.79f, 1.79f, 
            1.79f, 1.79f, 1.79f, 1.79f, 1.78f, 1.78f, 1.78f, 1.78f, 1.78f, 1.78f, 
            1.78f, 1.78f, 1.77f, 1.77f, 1.77f, 1.77f, 1.77f, 1.77f, 1.77f, 1.77f, 
            1.77f, 1.76f, 1.76f, 1.76f, 1.76f, 1.76f, 1.76f, 1.76f, 1.76f, 1.76f, 
            1.75f, 1.75f, 1.75f, 1.75f, 1.75f, 1.75f, 1.75f, 1.75f, 1.75f, 1.75f, 
            1.74f, 1.74f, 1.74f, 1.74f, 1.74f, 1.74f, 1.74f, 1.74f, 1.74f, 1.74f, 
            1.73f, 1.73f, 1.73f, 1.73f, 1.73f, 1.73f, 1.73f, 1.73f, 1.73f, 1.73f, 
            1.72f, 1.72f, 1.72f, 1.72f, 1.72f, 1.72f, 1.72f, 1.72f, 1.72f, 1.72f, 
            1.72f, 1.71f, 1.71f, 1.71f, 1.71f, 1.71f, 1.71f, 1.71f, 1.71f, 1.71f, 
            1.71f, 1.71f, 1.7f, 1.7f, 1.7f, 1.7f, 1.7f, 1.7f, 1.7f, 1.7f, 
            1.7f, 1.7f, 1.7f, 1.7f, 1.69f, 1.69f, 1.69f, 1.69f, 1.69f, 1.69f, 
            1.69f, 1.69f, 1.69f, 1.69f, 1.69f, 1.69f, 1.68f, 1.68f, 1.68f, 1.68f, 
            1.68f, 1.68f, 1.68f, 1.68f, 1.68f, 1.68f, 1.68f, 1.68f, 1.67f, 1.67f, 
            1.67f, 1.67f, 1.67f, 1.67f, 1.67f, 1.67f, 1.67f, 1.67f, 1.67f, 1.67f, 
            1.67f, 1.66f, 1.66f, 1.66f, 1.66f, 1.66f, 1.66f, 1.66f, 1.66f, 1.66f, 
            1.66f, 1.66f, 1.66f, 1.66f, 1.66f, 1.65f, 1.65f, 1.65f, 1.65f, 1.65f, 
            1.65f, 1.65f, 1.65f, 1.65f, 1.65f, 1.65f, 1.65f, 1.65f, 1.65f, 1.64f, 
            1.64f, 1.64f, 1.64f, 1.64f, 1.64f, 1.64f, 1.64f, 1.64f, 1.64f, 1.64f, 
            1.64f, 1.64f, 1.64f, 1.64f, 1.63f, 1.63f, 1.63f, 1.63f, 1.63f, 1.63f, 
            1.63f, 1.63f, 1.63f, 1.63f, 1.63f, 1.63f, 1.63f, 1.63f, 1.63f, 1.62f, 
            1.62f, 1.62f, 1.62f, 1.62f, 1.62f, 1.62f, 1.62f, 1.62f, 1.62f, 1.62f, 
            1.62f, 1.62f, 1.62f, 1.62f, 1.62f, 1.61f, 1.61f, 1.61f, 1.61f, 1.61f, 
            1.61f, 1.61f, 1.61f, 1.61f, 1.61f, 1.61f, 1.61f, 1.61f, 1.61f, 1.61f, 
            1.61f, 1.61f, 1.61f, 1.6f, 1.6f, 1.6f, 1.6f, 1.6f, 1.6f, 1.6f, 
            1.6f, 1.6f, 1.6f, 1.6f, 1.6f, 1.6f, 1.6f, 1.6f, 1.6f, 1.6f, 
            1.6f, 1.6f, 1.59f, 1.59f, 1.59f, 1.59f, 1.59f, 1.59f, 1.59f, 1.59f, 
            1.59f, 1.59f, 1.59f, 1.59f, 1.59f, 1.59f, 1.59f, 1.59f, 1.59f, 1.59f, 
            1.59f, 1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 
            1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 1.58f, 
            1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 
            1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 1.57f, 
            1.57f, 1.56f
         };
        public static bool IsDisplay = true;

        public static string cs = "";
        public static string brdc = "000";
        public static int prn = 0;
        public static int sleep = 25;

        /// <summary>
        /// Maps a system code from 0 to 3 and a prn onto one index spanning all systems. The
        /// parameter prn hides the static prn field above, so this method neither reads nor changes
        /// that field.
        /// </summary>
        public static int GetSatNo(int sys, int prn)
        {
            // Starting value only; every branch below reassigns it.
            int satNo = prn;
            if (sys == 0)
            {
                satNo = prn;
            }
            else if (sys == 1)
            {
                // The offsets stack: system 1 starts after 33 slots, system 2 after 33 + 25 = 58,
                // and system 3 after 58 + 64 = 122. For example, system 2 with prn 5 maps to 63. A
                // prn larger than its system's block lands in the next system's range.
                satNo = prn+33;
            }
            else if (sys == 2)
            {
                satNo = prn+33+25;
            }
            else if (sys == 3)
            {
                satNo = prn+33+25+64;
            }
            else
            {
                // Any other code yields 0, which is also what system 0 with prn 0 returns, so a 0
                // result does not tell the two apart.
                satNo = 0;
            }
            return satNo;
        }

        /// <summary>
        /// 0x800000 is 2^23 = 8388608.
        /// </summary>
        public const int RTCMPhaseRange = 0x800000;
    }
}
