/*
 * Plain field holder: a nickname plus action flags paired with matching opportunity flags.
 */
using ProtoBuf;

namespace ZenreVex.DataModel
{
	public class PlayerBaseStatsData
	{
		public string Nickname;
		public bool DidVpip;
		public bool DidPfr;
		public bool VpipOpp;

		public bool DidLimp;
		public bool LimpOpp;
	}
}
