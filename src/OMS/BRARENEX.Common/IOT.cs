/*
 * Serializable data holders for an IOT quality-check result, with public fields per satellite
 * constellation and frequency band; no logic runs here.
 */
using System;

namespace BRARENEX.Common
{
    //千寻2.0 IOT接口
    [Serializable]
    public class IOTQCResult
    {
        /// <summary>
        /// 建议采取的措施
        /// </summary>
        public int suggested_measures;
        /// <summary>
        /// 当前时间，Unix时间戳
        /// </summary>
        public string time;
        /// <summary>
        /// 是否合格标识
        /// </summary>
        public bool qualified;
        
        /// <summary>
        /// 各个星座上的差值
        /// </summary>
        public float GPS_L1;
        /// <summary>
        /// Same meaning as GPS_L1, for the other bands of each constellation.
        /// </summary>
        public float GPS_L2;
        public float GPS_L5;
        public float GLO_L1;
        public float GLO_L2;
        public float BDS_B1;
        public float BDS_B2;
        public float BDS_B3;

        /// <summary>
        /// 各个星座的单系统完好性风险
        /// </summary>
        public double GPS_integrity_rate;
        public double GLO_integrity_rate;
        public double BDS_integrity_rate;

        /// <summary>
        /// 各个星座的周跳比
        /// </summary>
        public int GPS_cycle_slip_ratio;
        public int GLO_cycle_slip_ratio;
        public int BDS_cycle_slip_ratio;

    }
    /// <summary>
    /// Pairs a station name with its result; iotQCResult is created with the object, so it is
    /// non-null until a caller replaces it.
    /// </summary>
    [Serializable]
    public class OneStaIOTQC
    {
        //测站名称
        public String Name;

        //IOT检测结果
        public IOTQCResult iotQCResult=new IOTQCResult();
    }
}
