/*
 * Migrates per-player color markers from old .cm files under ColorMarkers into JSON .pcm files
 * under ColorMarkers\Players. Each old marker is converted by value, then matched against the
 * shared ConfigColorMarkers.I list. An unmatched marker is added to that list and the config is
 * saved. A matched marker takes on the config entry's identity, color, reg flag and description.
 * MainConverter calls this after ConvertConfig, which converts the color marker config first.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;

namespace ConvertFrom2_0Lib
{
    public class ColorMarkersConverter
    {
        public void ConvertColorMarkers()
        {
            // The Players folder is created up front because every converted marker is saved into
            // it.
            DirectoryHelper.CreateIfNotExists(Environment.CurrentDirectory + "\\ColorMarkers\\Players");
            RefactoredObjectConverter.ConvertAll<Old.PlayerColorMarker>(Environment.CurrentDirectory + "\\ColorMarkers", ".cm",
                (oldMarker) =>
                {
                    var convMarker = ConvertPlayerColorMarker(oldMarker);

                    // Matches by Id, or by equal Color and IsReg. For example, two old markers
                    // with different ids but the same color and IsReg both resolve to one config
                    // entry.
                    var colMarker = ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(
                        x => x.Id.Equals(oldMarker.ColorMarker.Id)
                        || (x.Color == oldMarker.ColorMarker.Color && x.IsReg == oldMarker.ColorMarker.IsReg));

                    if (colMarker == null)
                    {
                        // The entry goes into the same list that later lambdas search, so a later
                        // marker with the same Id or color and reg flag reuses it instead of
                        // adding a duplicate.
                        ConfigColorMarkers.I.ColorMarkers.Add(convMarker.ColorMarker);
                        ConfigColorMarkers.I.Save();
                    }
                    else
                    {
                        // All four fields are overwritten, so the per-player file refers to the
                        // config entry rather than to the old file's values.
                        convMarker.ColorMarker.Id = colMarker.Id;
                        convMarker.ColorMarker.Color = colMarker.Color;
                        convMarker.ColorMarker.IsReg = colMarker.IsReg;
                        convMarker.ColorMarker.Description = colMarker.Description;
                    }

                    // The file name is "nickname,room abbreviation.pcm" with restricted characters
                    // replaced, so a second marker for the same nickname and room overwrites the
                    // first.
                    new SaveLoadObjectJson().SaveObject(
                   Environment.CurrentDirectory + "\\ColorMarkers\\Players" 
                   + "\\" + convMarker.Player.Nickname.ReplaceRestrictedCharsInFileName() 
                   + "," + convMarker.Player.Room.ToAbbreviation()
                   + ".pcm"
                   , convMarker);                 
                });
        }

        public PlayerColorMarker ConvertPlayerColorMarker(Old.PlayerColorMarker oldMarker)
        {
            return new PlayerColorMarker()
            {
                Player = new ZenreVex.Poker.NicknameRoom()
                {
                    Nickname = oldMarker.Player.Nickname,
                    Room = oldMarker.Player.Room,
                },
                ColorMarker = ConvertColorMarker(oldMarker.ColorMarker),
            };
        }

        public ColorMarker ConvertColorMarker(Old.ColorMarker oldMarker)
        {
            return new ColorMarker()
            {
                Color = oldMarker.Color,
                Description = oldMarker.Description,
                Id = oldMarker.Id,
                IsReg = oldMarker.IsReg
            };
        }

        public void ConvertColorMarkersConfig()
        {

        }
    }
}
