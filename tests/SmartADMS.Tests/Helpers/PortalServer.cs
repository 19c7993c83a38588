using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace SmartADMS.Tests
{
    // Collection fixture: test classes marked [Collection(PortalServer.Collection)] share one portal stand-in
    // (stubs/Portal, built beside the tests by the test project's ProjectReference) and run one after another, as
    // Settings.RestURL, which points the app at it, is one per process. The portal runs as a child process on a free
    // 127.0.0.1 port, seeded from the portal-data.json copied beside it (what the tests upload stays until the
    // collection is done). BaseUrl is its address; Dispose stops it. Its console is kept in Output.
    [CollectionDefinition(PortalServer.Collection)]
    public sealed class PortalCollection : ICollectionFixture<PortalServer>
    {
    }

    public sealed class PortalServer : IDisposable
    {
        public const string Collection = "Portal";

        readonly Process process;
        readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

        public string BaseUrl { get; }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        public PortalServer()
        {
            string dll = Path.Combine(AppContext.BaseDirectory, "Portal.dll");
            if (!File.Exists(dll))
                throw new FileNotFoundException("The portal stand-in is not built beside the tests", dll);

            BaseUrl = "http://127.0.0.1:" + FreePort();
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.ArgumentList.Add(dll);
            start.ArgumentList.Add("--urls");
            start.ArgumentList.Add(BaseUrl);

            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            try
            {
                WaitUntilAnswering(TimeSpan.FromSeconds(30));
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Any HTTP answer counts (without credentials the portal answers its envelope with Success=false).
        void WaitUntilAnswering(TimeSpan timeout)
        {
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
            var deadline = DateTime.UtcNow + timeout;
            while (true)
            {
                if (process.HasExited)
                    throw new InvalidOperationException($"The portal stand-in exited ({process.ExitCode}):\n{Output}");
                try
                {
                    client.GetAsync(BaseUrl + "/v1/devices/adms").GetAwaiter().GetResult().Dispose();
                    return;
                }
                catch (HttpRequestException) { }
                catch (TaskCanceledException) { }
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException($"The portal stand-in did not answer on {BaseUrl} within {timeout.TotalSeconds} s:\n{Output}");
                Thread.Sleep(200);
            }
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill(true);
                    process.WaitForExit(10000);
                }
            }
            catch (InvalidOperationException) { }
            process.Dispose();
        }
    }
}
