// STAND-IN: the room hand-history parsers (PokerStars, Pacific, PartyPoker, iPoker, Winamax, WPN).
// Their parsing engines are not in this tree and no package serves them, so each parser here
// recognises no hand history (CanParse false) and light-parses to nothing (null).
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

        public IHHParser Clone()
        {
            return (IHHParser)MemberwiseClone();
        }
    }

    public class PokerStarsParser : HandHistoryParserStandIn
    {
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
