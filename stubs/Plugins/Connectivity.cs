// Stand-in for Plugin.Connectivity (Xam.Plugin.Connectivity): the network is on unless SMARTADMS_OFFLINE=1;
// IsRemoteReachable makes a real TCP connection to the host and port within the timeout.
using System;
using System.Net.Sockets;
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
}
