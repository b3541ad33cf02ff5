using Hand = ZenreVex.ParseAndProcess.Hand;

namespace ZenreVex.Import
{
	/// <summary>
	/// What a build-stats worker reports besides starting, stopping and handled hands.
	/// </summary>
	public interface IBuildStatsWorkerObserver
	{
		void OnPreviewSavePlayersCache();
		void OnPlayersCacheSaved();
		void OnErrorInHand(Hand hand);
	}
}
