// STAND-IN: posting a hand history to the web service that answers with a link to the hand.
// The tree holds neither the service nor its address, so no link comes back (null) and the
// button opens nothing.

using System.Threading.Tasks;

namespace ZenreVex.DataView
{
    public static class HandPostService
    {
        public static Task<string> Post(string handHistory)
        {
            return Task.FromResult<string>(null);
        }
    }
}
