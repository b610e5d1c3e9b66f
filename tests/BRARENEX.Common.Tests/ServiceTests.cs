using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using Xunit;

namespace BRARENEX.Common.Tests
{
    [ServiceContract]
    public interface ITestService
    {
        [OperationContract]
        string Echo(string text);

        [OperationContract]
        string Fail();
    }

    public class TestService : ITestService
    {
        public string Echo(string text)
        {
            // With input "alg" this returns "echo:alg", the value the tests assert.
            return "echo:" + text;
        }

        public string Fail()
        {
            // Gives the tests an operation that always faults, so they can check how the clients
            // report errors.
            throw new InvalidOperationException("the service failed");
        }
    }

    /// <summary>
    /// The product's servers stand behind net.tcp://uri/NAMEservice; here a ServiceHost of a small contract on 127.0.0.1 stands for each.
    /// </summary>
    public class ServiceTests
    {
        /// <summary>
        /// Binding to port 0 lets the OS pick an unused port; the listener is stopped so the port
        /// is free for the ServiceHost to bind.
        /// </summary>
        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The host exists only for the duration of one call, so each assertion gets its own port
        /// and host.
        /// </summary>
        private static object CallHosted(string service, TransferMode mode, Func<string, object> call)
        {
            int port = FreePort();
            NetTcpBinding binding = new NetTcpBinding { TransferMode = mode };
            // NetTcpBinding defaults to transport security; turning it off lets the loopback call
            // work without credentials.
            binding.Security.Mode = SecurityMode.None;
            ServiceHost host = new ServiceHost(typeof(TestService));
            host.AddServiceEndpoint(typeof(ITestService), binding, "net.tcp://127.0.0.1:" + port + "/" + service);
            host.Open();
            try
            {
                return call("127.0.0.1:" + port);
            }
            finally
            {
                // Abort runs even when the call throws, so the host is torn down and the port
                // released before the exception reaches the test.
                host.Abort();
            }
        }

        [Fact]
        public void PortUsedBool_IsTrueWhileAListenerHoldsThePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            Assert.True(PortIsUsed.PortUsedBool(port));

            // Once the listener stops, the same port must read as unused.
            listener.Stop();
            Assert.False(PortIsUsed.PortUsedBool(port));
        }

        [Fact]
        public void EachClient_CallsTheOperationOfItsService()
        {
            Assert.Equal("echo:alg", CallHosted("algorithmservice", TransferMode.Buffered, uri => new AlgServerClient().ExecuteMetod<ITestService>(uri, "Echo", "alg")));
            Assert.Equal("echo:db", CallHosted("dbservice", TransferMode.Buffered, uri => new DBOperationClient().ExecuteMetod<ITestService>(uri, "Echo", "db")));
            // masterservice: Mono's host hangs on StreamedRequest; Streamed serves the client's StreamedRequest binding
            Assert.Equal("echo:mas", CallHosted("masterservice", TransferMode.Streamed, uri => new MasServerClient().ExecuteMetod<ITestService>(uri, "Echo", "mas")));
            Assert.Equal("echo:rcv", CallHosted("rcvservice", TransferMode.Buffered, uri => new RcvServerClient(10).ExecuteMetod<ITestService>(uri, "Echo", "rcv")));
            Assert.Equal("echo:slv", CallHosted("slvservice", TransferMode.Buffered, uri => new SlvServerClient().ExecuteMetod<ITestService>(uri, "Echo", "slv")));
        }

        [Fact]
        public void EachClient_ThrowsWhenTheServiceFaults()
        {
            // The service's InvalidOperationException must reach the test as
            // TargetInvocationException, not as a normal return.
            Assert.Throws<TargetInvocationException>(() => CallHosted("algorithmservice", TransferMode.Buffered, uri => new AlgServerClient().ExecuteMetod<ITestService>(uri, "Fail")));
            Assert.Throws<TargetInvocationException>(() => CallHosted("dbservice", TransferMode.Buffered, uri => new DBOperationClient().ExecuteMetod<ITestService>(uri, "Fail")));
            Assert.Throws<TargetInvocationException>(() => CallHosted("masterservice", TransferMode.Streamed, uri => new MasServerClient().ExecuteMetod<ITestService>(uri, "Fail")));
            Assert.Throws<TargetInvocationException>(() => CallHosted("rcvservice", TransferMode.Buffered, uri => new RcvServerClient().ExecuteMetod<ITestService>(uri, "Fail")));
            Assert.Throws<TargetInvocationException>(() => CallHosted("slvservice", TransferMode.Buffered, uri => new SlvServerClient().ExecuteMetod<ITestService>(uri, "Fail")));
        }
    }
}
