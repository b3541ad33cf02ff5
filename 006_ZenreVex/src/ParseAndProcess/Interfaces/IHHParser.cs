using System.Collections.Generic;
using System.Text;

namespace ZenreVex.ParseAndProcess.Interfaces
{
    /// <summary>
    /// A room's hand-history parser as ParserSelector and ParseLightHelper use it.
    /// </summary>
    public interface IHHParser
    {
        bool CanParse(StringBuilder hh, IList<string> strokes);

        HandLightParseResult LightParse(StringBuilder hh, IList<string> strokes);

        IHHParser Clone();
    }
}
