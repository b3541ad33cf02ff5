// STAND-IN: the room hand-history parsers not written yet (Pacific, PartyPoker, iPoker, Winamax, WPN).
// Each parser here recognises no hand history (CanParse false) and parses and light-parses to
// nothing (null). The written rooms derive from HandHistoryParser, each in its own file.
using System.Collections.Generic;
using System.Text;
using ZenreVex.ParseAndProcess.Interfaces;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// What every room parser here answers; the rooms differ only by type, which ParserSelector
    /// maps to and from rooms.
    /// </summary>
    public abstract class HandHistoryParserStandIn : IHHParser
    {
        public bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            return false;
        }

        public HandLightParseResult LightParse(StringBuilder hh, IList<string> strokes)
        {
            return null;
        }

        public HandParseResult Parse(StringBuilder hh, IList<string> strokes)
        {
            return null;
        }

        public IHHParser Clone()
        {
            return (IHHParser)MemberwiseClone();
        }
    }

    public class PacificParser : HandHistoryParserStandIn
    {
    }

    public class PartyPokerParser : HandHistoryParserStandIn
    {
        public PartyPokerParser(bool value)
        {
        }
    }

    public class IPokerParser : HandHistoryParserStandIn
    {
    }

    public class WinamaxParser : HandHistoryParserStandIn
    {
    }

    public class WPNParser : HandHistoryParserStandIn
    {
    }
}
