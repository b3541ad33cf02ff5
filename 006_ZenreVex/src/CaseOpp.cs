namespace ZenreVex
{
	/// <summary>
	/// Whether a hand hits a hand strength filter (Case) and whether it could have (Opp).
	/// </summary>
	public class CaseOpp
	{
		public bool Case;
		public bool Opp;
	}
}
