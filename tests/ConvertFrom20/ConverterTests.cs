/*
 * Converts data from the 2.0 format. Configs saved as XML become protobuf configs, notes and
 * player colour markers move into the new stores, and an old filter is rebuilt in memory as a new
 * Filter. Each test works in its own temporary folder made the current directory, because the
 * converters take paths relative to it. The folder is removed and the old directory restored
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ConvertFrom2_0Lib;
using Xunit;
using ZenreVex.Model;
using ZenreVex.Poker;
using Old = ConvertFrom2_0Lib.Old;

namespace CalsaLia.Tests.ConvertFrom20
{
    /// <summary>
    /// 2.0 files made up in the old format (XML configs, filters through the old protobuf model)
    /// in a temporary working directory, then converted.
    /// </summary>
    public class ConverterTests : IDisposable
    {
        /// <summary>
        /// Restored in Dispose, since the current directory belongs to the whole process.
        /// </summary>
        private readonly string previousDir = Environment.CurrentDirectory;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "h038-" + Guid.NewGuid().ToString("N"));

        public ConverterTests()
        {
            // Config\Filters is created up front; tests create any other folders they need.
            Directory.CreateDirectory(Path.Combine(dir, "Config", "Filters"));
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDir;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OldXmlConfigBecomesTheNewConfigAndTheOldFileGoes()
        {
            // The old config is written with the XML saver, the format the converter reads it
            // from.
            new SaveLoadObjectXML().SaveObject(dir + "\\Config\\boardGroups.cg",
                new Old.ConfigBoardGroups { FlopGroups = new List<int> { 1, 2 }, TurnGroups = new List<int>(), RiverGroups = new List<int> { 4 } });

            // The path is given from the working folder; the first type argument reads the old
            // file, and the second is the config it becomes.
            var config = ConfigConverter.ConvertConfig<Old.ConfigBoardGroups, global::ZenreVex.Config.ConfigBoardGroups>("\\Config\\boardGroups.cg");

            Assert.Equal(new[] { 1, 2 }, config.FlopGroups);
            Assert.Equal(new[] { 4 }, config.RiverGroups);
            // A successful conversion deletes the old file and saves the new config as protobuf at
            // the config's own Path.
            Assert.False(File.Exists(dir + "\\Config\\boardGroups.cg"));
            Assert.Equal(new[] { 1, 2 }, new SaveLoadObjectProto().LoadObject<global::ZenreVex.Config.ConfigBoardGroups>(config.Path).FlopGroups);
        }

        [Fact]
        public void MissingOrUnreadableOldConfigGivesNullAndAnUnreadableFileStays()
        {
            File.WriteAllText(dir + "\\Config\\postflopGroups.cg", "not xml");

            // A missing file and a file that is not XML both give null, and the unreadable file is
            // left in place.
            Assert.Null(ConfigConverter.ConvertConfig<Old.ConfigBoardGroups, global::ZenreVex.Config.ConfigBoardGroups>("\\Config\\boardGroups.cg"));
            Assert.Null(ConfigConverter.ConvertConfig<Old.ConfigPostflopDiagramGroups, global::ZenreVex.Config.ConfigPostflopDiagram>("\\Config\\postflopGroups.cg"));
            Assert.True(File.Exists(dir + "\\Config\\postflopGroups.cg"));
        }

        [Fact]
        public void UnreadableOldNotesStay()
        {
            Directory.CreateDirectory(dir + "\\Notes");
            // A note file that is not XML must not be deleted by the conversion.
            File.WriteAllText(dir + "\\Notes\\fish.h2nnote", "not xml");

            NotesConverter.ConvertAllNotes();

            Assert.True(File.Exists(dir + "\\Notes\\fish.h2nnote"));
        }

        [Fact]
        public void ConvertedPlayerMarkersAreReadByTheProgram()
        {
            // The config's own marker: the converter adds none to it.
            var marker = global::ZenreVex.Config.ConfigColorMarkers.I.ColorMarkers.First();
            Directory.CreateDirectory(dir + "\\ColorMarkers");
            // Writes an old marker for fish in one room, using the id, colour and reg flag of a
            // marker the new config already has.
            new SaveLoadObjectXML().SaveObject(dir + "\\ColorMarkers\\fish.cm", new Old.PlayerColorMarker
            {
                Player = new Old.NicknameRoom { Nickname = "fish", Room = Rooms.PokerStars },
                ColorMarker = new Old.ColorMarker { Id = marker.Id, Color = marker.Color, IsReg = marker.IsReg }
            });

            new ColorMarkersConverter().ConvertColorMarkers();

            var repository = new global::ZenreVex.Database.ColorMarkersRepository();
            repository.LoadAll();
            // The new repository must find the marker under the same nickname and room, with the
            // same id.
            Assert.Equal(marker.Id, repository.Get("fish".ToNicknameRoom(Rooms.PokerStars)).ColorMarker.Id);
        }

        /// <summary>
        /// Builds an old filter with one flop bet row; the -1 and double.MaxValue right bounds are
        /// the open ones the conversion must turn into infinity.
        /// </summary>
        private static Old.Filter OldFilter(string name, string systemStr)
        {
            return new Old.Filter
            {
                Id = 7,
                Name = name,
                Streets = new List<Old.StreetFilterOptions>
                {
                    new Old.StreetFilterOptions
                    {
                        Street = Streets.Flop,
                        StreetDetails = new Old.StreetDetails { PlayersLeft = 2, PlayersRight = -1, InitialPotLeft = 0, InitialPotRight = double.MaxValue },
                        Actions = new List<NestedList<Old.ActionInFilter>>
                        {
                            new NestedList<Old.ActionInFilter>(new List<Old.ActionInFilter>
                            {
                                new Old.ActionInFilter
                                {
                                    // A bet by the hero sized from 0.5 of the pot, with the right
                                    // bound left open.
                                    Type = ActionTypes.Bet,
                                    IsHerosAction = true,
                                    Pars = new Dictionary<Old.ActionParameters, double> { { Old.ActionParameters.AmountToPotLeft, 0.5 }, { Old.ActionParameters.AmountToPotRight, -1 } },
                                    StatRanges = new List<Old.FilterStatRange>()
                                }
                            })
                        }
                    }
                },
                GroupsIds = new List<int> { 1, 2 },
                IsPostflopDiagramGroupsDefault = true,
                BoardGroupsIds = new List<int> { 5 },
                HandStregth = new Old.HandStrengthFilter
                {
                    PreflopRange = Enumerable.Repeat(true, 169).ToArray(),
                    SystemStr = systemStr,
                    DicId_HandStrengthCell = new Dictionary<int, Old.HandStrengthFilterCell>
                    {
                        { 1, new Old.HandStrengthFilterCell { FlopBoardMask = Old.FlopBoard.HighCardQJ, HandValueStreet = Streets.Turn, HandValueMask = Old.HandValues.TwoPairOrTrips } },
                        { 2, new Old.HandStrengthFilterCell { TurnBoardMask = Old.TurnBoard.KJ } }
                    }
                },
                HandOptions = new Dictionary<Old.HandOptionParameters, double> { { Old.HandOptionParameters.BuyInHiddenRight, 10 } },
                BetSizing = new Old.ConfigBetSizing
                {
                    BetSizingOptions = new List<Old.BetSizingOption> { new Old.BetSizingOption { Description = "min raise", ActionType = ActionTypes.Raise, AmountRange = new Old.Range(1, 2) } }
                },
                BuildStatRules = new Old.BuildStatRules { DoNotBuildSecondDiagram = true }
            };
        }

        [Fact]
        public void OldFilterBecomesANewFilterWithOpenBoundsAsInfinity()
        {
            // Converted in memory: saving a new Filter through protobuf loads WPF types, which Mono lacks.
            Filter filter = FilterConverter.ConvertFilter(OldFilter("F1", "(1)|(2)"));

            // The first action of the first row of the first street, as built by OldFilter.
            ActionInFilter action = filter.Streets[0].ActionRows[0].Actions[0];
            Assert.Equal(0.5, action.Pars[ActionParameters.AmountToPotLeft]);
            // Both the -1 and the double.MaxValue right bounds come out as positive infinity.
            Assert.Equal(double.PositiveInfinity, action.Pars[ActionParameters.AmountToPotRight]);
            Assert.Equal(double.PositiveInfinity, filter.Streets[0].StreetDetails.InitialPlayersCountRange.Right);
            Assert.Equal(double.PositiveInfinity, filter.Streets[0].StreetDetails.InitialPotRange.Right);
            // Groups 1 and 2 are dropped because the old filter marks its postflop diagram groups
            // as default; board group 5 is kept.
            Assert.Empty(filter.GroupsIds);
            Assert.Equal(new[] { 5 }, filter.BoardGroupsIds);
            // DoNotBuildSecondDiagram set to true becomes BuildSecondDiagram false.
            Assert.False(filter.BuildSecondDiagram);
            Assert.Equal(10, filter.HandOptions[HandOptionParameters.BuyInHiddenRight]);
            Assert.Equal("min raise", filter.BetSizing.BetSizingOptions.Single().Description);
            Assert.Equal(2, filter.BetSizing.BetSizingOptions.Single().AmountRange.Right);

            // cells[0] and cells[1] are expected to come from old cells 1 and 2, in that order.
            var cells = filter.HandStregth.Card.Items.OfType<HandStrengthCardCell>().ToList();
            // Combined old values split into their parts: HighCardQJ becomes Q and J,
            // TwoPairOrTrips on the turn becomes TwoPair, Set and Trips in the turn mask, and the
            // turn's KJ becomes K, Q and J.
            Assert.Equal(FlopBoard.HighCardQ | FlopBoard.HighCardJ, cells[0].FlopBoardMask);
            Assert.Equal(HandValues.TwoPair | HandValues.Set | HandValues.Trips, cells[0].TurnHandValueMask);
            Assert.Equal(TurnBoard.HighCardK | TurnBoard.HighCardQ | TurnBoard.HighCardJ, cells[1].TurnBoardMask);
        }
    }
}
