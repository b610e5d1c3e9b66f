/*
 * Five client classes call remote service operations over net.tcp, each aimed at its own fixed
 * endpoint path. Each constructor builds one NetTcpBinding with very large size quotas and no
 * security. It sets all four timeouts to 5 seconds or to a number of seconds the caller gives.
 * ExecuteMetod reuses that binding to build a ChannelFactory for contract T, raise the serializer
 * graph limit, and invoke a named contract method by reflection. Only the binding persists between
 * calls, and MasServerClient alone uses a different transfer mode.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace BRARENEX.Common
{
    /// <summary>
    /// Client for the algorithmservice path. The four classes below repeat this layout, changing
    /// only the path and, in one case, the transfer mode.
    /// </summary>
    public class AlgServerClient
    {
        /// <summary>
        /// One of the constructors configures this binding once, and every later ExecuteMetod call
        /// on the instance shares it, so any change to it affects all later calls.
        /// </summary>
        private NetTcpBinding binding = new NetTcpBinding();
        /// <summary>
        /// Same settings as the timeout constructor, with a fixed 5 seconds for open, send, receive
        /// and close.
        /// </summary>
        public AlgServerClient()
        {
            // Buffered mode holds each whole message in memory. In this mode MaxBufferSize and
            // MaxReceivedMessageSize are kept equal, here both Int32.MaxValue, so large replies
            // are not rejected for size.
            binding.TransferMode = TransferMode.Buffered;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            // A fresh quota object replaces the default before its array and string limits are
            // raised to Int32.MaxValue, so large arrays and strings in messages pass the reader
            // quotas.
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.MaxConnections = 200;
            binding.OpenTimeout = new TimeSpan(0, 0, 5);
            binding.SendTimeout = new TimeSpan(0, 0, 5);
            binding.ReceiveTimeout = new TimeSpan(0, 0, 5);
            binding.CloseTimeout = new TimeSpan(0, 0, 5);
            // With SecurityMode.None no credentials or encryption are negotiated, so the server
            // endpoint must also use None or the connection fails.
            binding.Security.Mode = SecurityMode.None;
        }
        /// <summary>
        /// timeout is read as whole seconds for all four timeouts; for example, 30 gives 00:00:30
        /// for open, send, receive and close.
        /// </summary>
        public AlgServerClient(int timeout)
        {
            binding.TransferMode = TransferMode.Buffered;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.MaxConnections = 200;
            binding.OpenTimeout = new TimeSpan(0, 0, timeout);
            binding.SendTimeout = new TimeSpan(0, 0, timeout);
            binding.ReceiveTimeout = new TimeSpan(0, 0, timeout);
            binding.CloseTimeout = new TimeSpan(0, 0, timeout);
            binding.Security.Mode = SecurityMode.None;
        }

        /// <summary>
        /// T must be the service contract interface, and uri supplies the host part placed between
        /// the scheme and the fixed path. methodName is looked up on T, and args are passed through
        /// in order, so their count and types must match that method. The result comes back as
        /// object (null for a void method), and the caller casts it.
        /// </summary>
        public object ExecuteMetod<T>(string uri, string methodName, params object[] args)
        {
            // The path is appended here, so uri must not include it.
            string url = "net.tcp://" + uri + "/algorithmservice";
            EndpointAddress address = new EndpointAddress(url);
            using (ChannelFactory<T> factory = new ChannelFactory<T>(this.binding, address))
            {
                // The limit is raised on the factory's contract description before CreateChannel,
                // while the description can still change, so that large object graphs in messages
                // can be deserialized. Operations without the DataContractSerializer behaviour are
                // left as they are.
                foreach (OperationDescription op in factory.Endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                    }
                }
                // Each call creates and disposes its own factory and channel, so no connection is
                // reused between calls.
                T channel = factory.CreateChannel();
                using (channel as IDisposable)
                {
                    try
                    {
                        Type type = typeof(T);
                        // GetMethod looks for a public method on T by name only. It returns null
                        // when none exists, which makes Invoke throw, and it throws
                        // AmbiguousMatchException when T has overloads of that name.
                        var method = type.GetMethod(methodName);
                        // Invoke runs the call through the channel proxy; an exception thrown by
                        // the proxy call arrives wrapped in TargetInvocationException.
                        var result = method.Invoke(channel, args);
                        return result;
                    }
                    catch (Exception)
                    {
                        (channel as ICommunicationObject).Abort();
                        // The Abort above tears the channel down at once instead of closing it
                        // gracefully; throw then passes the original exception to the caller with
                        // its stack trace intact.
                        throw;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Client for the dbservice path, with the same binding settings and call flow as
    /// AlgServerClient.
    /// </summary>
    public class DBOperationClient
    {
        private NetTcpBinding binding = new NetTcpBinding();
        public DBOperationClient()
        {
            binding.TransferMode = TransferMode.Buffered;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.MaxConnections = 200;
            binding.OpenTimeout = new TimeSpan(0, 0, 5);
            binding.SendTimeout = new TimeSpan(0, 0, 5);
            binding.ReceiveTimeout = new TimeSpan(0, 0, 5);
            binding.CloseTimeout = new TimeSpan(0, 0, 5);
            binding.Security.Mode = SecurityMode.None;
        }
        /// <summary>
        /// Same as the AlgServerClient timeout constructor: one value, in seconds, drives the open,
        /// send, receive and close timeouts.
        /// </summary>
        public DBOperationClient(int timeout)
        {
            binding.TransferMode = TransferMode.Buffered;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.MaxConnections = 200;
            binding.OpenTimeout = new TimeSpan(0, 0, timeout);
            binding.SendTimeout = new TimeSpan(0, 0, timeout);
            binding.ReceiveTimeout = new TimeSpan(0, 0, timeout);
            binding.CloseTimeout = new TimeSpan(0, 0, timeout);
            binding.Security.Mode = SecurityMode.None;
        }

        /// <summary>
        /// Same rules as AlgServerClient.ExecuteMetod: T is the contract, methodName must name a
        /// single public method on it, and the result is returned as object.
        /// </summary>
        public object ExecuteMetod<T>(string uri, string methodName, params object[] args)
        {
            // Fixed path dbservice; only this segment differs from the other clients' calls.
            string url = "net.tcp://" + uri + "/dbservice";
            EndpointAddress address = new EndpointAddress(url);
            using (ChannelFactory<T> factory = new ChannelFactory<T>(this.binding, address))
            {
                foreach (OperationDescription op in factory.Endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                    }
                }
                // A new channel per call, closed when the using block ends.
                T channel = factory.CreateChannel();
                using (channel as IDisposable)
                {
                    try
                    {
                        Type type = typeof(T);
                        var method = type.GetMethod(methodName);
                        var result = method.Invoke(channel, args);
                        return result;
                    }
                    catch (Exception)
                    {                        
                        (channel as ICommunicationObject).Abort();
                        // Rethrows after the abort so the caller sees the original failure.
                        throw;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Client for the masterservice path. It differs from the other four classes only in its path
    /// and its transfer mode.
    /// </summary>
    public class MasServerClient
    {
        private NetTcpBinding binding = new NetTcpBinding();
        public MasServerClient()
        {
            // StreamedRequest streams the outgoing request and buffers the reply, so replies are
            // still bounded by the buffer sizes set below.
            binding.TransferMode = TransferMode.StreamedRequest;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.MaxConnections = 200;
            binding.OpenTimeout = new TimeSpan(0, 0, 5);
            binding.SendTimeout = new TimeSpan(0, 0, 5);
            binding.ReceiveTimeout = new TimeSpan(0, 0, 5);
            binding.CloseTimeout = new TimeSpan(0, 0, 5);
            binding.Security.Mode = SecurityMode.None;
        }
        public MasServerClient(int timeout)
        {
            // Same streamed-request mode in the timeout constructor, so both constructors give the
            // same binding apart from the timeouts.
            binding.TransferMode = TransferMode.StreamedRequest;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.MaxConnections = 200;
            binding.OpenTimeout = new TimeSpan(0, 0, timeout);
            binding.SendTimeout = new TimeSpan(0, 0, timeout);
            binding.ReceiveTimeout = new TimeSpan(0, 0, timeout);
            binding.CloseTimeout = new TimeSpan(0, 0, timeout);
            binding.Security.Mode = SecurityMode.None;
        }

        public object ExecuteMetod<T>(string uri, string methodName, params object[] args)
        {
            // Fixed path masterservice appended after uri.
            string url = "net.tcp://" + uri + "/masterservice";
            EndpointAddress address = new EndpointAddress(url);
            using (ChannelFactory<T> factory = new ChannelFactory<T>(this.binding, address))
            {
                foreach (OperationDescription op in factory.Endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                    }
                }
                T channel = factory.CreateChannel();
                using (channel as IDisposable)
                {
                    try
                    {
                        Type type = typeof(T);
                        var method = type.GetMethod(methodName);
                        // A null from Invoke means either a void contract method or a method that
                        // returned null; the caller cannot tell which from the result alone.
                        var result = method.Invoke(channel, args);
                        return result;
                    }
                    catch (Exception)
                    {
                        (channel as ICommunicationObject).Abort();
                        throw;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Client for the rcvservice path, with the buffered binding and call flow of AlgServerClient.
    /// </summary>
    public class RcvServerClient
    {
        private NetTcpBinding binding = new NetTcpBinding();
        public RcvServerClient()
        {
            binding.TransferMode = TransferMode.Buffered;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.MaxConnections = 200;
            binding.OpenTimeout = new TimeSpan(0, 0, 5);
            binding.SendTimeout = new TimeSpan(0, 0, 5);
            binding.ReceiveTimeout = new TimeSpan(0, 0, 5);
            binding.CloseTimeout = new TimeSpan(0, 0, 5);
            binding.Security.Mode = SecurityMode.None;
        }
        /// <summary>
        /// timeout in seconds for all four timeouts; the default constructor uses 5.
        /// </summary>
        public RcvServerClient(int timeout)
        {
            binding.TransferMode = TransferMode.Buffered;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.MaxConnections = 200;
            binding.OpenTimeout = new TimeSpan(0, 0, timeout);
            binding.SendTimeout = new TimeSpan(0, 0, timeout);
            binding.ReceiveTimeout = new TimeSpan(0, 0, timeout);
            binding.CloseTimeout = new TimeSpan(0, 0, timeout);
            binding.Security.Mode = SecurityMode.None;
        }

        public object ExecuteMetod<T>(string uri, string methodName, params object[] args)
        {
            // Fixed path rcvservice appended after uri.
            string url = "net.tcp://" + uri + "/rcvservice";
            EndpointAddress address = new EndpointAddress(url);
            using (ChannelFactory<T> factory = new ChannelFactory<T>(this.binding, address))
            {
                // The serializer graph limit is raised before the channel is created, as in the
                // other clients.
                foreach (OperationDescription op in factory.Endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                    }
                }
                T channel = factory.CreateChannel();
                using (channel as IDisposable)
                {
                    try
                    {
                        Type type = typeof(T);
                        var method = type.GetMethod(methodName);
                        var result = method.Invoke(channel, args);
                        return result;
                    }
                    catch (Exception)
                    {                       
                        (channel as ICommunicationObject).Abort();
                        // Rethrows the original exception after the channel has been aborted.
                        throw;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Client for the slvservice path, configured and called the same way as AlgServerClient.
    /// </summary>
    public class SlvServerClient
    {
        private NetTcpBinding binding = new NetTcpBinding();
        public SlvServerClient()
        {
            binding.TransferMode = TransferMode.Buffered;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.MaxConnections = 200;
            binding.OpenTimeout = new TimeSpan(0, 0, 5);
            binding.SendTimeout = new TimeSpan(0, 0, 5);
            binding.ReceiveTimeout = new TimeSpan(0, 0, 5);
            binding.CloseTimeout = new TimeSpan(0, 0, 5);
            binding.Security.Mode = SecurityMode.None;
        }
        /// <summary>
        /// timeout in seconds sets the open, send, receive and close timeouts alike.
        /// </summary>
        public SlvServerClient(int timeout)
        {
            binding.TransferMode = TransferMode.Buffered;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.MaxConnections = 200;
            binding.OpenTimeout = new TimeSpan(0, 0, timeout);
            binding.SendTimeout = new TimeSpan(0, 0, timeout);
            binding.ReceiveTimeout = new TimeSpan(0, 0, timeout);
            binding.CloseTimeout = new TimeSpan(0, 0, timeout);
            binding.Security.Mode = SecurityMode.None;
        }

        public object ExecuteMetod<T>(string uri, string methodName, params object[] args)
        {
            // Fixed path slvservice appended after uri.
            string url = "net.tcp://" + uri + "/slvservice";
            EndpointAddress address = new EndpointAddress(url);
            using (ChannelFactory<T> factory = new ChannelFactory<T>(this.binding, address))
            {
                foreach (OperationDescription op in factory.Endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                    }
                }
                T channel = factory.CreateChannel();
                using (channel as IDisposable)
                {
                    try
                    {
                        Type type = typeof(T);
                        // The method is looked up by name on T at each call; nothing is cached.
                        var method = type.GetMethod(methodName);
                        var result = method.Invoke(channel, args);
                        return result;
                    }
                    catch (Exception)
                    {
                        (channel as ICommunicationObject).Abort();
                        // Rethrows the original exception after Abort, so the using blocks then
                        // dispose the channel and the factory.
                        throw;
                    }
                }
            }
        }
    }
}
