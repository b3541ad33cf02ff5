using System.Collections.Generic;
using System.Text;

namespace ZenreVex.ParseAndProcess.Interfaces
{
    /// <summary>
    /// A room's hand-history parser as ParserSelector, ParseLightHelper and Hand.FromHandHistory use it.
    /// </summary>
    public interface IHHParser
    {
        bool CanParse(StringBuilder hh, IList<string> strokes);

        HandLightParseResult LightParse(StringBuilder hh, IList<string> strokes);

        /// <summary>
        /// The whole hand (Hand.FromHandHistory fills a Hand from it); null when the parser can't
        /// read this room's text.
        /// </summary>
        HandParseResult Parse(StringBuilder hh, IList<string> strokes);

        IHHParser Clone();
    }
}
