/*
 * Runs every migration step in a fixed order: filter groups, filters, HUD profiles, popups, fonts,
 * configs, color markers and notes.
 */
using System;

namespace ConvertFrom2_0Lib
{
    public class MainConverter
    {
        public void Convert()
        {
            new FilterGroupsConverter().ConvertFilterGroups();
            FilterConverter.ConvertFilters();
            new PopupConverter().ConvertHudProfiles();
            new PopupConverter().ConvertPopups();
            new TemplatesConverter().ConvertFonts();
            // This must come before ConvertColorMarkers, which matches markers against the
            // converted color marker config.
            ConvertConfig();

            new ColorMarkersConverter().ConvertColorMarkers();
            NotesConverter.ConvertAllNotes();
        }

        public void ConvertConfig()
        {
            // The old bet sizing file is protobuf, so it gets a protobuf loader. The other configs
            // use the XML default.
            ConfigConverter.ConvertConfig<Old.ConfigBetSizing, ZenreVex.Config.ConfigBetSizing>("\\Config\\betSizing.cg", new Common.SaveLoadObjectProto());
            ConfigConverter.ConvertConfig < Old.ConfigBoardGroups, ZenreVex.Config.ConfigBoardGroups > ("\\Config\\boardGroups.cg");
            ConfigConverter.ConvertConfig<Old.ConfigPostflopDiagramGroups, ZenreVex.Config.ConfigPostflopDiagram>("\\Config\\postflopGroups.cg");
            ConfigConverter.ConvertConfigColorMarkers();
        }
    }
}
