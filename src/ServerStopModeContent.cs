/*
 * Holds four integer stop modes, one per server role, each set to 1 by the constructor; the class
 * itself gives the numbers no meaning.
 */
namespace BRARENEX.Common
{
    /// <summary>
    /// 服务器关闭配置文件
    /// </summary>
    public class ServerStopModeContent
    {
        public ServerStopModeContent()
        {
            DatabaseStopMode = 1;
            MasterStopMode = 1;
            ReceiverStopMode = 1;
            AlgorithmStopMode = 1;
        }

        public int DatabaseStopMode { get; set; }
        public int MasterStopMode { get; set; }
        public int ReceiverStopMode { get; set; }
        public int AlgorithmStopMode { get; set; }
    }
}
