using BorderlandsMTLibrary.Classes;
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BorderlandsMTLibrary.Tests
{
    /// <summary>
    /// Gives each test a temporary home (Documents and local application data) and opens test
    /// executables the way the shell and the view models do.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        private readonly string _oldHome = Environment.GetEnvironmentVariable("HOME");
        protected readonly string Home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected EngineTest()
        {
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Directory.CreateDirectory(Path.Combine(Home, ".local", "share"));
            Environment.SetEnvironmentVariable("HOME", Home);
        }

        /// <summary>
        /// Writes the executable, points the game's path at it, drops the cached stream as the
        /// shell does and selects the game with fresh addresses as the view models do.
        /// </summary>
        protected string Open(GamesEnum game, Version version, bool dlcLayout = false)
        {
            string path = TestExecutable.Write(Home, game, version, dlcLayout);
            FileStreamHelper.Bl2Path = game == GamesEnum.Bl2 ? path : null;
            FileStreamHelper.BlTpsPath = game == GamesEnum.BlTps ? path : null;
            FileStreamHelper.GetMemoryStream()?.Dispose();
            FileStreamHelper.SelectedGame = game;
            PatternScanHelper.addressCollection = new AddressCollection();
            return path;
        }

        public void Dispose()
        {
            FileStreamHelper.Bl2Path = null;
            FileStreamHelper.BlTpsPath = null;
            Environment.SetEnvironmentVariable("HOME", _oldHome);
            Directory.Delete(Home, true);
        }
    }
}
