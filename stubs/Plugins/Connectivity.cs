// Stand-in for Plugin.Connectivity (Xam.Plugin.Connectivity): the network is on unless SMARTADMS_OFFLINE=1;
// IsRemoteReachable makes a real TCP connection to the host and port within the timeout. The phone's network
// itself: while SMARTADMS_OFFLINE=1, the process's HTTP requests (the app's portal calls) fail as without a connection.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }

    internal sealed class ConnectivityImplementation : IConnectivity
    {
        public bool IsConnected => Environment.GetEnvironmentVariable("SMARTADMS_OFFLINE") != "1";

        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (string.IsNullOrWhiteSpace(host))
                throw new ArgumentNullException(nameof(host));
            if (!IsConnected)
                return false;

            // Like the plugin, a URL is reduced to its host name.
            if (host.Contains("://") && Uri.TryCreate(host, UriKind.Absolute, out Uri uri))
                host = uri.Host;
            host = host.TrimEnd('/');

            using (var client = new TcpClient())
            using (var cts = new CancellationTokenSource(msTimeout))
            {
                try
                {
                    await client.ConnectAsync(host, port, cts.Token);
                    return client.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }

    /// <summary>The default proxy of every HttpClient, set when the plugins load (before the app's first request): off
    /// line, each request goes to port 0 of this machine, where nothing can listen, and fails at once (connection
    /// refused); on line, the system's proxy settings apply as before.</summary>
    internal sealed class PhoneNetwork : IWebProxy
    {
        private static readonly Uri Nowhere = new Uri("http://127.0.0.1:0");
        private readonly IWebProxy system = HttpClient.DefaultProxy;

#pragma warning disable CA2255   // a module initializer in a library: the plugins load before any request is made
        [ModuleInitializer]
        internal static void Install() => HttpClient.DefaultProxy = new PhoneNetwork();
#pragma warning restore CA2255

        public ICredentials Credentials { get => system.Credentials; set => system.Credentials = value; }

        public Uri GetProxy(Uri destination) => CrossConnectivity.Current.IsConnected ? system.GetProxy(destination) : Nowhere;

        public bool IsBypassed(Uri host) => CrossConnectivity.Current.IsConnected && system.IsBypassed(host);
    }
}
