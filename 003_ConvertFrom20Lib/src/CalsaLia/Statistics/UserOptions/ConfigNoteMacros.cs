/*
 * Serializable container for a list of note macros and a list of macro groups, with no logic of
 * its own.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Config;
using CalsaLia.Statistics.UserOptions.Entities.Macros;
using Common;
using System.Xml.Serialization;
namespace CalsaLia.Statistics.UserOptions
{
    [Serializable]
    public class ConfigNoteMacros
    {
        public List<NoteMacro> Macros;
        public List<NoteMacroGroup> MacroGroups;
    }
}
