/*
 * Holds a GPS time as a week number and the seconds within that week.
 */
namespace GNSSBase.BaseCls
{
    /// <summary>
    /// GPS时间：GPS周与周内秒
    /// </summary>
    public class GPStime
    {
        public int Week;
        public double Sow;

        public GPStime()
        {
        }

        public GPStime(int week, double sow)
        {
            Week = week;
            Sow = sow;
        }
    }
}
