// STAND-IN: the product's switchboard of numbered features (which features a licence opens) is
// not in the tree; nothing describes its numbers. It answers that no feature is enabled, so a
// feature gated by it stays closed.
namespace ZenreVex.PopupHudEditor
{
	public static class FeatureAccess
	{
		public static bool IsEnabled(int featureId)
		{
			return false;
		}
	}
}
