/*
 * Receives either a custom value of type T or a chosen Template of T.
 */
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public interface ITemplatedEntityDialogObserver<T>
	{
		void OnApplyCustomEntityExecute(T customValue);

		void OnApplyTemplateExecute(Template<T> template);
	}
}
