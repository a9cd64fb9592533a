/*
 * Tests licence handling. With an empty saved licence and the FootX device type, DataManager
 * starts a DeviceSimulator. RequestLicenseAsync returns an empty string and reports an error
 * message, both when the python stub server refuses the request and when nothing is listening.
 */
using ForcePlatform.Devices;
using ForcePlatform.Managers;
using ForcePlatform.Utils;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace ForcePlatform.Tests;

public class LicenseTests
{
    [Fact]
    public void FootXWithoutALicenceRunsTheSimulator()
    {
        SettingsManager.DeviceType = "FootX";
        SettingsManager.Port = "/dev/null";
        SettingsManager.LicenseUsername = "ana";
        // Both usernames are checked against this empty saved licence, and both must be invalid.
        License.SaveLicense("");
        DataManager manager = new DataManager();

        Assert.True(manager.Start());
        manager.Stop();

        Assert.IsType<DeviceSimulator>(manager.Device);
        Assert.False(License.IsLicenseValid("ana"));
        Assert.False(License.IsLicenseValid(""));
    }

    [Fact]
    public async Task TheLicenceServerStandInRefusesTheRequest()
    {
        // Binding to port 0 makes the system pick a free port, and the listener is stopped at once
        // so the stub can bind that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using Process server = Process.Start(new ProcessStartInfo("python3", [TestSupport.RepoPath("stubs/license-server.py"), port.ToString()]))!;
        try
        {
            // Waits until the stub accepts connections, so the request does not race the server's
            // startup.
            TestSupport.WaitUntil(() =>
            {
                using TcpClient client = new TcpClient();
                try { client.Connect(IPAddress.Loopback, port); return true; } catch (SocketException) { return false; }
            });
            SettingsManager.LicenseServer = $"http://127.0.0.1:{port}/license";
            string error = "";

            string license = await License.RequestLicenseAsync("ana", message => error = message);

            Assert.Equal("", license);
            Assert.Contains("Licencia denegada", error);
        }
        finally
        {
            // Once the server is killed, nothing listens on the port for the second request.
            server.Kill();
            server.WaitForExit();
        }

        // With the server gone the request fails, and the failure is reported the same way.
        string failure = "";
        Assert.Equal("", await License.RequestLicenseAsync("ana", message => failure = message));
        Assert.NotEqual("", failure);
    }
}
