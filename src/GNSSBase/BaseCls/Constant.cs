namespace GNSSBase.BaseCls
{
    /// <summary>
    /// GNSS常量
    /// </summary>
    public class Constant
    {
        /// <summary>
        /// GLONASS L1频率(Hz)：1602MHz + k*0.5625MHz，k为频道号
        /// </summary>
        public static double GetGloL1Fre(int channel)
        {
            return 1.602E+09 + (channel * 562500.0);
        }

        /// <summary>
        /// GLONASS L2频率(Hz)：1246MHz + k*0.4375MHz，k为频道号
        /// </summary>
        public static double GetGloL2Fre(int channel)
        {
            return 1.246E+09 + (channel * 437500.0);
        }
    }
}
