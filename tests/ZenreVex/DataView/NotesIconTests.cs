/*
 * Tests the notes icon. NotesHelper.GetNotesToShow picks which notes of a group title to show from
 * the groups found in the popup and HUD profiles, and UncheckedHandsService counts an alias's
 * unchecked hands across all of its players as imported hands arrive. The alias repository
 * registered with Workflow is swapped for a temporary one and put back in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The notes icon's dialog and its count of hands to check.
    public class NotesIconTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "notes-icon-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The repository registered before the test, which Dispose registers again.
        /// </summary>
        private readonly Repository<PlayerAlias> registered = ObjectRepository.Get<Repository<PlayerAlias>>();

        public void Dispose()
        {
            Workflow.RegisterInstance(registered);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private static Popup PopupWith(Guid groupId, string title)
        {
            var page = new StatPage();
            page.StatPageItems.Add(new StatPageItem { Content = new NotesContainer { Id = groupId, NoteGroupTitle = title } });
            return new Popup(page);
        }

        // A note of another group of the same title shows in this one only while its own group
        // is in neither profile; notes on stats never show.
        [Fact]
        public void ANoteOfAnotherGroupOfTheSameTitleShowsOnlyWhenItsGroupIsGone()
        {
            Guid shown = Guid.NewGuid(), other = Guid.NewGuid();
            // The shown group is in the popup profile and the other group is in the HUD profile's
            // popup; the group of ofGoneGroup is in neither.
            var context = new StatisticsViewContext { PopupProfile = new PopupProfile(PopupWith(shown, "Reads")), HudProfile = new HudProfile { Popup = PopupWith(other, "Reads") } };
            var own = new Note { Id = Guid.NewGuid(), NoteGroupId = shown, NoteGroupName = "Reads" };
            var ofGoneGroup = new Note { Id = Guid.NewGuid(), NoteGroupId = Guid.NewGuid(), NoteGroupName = "Reads" };
            var ofOtherGroup = new Note { Id = Guid.NewGuid(), NoteGroupId = other, NoteGroupName = "Reads" };
            var onStat = new Note { Id = Guid.NewGuid(), NoteGroupId = shown, FilterId = 5 };

            var notes = NotesHelper.GetNotesToShow("Reads", shown, new List<Note> { own, ofGoneGroup, ofOtherGroup, onStat }, context);

            // ofOtherGroup is left out because its group is still in the HUD profile, and onStat
            // is left out because it has a FilterId.
            Assert.Equal(new[] { own, ofGoneGroup }, notes);
        }

        // An alias's count is the hands of all its players, as the icon reads it when shown.
        [Fact]
        public void AnAliasCountsTheUncheckedHandsOfAllItsPlayers()
        {
            var repository = new Repository<PlayerAlias>(new SaveLoadObjectJson(), dir, ".alias", Path.Combine(dir, "bin"));
            var alias = new PlayerAlias { Id = 3, Name = "pair" };
            alias.Players.AddRange(new[] { "ni-a".ToNicknameRoom(Rooms.PokerMaster), "ni-b".ToNicknameRoom(Rooms.PokerMaster) });
            repository.AddObject(alias);
            Workflow.RegisterInstance(repository);
            var service = new UncheckedHandsService();
            var aliasCounts = new List<int>();
            // Only the alias's count changes are recorded; changes for single players are ignored.
            service.UncheckedHandsCountChanged += x => { if (x.Player.IsAlias) aliasCounts.Add(x.UncheckedHandsCount); };

            // Each of the alias's two players gets one hand, ni-b first, and the two hands have
            // different game numbers.
            foreach (var (number, nickname) in new[] { (1L, "ni-b"), (2L, "ni-a") })
            {
                Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(new Hand
                {
                    Room = Rooms.PokerMaster, Currency = Currencies.Dollar, GameNumber = number, HasHero = true, FinalPotSizeInBB = 1e6,
                    Players = new List<PlayerInHand> { new PlayerInHand { Nickname = nickname, PocketCards = new PocketCardsHoldem("AhKs") } }
                });
            }

            // The alias count rises by one for each player's hand, so it goes 1 then 2.
            Assert.Equal(new[] { 1, 2 }, aliasCounts);
            Assert.Equal(2, service.GetUncheckedHandsCount(PlayerAliasKey.FromAlias(3)));
        }
    }
}
