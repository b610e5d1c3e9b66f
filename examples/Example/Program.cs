/*
 * Runs a console walk-through of the BRARENEX.Common helpers, with RegKeyHelper.Start first and
 * RegKeyHelper.Stop on each way out. CheckResult is read only after Start; when it is false the
 * program prints a message and ends early. Otherwise it prints the remaining trial days, the GPS
 * time, a satellite number, relative deformation for three sample rows, a resource text and a port
 * check.
 */
using System;
using System.Data;
using BRARENEX.Common;

namespace Example
{
    class Program
    {
        static void Main()
        {
            RegKeyHelper.Start();
            if (!RegKeyHelper.CheckResult)
            {
                Console.WriteLine("The trial has ended and no valid registration code is registered.");
                // Stop is needed on this early return too, so each path that called Start also
                // calls Stop.
                RegKeyHelper.Stop();
                return;
            }
            Console.WriteLine("Trial days left: " + RegKeyHelper.ResidueDate);
            Console.WriteLine("GPS time now: " + MonitorConfig.GetGpsTimefromUTC(DateTime.UtcNow).ToString("yyyy-MM-dd HH:mm:ss"));
            Console.WriteLine("Satellite number of BeiDou C05: " + MonitorCommon.GetSatNo(3, 5));

            DataTable dt = new DataTable();
            dt.Columns.Add("GPSTime", typeof(DateTime));
            dt.Columns.Add("X", typeof(double));
            dt.Columns.Add("Y", typeof(double));
            dt.Columns.Add("H", typeof(double));
            dt.Rows.Add(new DateTime(2024, 3, 1, 0, 0, 0), 3385012.1234, 512340.5678, 45.6789);
            dt.Rows.Add(new DateTime(2024, 3, 1, 1, 0, 0), 3385012.1251, 512340.5662, 45.6812);
            dt.Rows.Add(new DateTime(2024, 3, 1, 2, 0, 0), 3385012.1270, 512340.5649, 45.6830);
            // The format reads column 0 as a time and columns 1 to 3 as numbers, so the output
            // depends on the returned table keeping that column order.
            foreach (DataRow row in DeformValueConvert.GetRelativeDeformValue(dt).Rows)
            {
                Console.WriteLine("{0:HH:mm} dX={1:0.0000} dY={2:0.0000} dH={3:0.0000}", row[0], row[1], row[2], row[3]);
            }

            Console.WriteLine("Z_COPY: " + LangHelper.Get("Z_COPY"));
            Console.WriteLine("Port 9001 in use: " + PortIsUsed.PortUsedBool("9001"));
            RegKeyHelper.Stop();
        }
    }
}
