/*
 * Checks how ColorMarkersProvider picks a player's marker, with RegHelper below deciding between
 * the reg and fish defaults. The provider is built from marker repositories loaded from files, so
 * a marker that was set is seen by a provider made later. A marker whose id the config no longer
 * holds gives way to the default.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Import
{
    /// <summary>
    /// Marker priority: the marker the user set (if still in the config), else the reg or fish
    /// default. Files go to a temporary working directory.
    /// </summary>
    public class ColorMarkersProviderTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name gives each test instance its own folder. xUnit builds a new instance
        /// per test, so the constructor and Dispose wrap each test.
        /// </summary>
        private readonly string _workDir = Path.Combine(Path.GetTempPath(), "w1cm_" + Guid.NewGuid().ToString("N"));
        private readonly string _oldWorkDir = Environment.CurrentDirectory;

        /// <summary>
        /// Only the nickname "reg" is a regular, and the alias overload always answers no.
        /// </summary>
        private class RegHelper : IRegHelper
        {
            public bool IsReg(string nickname, Rooms room, GameTypeOption gameType) => nickname == "reg";
            public bool IsReg(int aliasId, GameTypeOption gameTypeOption) => false;
        }

        public ColorMarkersProviderTests()
        {
            Directory.CreateDirectory(_workDir);
            Environment.CurrentDirectory = _workDir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldWorkDir;
            Directory.Delete(_workDir, true);
        }

        /// <summary>
        /// Each call loads both repositories afresh, so a provider made after SetMarker shows what
        /// was saved.
        /// </summary>
        private static ColorMarkersProvider NewProvider()
        {
            var repository = new ColorMarkersRepository();
            repository.LoadAll();
            var aliasRepository = new AliasColorMarkersRepository();
            aliasRepository.LoadAll();
            return new ColorMarkersProvider(repository, aliasRepository, new RegHelper());
        }

        [Fact]
        public void UserMarkerWinsAndIsKeptElseTheRegOrFishDefaultApplies()
        {
            var provider = NewProvider();
            var config = ConfigColorMarkers.I;
            // The defaults are the config's first reg marker and its first non-reg marker.
            var regDefault = config.ColorMarkers.First(x => x.IsReg);
            var fishDefault = config.ColorMarkers.First(x => !x.IsReg);
            var fish = "fish".ToNicknameRoom(Rooms.PokerStars);
            var reg = "reg".ToNicknameRoom(Rooms.PokerStars);

            var result = provider.GetMarker(fish, null);
            Assert.Same(fishDefault, result.ColorMarker);
            Assert.True(result.IsDefault);
            Assert.Same(regDefault, provider.GetMarker(reg, null).ColorMarker);

            provider.SetMarker(PlayerAliasKey.FromSinglePlayer(fish), regDefault);
            // A newly loaded provider still returns the marker that was set; it is compared by Id
            // rather than by reference.
            result = NewProvider().GetMarker(fish, null);
            Assert.Equal(regDefault.Id, result.ColorMarker.Id);
            Assert.False(result.IsDefault);

            // A marker that is no longer in the config falls back to the default.
            provider.SetMarker(PlayerAliasKey.FromSinglePlayer(reg), new ColorMarker { Id = Guid.NewGuid(), IsReg = false });
            result = provider.GetMarker(reg, null);
            Assert.Same(regDefault, result.ColorMarker);
            Assert.True(result.IsDefault);
        }
    }
}
