/*
 * Sends alarm notifications over two channels: a publish request to an SMN topic, and a JSON POST
 * to an OMMS monitorWarn endpoint. Both read their settings from MonitorConfig and honour its
 * on/off switches. Failures during sending are written to LogService instead of being thrown.
 */
using System;
using System.Net;
using Smn.Request.Publish;
using Smn.Response.Publish;
using Smn;
using System.IO;
using System.Reflection;
using System.Collections.Specialized;
using System.Web;

namespace BRARENEX.Common
{
    public class MsgHelper
    {
        /// <summary>
        /// Copied from MonitorConfig on first use only; InitSMNClient runs just while smnClient is
        /// null, so later config changes are not picked up.
        /// </summary>
        static string smnUserName = "";
        static string smnDomainName = "";
        static string smnPassword = "";
        static string smnRegionName = "";
        static string smnTopicUrn = "";

        static SmnClient smnClient = null;

        static void InitSMNClient()
        {
            smnUserName = MonitorConfig.SMNUserName;
            smnDomainName = MonitorConfig.SMNDomainName;
            smnPassword = MonitorConfig.SMNPassword;
            smnRegionName = MonitorConfig.SMNRegionName;
            smnTopicUrn = MonitorConfig.SMNTopicUrn;

            smnClient = new SmnClient(smnUserName, smnDomainName, smnPassword, smnRegionName);
        }
        public static void SendPhoneMsg(String Subject, String Message)
        {
            // The client is built here even when isUseSMN is off, and this step is outside the
            // try, so an exception while constructing the client reaches the caller.
            if (smnClient == null)
            {
                InitSMNClient();
            }

            PublishRequest publishRequest = new PublishRequest()
            {
                TopicUrn = smnTopicUrn,
                Subject = Subject,
                Message = Message
            };

            try
            {
                // using TLS 1.2 
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                // When isUseSMN is off nothing is sent or logged, though the TLS 1.2 setting above
                // has already been applied to the whole process's ServicePointManager.
                if (MonitorConfig.isUseSMN)
                {
                    PublishResponse publishResponse = smnClient.SendRequest(publishRequest);
                    string messageId = publishResponse.MessageId;
                    // The returned MessageId is logged together with subject and body, so a sent
                    // message can be traced.
                    LogService.Instance.Info(string.Format("{0}-{1}-{2}", Subject, Message, messageId));
                }
            }
            catch (Exception ex)
            {
                LogService.Instance.Exception(ex, string.Format("{0}-{1}", Subject, Message));
            }
        }

        public static void SendOMMSMsg(int type, string stationName, string postEngineName, string detail)
        {
            try
            {
                // The JSON is built by hand. String values go through JavaScriptStringEncode so
                // quotes or backslashes in names or details keep it valid. type is written
                // unquoted as a number, and warnTime is local time in yyyy-MM-dd HH:mm:ss.
                string jsonPost = String.Format("{{\"type\":{0},\"deviceName\":\"{1}\",\"engineName\":\"{2}\",\"warnContent\":\"{3}\",\"warnTime\":\"{4}\"}}",
                    type.ToString(), HttpUtility.JavaScriptStringEncode(stationName), HttpUtility.JavaScriptStringEncode(postEngineName), HttpUtility.JavaScriptStringEncode(detail), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                // E.g. an OMMSUrl of base and a project number of 12 give base/12/monitorWarn.
                string url = string.Format("{0}/{1}/monitorWarn", MonitorConfig.OMMSUrl, MonitorConfig.OMMSProjectNum);

                string dataJson = "";
                if (MonitorConfig.isUseOMMS)
                {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                    // Both timeouts are 10 seconds; a timeout raises a WebException, which the
                    // outer catch logs.
                    httpWebRequest.Timeout = 10000;
                    httpWebRequest.ReadWriteTimeout = 10000;

                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/json";

                    // The api-key header is written into the header collection's non-public
                    // InnerCollection through reflection, which bypasses WebHeaderCollection's own
                    // checks; if that property is not found, the request goes out without the
                    // header.
                    PropertyInfo pi = typeof(WebHeaderCollection).GetProperty("InnerCollection", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (pi != null)
                    {
                        NameValueCollection nvc = pi.GetValue(httpWebRequest.Headers, null) as NameValueCollection;
                        nvc["api-key"] = MonitorConfig.OMMSProjectKey;
                    }

                    byte[] requestBuffer = System.Text.Encoding.UTF8.GetBytes(jsonPost);
                    // ContentLength is the UTF-8 byte count, not the character count, so non-ASCII
                    // text in the details is measured correctly.
                    httpWebRequest.ContentLength = requestBuffer.Length;
                    using (Stream requestStream = httpWebRequest.GetRequestStream())
                    {
                        requestStream.Write(requestBuffer, 0, requestBuffer.Length);
                    }
                    HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    using (StreamReader sr = new StreamReader(httpWebResponse.GetResponseStream(),
                        System.Text.Encoding.UTF8))
                    {
                        dataJson = sr.ReadToEnd();
                    }
                    
                    // Success is judged by substring search alone: the body must contain both 200
                    // and Success anywhere. Otherwise the raw body is logged as an exception, but
                    // nothing is thrown.
                    if (!dataJson.Contains("200") || !dataJson.Contains("Success"))
                    {
                        LogService.Instance.Exception(new Exception(dataJson), string.Format("{0}-{1}-{2}", 
                            MonitorConfig.OMMSProjectNum, MonitorConfig.OMMSUrl, detail));
                    }
                }

                // Runs whether or not OMMS is enabled; when it is disabled, dataJson stays empty
                // and the log shows the payload with no response.
                LogService.Instance.Info(string.Format("{0}-{1}-{2}-{3}", MonitorConfig.OMMSProjectNum,
                MonitorConfig.OMMSUrl, jsonPost, dataJson));

            }
            catch (Exception ex)
            {
                LogService.Instance.Exception(ex, string.Format("{0}-{1}-{2}", MonitorConfig.OMMSProjectNum, MonitorConfig.OMMSUrl, detail));
            }
        }
    }
}
