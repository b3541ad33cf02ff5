// STAND-IN: the room hand-history parsers (PokerStars, Pacific, PartyPoker, iPoker, Winamax, WPN).
// Their parsing engines are not in this tree and no package serves them, so each parser here
// recognises no hand history (CanParse false) and light-parses to nothing (null).
using System.Collections.Generic;
using System.Text;
using ZenreVex.ParseAndProcess.Interfaces;

namespace ZenreVex.ParseAndProcess
{
    public class PokerStarsParser : IHHParser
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
            return new PokerStarsParser();
        }
    }

    public class PacificParser : IHHParser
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
            return new PacificParser();
        }
    }

    public class PartyPokerParser : IHHParser
    {
        public PartyPokerParser(bool value)
        {
        }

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
            return new PartyPokerParser(false);
        }
    }

    public class IPokerParser : IHHParser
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
            return new IPokerParser();
        }
    }

    public class WinamaxParser : IHHParser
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
            return new WinamaxParser();
        }
    }

    public class WPNParser : IHHParser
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
            return new WPNParser();
        }
    }
}
