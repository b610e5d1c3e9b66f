/*
 * Tests MsgHelper's two alarm routes. SMN phone messages are checked through the outbox file that
 * the SMN stub appends to. OMMS warnings are checked through a local HttpListener that answers
 * exactly one request. Both routes are also checked through the library's log file, mostly its
 * last line. Every case sets the MonitorConfig static fields it needs before sending, so cases
 * depend on those fields rather than on any file of settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Xunit;

namespace BRARENEX.Common.Tests
{
    public class AlarmTests
    {
        /// <summary>
        /// The library's log in the program folder. Most assertions read only its last line, so
        /// they expect the send under test to write the newest log line.
        /// </summary>
        private static readonly string LogPath = AppDomain.CurrentDomain.BaseDirectory + "BRARENEX.Common.log";
        /// <summary>
        /// The same path the SMN stub appends to. Each line holds the message id, topic, subject
        /// and message, separated by tabs.
        /// </summary>
        private static readonly string OutboxPath = AppDomain.CurrentDomain.BaseDirectory + "smn-outbox.txt";

        private static string LastLogLine()
        {
            return File.ReadAllLines(LogPath).Last();
        }

        private static int LineCount(string path)
        {
            // A file that does not exist yet counts as zero lines, so a count taken before any
            // message was ever sent or logged is 0.
            return File.Exists(path) ? File.ReadAllLines(path).Length : 0;
        }

        /// <summary>
        /// MsgHelper makes its SMN client at the first message, from MonitorConfig: start each case as a new program would.
        /// </summary>
        private static void SendPhoneMsgAsNewProgram(bool isUseSMN, string topicUrn, string subject, string message)
        {
            // The field is static, so a client built in an earlier case would otherwise carry
            // over. Setting it to null through reflection makes the next send build a client from
            // the topic and switch set just below.
            typeof(MsgHelper).GetField("smnClient", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            MonitorConfig.isUseSMN = isUseSMN;
            MonitorConfig.SMNTopicUrn = topicUrn;
            MsgHelper.SendPhoneMsg(subject, message);
        }

        [Fact]
        public void SendPhoneMsg_PublishesThroughSmn_AndLogsTheMessageId()
        {
            SendPhoneMsgAsNewProgram(true, "urn:smn:region:project:deform-alarm", "P01", "plane offset over limit");

            // Field 0 is the message id the stub generated. Skip(1) leaves topic, subject and
            // message in that order for the comparison.
            string[] published = File.ReadAllLines(OutboxPath).Last().Split('\t');
            Assert.Equal(new[] { "urn:smn:region:project:deform-alarm", "P01", "plane offset over limit" }, published.Skip(1));
            // The log line joins subject, message and the stub's message id with hyphens, which
            // ties the log entry to the published line.
            Assert.EndsWith("[INFO] P01-plane offset over limit-" + published[0], LastLogLine());
        }

        [Fact]
        public void SendPhoneMsg_LogsARefusal_AndSendsNothingWhenSmnIsOff()
        {
            // An empty topic makes the stub throw. The case expects MsgHelper to log that as an
            // exception line instead of letting it escape the call.
            SendPhoneMsgAsNewProgram(true, "", "P02", "no topic");
            Assert.Contains("[EXCEPTION] P02-no topic", LastLogLine());

            // Counts taken before the send with SMN off. If they are unchanged afterwards, nothing
            // was published and nothing was logged.
            int sent = LineCount(OutboxPath), logged = LineCount(LogPath);
            SendPhoneMsgAsNewProgram(false, "urn:smn:region:project:deform-alarm", "P03", "smn off");
            Assert.Equal(sent, LineCount(OutboxPath));
            Assert.Equal(logged, LineCount(LogPath));
        }

        /// <summary>
        /// Stands for the OMMS server: answers one request with reply and hands back its path, api-key header and body.
        /// </summary>
        private static string[] SendOMMSMsgTo(string reply, int type, string stationName, string postEngineName, string detail)
        {
            // The listener binds to the loopback address only, on a port picked for this call, so
            // cases do not collide on a fixed port.
            int port = ServiceTests.FreePort();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                // GetContext blocks until a request arrives, so the server runs on a task while
                // this thread goes on to make the request it waits for.
                Task<string[]> server = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] answer = Encoding.UTF8.GetBytes(reply);
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                    // Callers index the result as 0 for the path, 1 for the api-key header and 2
                    // for the body.
                    return new[] { context.Request.Url.AbsolutePath, context.Request.Headers["api-key"], body };
                });
                MonitorConfig.isUseOMMS = true;
                MonitorConfig.OMMSUrl = "http://127.0.0.1:" + port;
                MsgHelper.SendOMMSMsg(type, stationName, postEngineName, detail);
                // Waits at most ten seconds, so a request that never arrives fails the assertion
                // instead of hanging the run.
                Assert.True(server.Wait(10000));
                return server.Result;
            }
            finally
            {
                // Closing in finally frees the port even when the send or the wait fails.
                listener.Close();
            }
        }

        [Fact]
        public void SendOMMSMsg_PostsTheWarningToTheProject()
        {
            MonitorConfig.OMMSProjectNum = "PRJ100";
            MonitorConfig.OMMSProjectKey = "key-100";

            string[] received = SendOMMSMsgTo("{\"code\":200,\"msg\":\"Success\"}", 2, "P01", "RTK01", "plane offset over limit");

            // The project number becomes the first path segment under OMMSUrl, followed by
            // monitorWarn.
            Assert.Equal("/PRJ100/monitorWarn", received[0]);
            Assert.Equal("key-100", received[1]);
            // The body is compared only up to the opening quote of warnTime, because the time is
            // taken when the message is sent.
            Assert.StartsWith("{\"type\":2,\"deviceName\":\"P01\",\"engineName\":\"RTK01\",\"warnContent\":\"plane offset over limit\",\"warnTime\":\"", received[2]);
            // The log line joins project number, URL, request body and reply with hyphens.
            Assert.EndsWith("[INFO] PRJ100-" + MonitorConfig.OMMSUrl + "-" + received[2] + "-{\"code\":200,\"msg\":\"Success\"}", LastLogLine());

            // quotes, backslashes and line breaks in the names and text stay in their fields
            received = SendOMMSMsgTo("{\"code\":200,\"msg\":\"Success\"}", 2, "P\"01\"", "RTK\\01", "offset\r\nover \"limit\"");
            // Parsing the body back with JavaScriptSerializer shows that it is valid JSON and that
            // each escaped value returns unchanged.
            Dictionary<string, object> warning = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(received[2]);
            Assert.Equal(new object[] { 2, "P\"01\"", "RTK\\01", "offset\r\nover \"limit\"" },
                new[] { warning["type"], warning["deviceName"], warning["engineName"], warning["warnContent"] });
        }

        [Fact]
        public void SendOMMSMsg_LogsAFailedReply_AndMakesNoRequestWhenOmmsIsOff()
        {
            MonitorConfig.OMMSProjectNum = "PRJ100";
            SendOMMSMsgTo("{\"code\":401,\"msg\":\"Unauthorized\"}", 1, "P02", "RTK02", "no data");
            // A reply with code 401 is logged as an exception: the detail text and the reply are
            // separated by a space. The whole file is searched here, not only its last line.
            Assert.Contains("[EXCEPTION] PRJ100-" + MonitorConfig.OMMSUrl + "-no data {\"code\":401,\"msg\":\"Unauthorized\"}", File.ReadAllText(LogPath));

            // nothing listens there: a request would be logged as an exception
            MonitorConfig.isUseOMMS = false;
            MonitorConfig.OMMSUrl = "http://127.0.0.1:" + ServiceTests.FreePort();
            MsgHelper.SendOMMSMsg(1, "P03", "RTK03", "omms off");
            // With OMMS off, an info line is still logged with the request body, but no reply
            // follows the last hyphen, so the line ends in the body's closing brace and quote plus
            // a hyphen.
            Assert.Contains("[INFO] PRJ100-" + MonitorConfig.OMMSUrl + "-{\"type\":1,\"deviceName\":\"P03\"", LastLogLine());
            Assert.EndsWith("\"}-", LastLogLine());
        }
    }
}
