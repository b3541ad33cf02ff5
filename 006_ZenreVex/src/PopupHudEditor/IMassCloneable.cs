/*
 * Lets an item build a view-model clone from a mass-clone dialog result.
 */
using Common;

namespace ZenreVex.PopupHudEditor
{
	public interface IMassCloneable
	{
		ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper);
	}
}
