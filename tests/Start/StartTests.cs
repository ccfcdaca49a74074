using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Lanvafen.Tests;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// The program's start: the one ProgramFixture ran in this process, and whole starts of the
    /// Player (the host of the scene) as separate processes against the same server stand-in.
    /// </summary>
    [Collection("Program")]
    public class StartTests
    {
        private readonly ProgramFixture program;

        public StartTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// Driver.Awake registered every screen, synced the configuration and stored it encrypted
        /// with the scene's key; Driver.Start, nobody being signed in, asked for the background and
        /// login screens (the login prefab, still missing, did not stop it). A stored file read with another key
        /// is dropped.
        /// </summary>
        [Fact]
        public void StartRegistersEveryScreenAndStoresTheSyncUnderTheSceneKey()
        {
            Assert.True(ProgramFixture.Frames(() => PlayerLoopHost.MissingResources.Any(r => r.StartsWith("NewUI/Prefabs/HomeLoginView "))));
            Assert.DoesNotContain(PlayerLoopHost.MissingResources, r => r.StartsWith("NewUI/Prefabs/BgView "));
            var ui = Singleton<UIManager>.Instance;
            Assert.Equal(138, Enum.GetValues(typeof(UIType)).Cast<UIType>().Count(t => ui.GetController(t) != null));
            Assert.NotNull(ui.GetController(UIType.BgView));

            string flag = WebConfigHelper.Config.Flag;
            Assert.False(string.IsNullOrEmpty(flag));
            string file = MJPath.PersistentDataFilePath + Md5Hash.GetMd5Hash("webconfig");
            string stored = File.ReadAllText(file);
            Assert.DoesNotContain(flag, stored);
            Assert.Contains(flag, XXTEA.NetDecrypt(stored, "test-storage-key"));
            Assert.Equal(flag, StorageHelper.Read<Lanvafen.HouseBox.Models.Config>("webconfig").Flag);
            Assert.NotNull(StorageHelper.Read<System.Collections.Generic.List<Lanvafen.HouseBox.Models.City>>("hotcities", true));

            string key = StorageHelper.Key;
            try
            {
                StorageHelper.Key = "another-key";
                Assert.True(string.IsNullOrEmpty(StorageHelper.Read<Lanvafen.HouseBox.Models.Config>("webconfig").Flag));
                Assert.False(File.Exists(file));
            }
            finally
            {
                StorageHelper.Key = key;
                StorageHelper.Save(WebConfigHelper.Config, "webconfig");
            }
        }

        /// <summary>Runs the Player once (its own process) on a data folder and answers what it printed.</summary>
        private string StartPlayer(string data, string key)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = ProgramFixture.RepoRoot(),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "LanvafenPlayer.dll"), "/s", program.Server.BaseUrl, "--frames", "120", "--data", data, "--key", key })
            {
                info.ArgumentList.Add(arg);
            }
            using (Process p = Process.Start(info))
            {
                var error = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
                return output + error.Result;
            }
        }

        /// <summary>
        /// The start from the scene: the first start downloads the configuration, categories and
        /// hot cities and writes them encrypted under its data folder; a second start on that folder
        /// reads them back and asks the server for the configuration only. Both reach the login.
        /// </summary>
        [Fact]
        public void SecondStartReadsBackWhatTheFirstStored()
        {
            string data = Path.Combine(program.WorkingFolder, "player-" + Guid.NewGuid().ToString("N"));
            int configs = program.Calls("GetConfig"), categories = program.Calls("GetCategoryConfig"), cities = program.Calls("GetHotCities");

            string first = StartPlayer(data, "scene-key");
            Assert.DoesNotContain("exception:", first);
            Assert.DoesNotContain("resource not present: NewUI/Prefabs/BgView", first);
            Assert.Contains("resource not present: NewUI/Prefabs/HomeLoginView", first);
            Assert.Equal((configs + 1, categories + 1, cities + 1), (program.Calls("GetConfig"), program.Calls("GetCategoryConfig"), program.Calls("GetHotCities")));
            string stored = File.ReadAllText(Path.Combine(data, "persistent", Md5Hash.GetMd5Hash("categoryconfig")));
            Assert.DoesNotContain("TopSort", stored);
            Assert.Contains("TopSort", XXTEA.NetDecrypt(stored, "scene-key"));

            string second = StartPlayer(data, "scene-key");
            Assert.DoesNotContain("exception:", second);
            Assert.Contains("resource not present: NewUI/Prefabs/HomeLoginView", second);
            Assert.Equal((configs + 2, categories + 1, cities + 1), (program.Calls("GetConfig"), program.Calls("GetCategoryConfig"), program.Calls("GetHotCities")));
        }
    }
}
