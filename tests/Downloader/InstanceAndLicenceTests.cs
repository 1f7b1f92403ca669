/*
 * Starts real endpoints and checks what comes back. A named pipe server on a unique name must
 * receive the three command lines a second copy sends, in order. A local Python licence stub must
 * yield a Failure response with no features. An offline licence written to a temporary XML file
 * must read back with only its own features. Each test closes its server or deletes its folder in
 * a finally block or a using block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ValleTec.Core;
using Xunit;

namespace ValleTec.Tests.Downloader
{
    /// <summary>
    /// What the downloader's App does before its window opens: hand a second copy's command line
    /// to the running copy over the pipe, and check the licence.
    /// </summary>
    public class InstanceAndLicenceTests
    {
        [Fact]
        public void SecondCopysCommandLineArrivesOverThePipe()
        {
            // The GUID suffix gives each run its own pipe, so a parallel run or a pipe left open
            // elsewhere cannot take these messages.
            string pipeName = @"\\.\pipe\IVDownloadURLPipe_" + Guid.NewGuid().ToString("N");
            List<string> received = new List<string>();
            // The count of 3 matches the three SendMessage calls below. The handler signals once
            // per message, so Wait returns only after all three have been added.
            CountdownEvent arrived = new CountdownEvent(3);
            NamedPipesServer server = new NamedPipesServer();
            // The handler can run on a server thread while the test thread later reads the list,
            // hence the lock. Signal comes after Add, so a zero count means the list is complete.
            server.StringMessageReceived += (client, message) => { lock (received) received.Add(message); arrived.Signal(); };
            server.PipeName = pipeName;
            server.Start();
            try
            {
                // As App.OnProgramAlreadyRunning sends them.
                NamedPipesClient client = new NamedPipesClient();
                client.PipeServerName = pipeName;
                client.Connect();
                client.SendMessage("download|http://127.0.0.1/watch/a\r\n");
                client.SendMessage("audio|http://127.0.0.1/watch/b\r\n");
                client.SendMessage("settings");
                client.Close();

                // The 30 second bound makes a lost message fail the test instead of hanging it.
                Assert.True(arrived.Wait(TimeSpan.FromSeconds(30)), "not every message arrived");
                // Sequence equality checks the order too, and that the trailing CRLF of the first
                // two messages arrives unchanged.
                Assert.Equal(new[] { "download|http://127.0.0.1/watch/a\r\n", "audio|http://127.0.0.1/watch/b\r\n", "settings" }, received);
            }
            finally
            {
                server.Close();
            }
        }

        [Fact]
        public void RefusingLicenceServerLeavesNoFeatureUnlocked()
        {
            using (LocalServer server = new LocalServer("stubs/LicenseServer/server.py", ""))
            {
                // The URL is set on the type, so every later BlingLicensing call in this process
                // goes to the stub.
                BlingLicensing.LicenseServerURL = server.URL;
                string machineID = MachineID.CalculateMachineID();

                BlingLicenseResponse response = BlingLicensing.CheckLicense(machineID, "100");

                Assert.Equal("Failure", response.Status.Code);
                // Even a failed check carries the machine ID that was sent.
                Assert.Equal(machineID, response.MachineID);
                Assert.False(response.CheckFeature("video720p"));
            }
        }

        [Fact]
        public void OfflineLicenceFileUnlocksOnlyItsFeatures()
        {
            // Each run gets its own subfolder, so the finally block can remove it whole.
            string path = Path.Combine(Path.GetTempPath(), "vt_licence_" + Guid.NewGuid().ToString("N"), "License.dat");
            BlingLicenseResponse licence = new BlingLicenseResponse();
            licence.Status = new BlingLicenseStatus { Code = "Success" };
            licence.MachineID = MachineID.CalculateMachineID();
            licence.Features = new BlingLicenseFeature { FeatureNames = new[] { "video720p", "converttab" } };
            BlingLicenseResponse.SerializeToXMLFile(licence, path);
            try
            {
                BlingLicenseResponse loaded = BlingLicenseResponse.DeserializeFromXMLFile(path);
                Assert.True(loaded.CheckFeature("converttab"));
                // A name missing from FeatureNames reads as locked, even though the licence status
                // is Success.
                Assert.False(loaded.CheckFeature("video1080p"));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }
    }
}
