/*
 * Decides whether a rich-text document holds any visible content.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Documents;

namespace ZenreVex.Common
{
    public static class FlowDocumentExtensions
    {
        [MethodImpl( MethodImplOptions.NoInlining )]
        public static bool IsEmpty( this FlowDocument doc, int maxSymbolsToBeEmpty = 2 )
        {
            // Only top-level Paragraph blocks and their direct inlines are checked. An embedded UI
            // element or a run with non-whitespace text makes the document non-empty, and a
            // document with no paragraphs counts as empty.
            foreach( Paragraph paragraph in doc.Blocks.OfType<Paragraph>() )
            {
                if( paragraph.Inlines.OfType<InlineUIContainer>().Any() )
                    return false;
                if( paragraph.Inlines.OfType<Run>().Any( x => !string.IsNullOrWhiteSpace( x.Text )) )
                    return false;
            }

            return true;
        }
    }
}
