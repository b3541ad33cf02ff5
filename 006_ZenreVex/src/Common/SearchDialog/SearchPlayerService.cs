/*
 * Opens the generic search dialog over every player returned by PlayersRepository and returns the
 * chosen player's nickname and room. Each repository entry is copied into a private Player item
 * that carries the search flags the dialog needs. The selection is then converted back to a
 * NicknameRoom.
 */
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Database;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.Common.SearchDialog
{
    public class SearchPlayerService
    {
        public static NicknameRoom? ShowSearchPlayerDialog()
        {
            // Joins the search and player resource strings, lowercasing the second. The result is
            // used only as the watermark.
            var title = string.Format("{0} {1}...", Properties.Common.Search, Properties.Poker.Player.ToLower());
            var watermark = title;
            var data = Workflow.Get<PlayersRepository>().GetAllPlayers().Select(x => new Player() {Nickname = x.Player.Nickname, Room = x.Player.Room});
            var result = SearchDialogService<Player>.ShowSearchDialog(watermark, data, x =>
            {
                x.MinWidth = 350;
                x.MinHeight = 300;
                x.MaxHeight = 700;
            });
            // Returns null when the dialog yields no item. Otherwise it converts the chosen
            // wrapper.
            return result?.ToNicknameRoom();
        }

        private class Player : ISearchableItem
        {
            public string Nickname;

            public Rooms Room;

            private bool hitsSearchCriteria;

            private int searchPriority;

            public NicknameRoom ToNicknameRoom()
            {
                return new NicknameRoom()
                {
                    Room = Room,
                    Nickname = Nickname
                };
            }

            /// <summary>
            /// Search runs on the nickname alone, so the room never affects matching even though
            /// ToString shows it.
            /// </summary>
            public string SearchableText
            {
                get
                {
                    return Nickname;
                }
            }

            public bool HitsSearchCriteria
            {
                get
                {
                    return hitsSearchCriteria;
                }
                set
                {
                    hitsSearchCriteria = value;
                }
            }

            public int SearchPriority
            {
                get
                {
                    return searchPriority;
                }
                set
                {
                    searchPriority = value;
                }
            }

            public override string ToString()
            {
                return $"{Nickname} ({Room.ToAbbreviation()})";
            }
        }
    }
}
