/*
 * Turns a table of timed X, Y, H coordinates into offsets from its first row, so the first output
 * row is zero and later rows show displacement from it. Columns are read by position, not by name.
 */
using System;
using System.Data;

namespace BRARENEX.Common
{
    /// <summary>
    /// 计算相对位移值
    /// </summary>
   public class DeformValueConvert
   {
       /// <summary>
       /// 从基础配置模做差 dt为最前面的内符合项坐标
       /// </summary>
       /// <param name="dt"></param>
       /// <returns></returns>
       public static DataTable GetRelativeDeformValue(DataTable dt)
       {
           // An empty table is returned as the same instance, so in that case callers get neither
           // the DataCollect name nor the new schema.
           if (dt.Rows.Count > 0)
           {
               DataTable returnTable = new DataTable();
               returnTable.TableName = "DataCollect";
               returnTable.Columns.Add("GPSTime", typeof(DateTime));
               returnTable.Columns.Add("X", typeof(Double));
               returnTable.Columns.Add("Y", typeof(Double));
               returnTable.Columns.Add("H", typeof(Double));
               // The base values are unboxed as Double, so columns 1 to 3 must hold doubles; e.g.
               // a first X of 100.5 and a later X of 101.0 give an offset of 0.5.
               Double X0 = (Double)dt.Rows[0][1];
               Double Y0 = (Double)dt.Rows[0][2];
               Double H0 = (Double)dt.Rows[0][3];

               foreach (DataRow dr in dt.Rows)
               {
                   DataRow dr1 = returnTable.NewRow();
                   dr1[0] = dr[0];
                   dr1[1] = (double)dr[1] - X0;
                   dr1[2] = (double)dr[2] - Y0;
                   dr1[3] = (double)dr[3] - H0;
                   returnTable.Rows.Add(dr1);
               }
               return returnTable;
           }
           else
           {
               return dt;
           }
       }
   }
}
