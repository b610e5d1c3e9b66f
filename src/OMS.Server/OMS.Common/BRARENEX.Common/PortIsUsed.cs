/*
 * Reports whether a port is taken on this machine by trying to bind it on all local IPv4
 * addresses, first over TCP and then over UDP, closing each socket right after the attempt.
 */
using System.Net.Sockets;
using System.Net;
namespace BRARENEX.Common
{
    public class PortIsUsed
    {
        public static bool PortUsedBool(string port)
        {
            bool isUsed = true;
            Socket socket = null;
            try
            {
                // Any exception counts as in use, including a port string that is not an integer
                // or lies outside 0 to 65535.
                IPEndPoint hostEndPoint = new IPEndPoint(IPAddress.Any, int.Parse(port));
                socket = new Socket(hostEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.Bind(hostEndPoint);
                isUsed = false;
            }
            catch
            {
                isUsed = true;
            }
            finally
            {
                if (socket != null)
                {
                    socket.Close();
                }
            }
            // UDP is probed only after TCP bound successfully, so the result is true if either
            // protocol fails; e.g. a port held only by a UDP listener still returns true.
            if (isUsed == true)
            {
                return true;
            }
            else
            {
                Socket socket1 = null;
                try
                {
                    IPEndPoint hostEndPoint = new IPEndPoint(IPAddress.Any, int.Parse(port));
                    socket1 = new Socket(hostEndPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                    socket1.Bind(hostEndPoint);
                    isUsed = false;
                }
                catch
                {
                    isUsed = true;
                }
                finally
                {
                    if (socket1 != null)
                    {
                        socket1.Close();
                    }
                }
                return isUsed;
            }
        }
    }
}
