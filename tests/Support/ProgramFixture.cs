using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// Starts the web server stand-in and the program once for every test of the "Program" collection:
    /// the scene's objects as the Player builds them, then frames until the start-up sync is done
    /// and the category config's default goods are in.
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        public LanvafenServer.ApiServer Server { get; }
        public StringWriter ServerLog { get; } = new SyncedLog();
        public string WorkingFolder { get; } = Path.Combine(Path.GetTempPath(), "lanvafen-tests-" + Guid.NewGuid().ToString("N"));

        public ProgramFixture()
        {
            Server = new LanvafenServer.ApiServer(FreePort(), ((SyncedLog)ServerLog).Writer);
            Server.Start();
            PlayerLoopHost.Initialize(WorkingFolder, Path.Combine(RepoRoot(), "001_Lanvafen", "Resources"));
            new LanvafenPlayer.Scene(typeof(Driver).Assembly).Build(Server.BaseUrl, "test-storage-key");
            Frames(() => WebConfigHelper.SyncDone && WebConfigHelper.Category != null && ConfigHelper.Category?.DefaultGoods?.Count > 0, 3000);
        }

        /// <summary>
        /// Runs frames until the condition holds (or the frame budget is spent) and answers it; a
        /// short pause between frames lets replies from the server arrive as they would in a player.
        /// </summary>
        public static bool Frames(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                PlayerLoopHost.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            return condition();
        }

        /// <summary>
        /// The last verification code the server stand-in printed for an account.
        /// </summary>
        public string LastCode(string account)
        {
            string code = null;
            foreach (var line in ServerLog.ToString().Split('\n'))
            {
                var parts = line.Trim().Split(' ');
                if (parts.Length == 3 && parts[0] == "authcode" && parts[1] == account) code = parts[2];
            }
            return code;
        }

        /// <summary>
        /// Requests the server stand-in has logged so far for one endpoint (e.g. "Register").
        /// </summary>
        public int Calls(string endpoint)
        {
            return ServerLog.ToString().Split('\n').Count(line => line.Contains(" Api/" + endpoint + " "));
        }

        /// <summary>
        /// Registers a fresh account with the code the server sent, as the register screen does,
        /// which signs it in; answers its phone number.
        /// </summary>
        public string SignInNew()
        {
            string phone = "137" + new System.Random().Next(10000000, 99999999);
            bool sent = false;
            Lanvafen.MelvoVio.APIHelper.ApplyAuthCode(phone, 1, (e, s) => sent = s == HTTPStatus.OK);
            Assert.True(Frames(() => sent));
            HTTPStatus? registered = null;
            UserHelper.Register(string.Empty, phone, "secret12", LastCode(phone), s => registered = s);
            Assert.True(Frames(() => registered != null));
            Assert.Equal(HTTPStatus.OK, registered);
            return phone;
        }

        /// <summary>Signs a fresh account in unless someone is signed in already.</summary>
        public void SignedIn()
        {
            if (string.IsNullOrEmpty(Lanvafen.MelvoVio.APIHelper.AccessToken)) SignInNew();
        }

        /// <summary>
        /// The checkout this test was built from (found from this source file, so it holds for any
        /// output folder).
        /// </summary>
        public static string RepoRoot() => RootOf();

        private static string RootOf([System.Runtime.CompilerServices.CallerFilePath] string thisFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", ".."));
        }

        /// <summary>
        /// The server's log, written from its threads through Writer (which locks itself) and read
        /// under the same lock, as a read during a write threw.
        /// </summary>
        private sealed class SyncedLog : StringWriter
        {
            public readonly TextWriter Writer;
            public SyncedLog() { Writer = Synchronized(this); }
            public override string ToString() { lock (Writer) return base.ToString(); }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            Server.Stop();
            try { Directory.Delete(WorkingFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture> { }
}
