// Stand-in for Huawei Cloud's SMN (Simple Message Notification) SDK, which the package registry here does not serve.
// It does the service's part on this machine: each published message is appended to smn-outbox.txt
// in the program's folder and answered with a new message id; a request without a topic is refused.
using System;
using System.IO;
using Smn.Request.Publish;
using Smn.Response.Publish;

namespace Smn.Request.Publish
{
    public class PublishRequest
    {
        public string TopicUrn { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
    }
}

namespace Smn.Response.Publish
{
    public class PublishResponse
    {
        public string MessageId { get; set; }
    }
}

namespace Smn
{
    public class SmnClient
    {
        private static readonly string OutboxPath = AppDomain.CurrentDomain.BaseDirectory + "smn-outbox.txt";
        private static readonly object OutboxLock = new object();

        public SmnClient(string userName, string domainName, string password, string regionName)
        {
        }

        public PublishResponse SendRequest(PublishRequest request)
        {
            if (string.IsNullOrEmpty(request.TopicUrn))
            {
                throw new InvalidOperationException("SMN refused the request: topic_urn is missing.");
            }
            string messageId = Guid.NewGuid().ToString("N");
            lock (OutboxLock)
            {
                File.AppendAllText(OutboxPath, string.Format("{0}\t{1}\t{2}\t{3}{4}", messageId, request.TopicUrn, request.Subject, request.Message, Environment.NewLine));
            }
            return new PublishResponse { MessageId = messageId };
        }
    }
}
