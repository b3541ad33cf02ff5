using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Editor of the pop-up of one profile (a HUD or a pop-up profile).
    /// </summary>
    public class EditorViewModel<T> : EditorViewModel where T : class, IHasPopup
    {
        public EditorViewModel(T profile = null)
        {
            OnSelectedProfileChanged(profile);
        }

        public T Profile { get; private set; }

        /// <summary>
        /// The edited profile becomes the given one, and its pop-up the root of the editor.
        /// </summary>
        protected virtual void OnSelectedProfileChanged(T obj)
        {
            Profile = obj;
            RootPopup = obj == null ? null : new PopupViewModel(obj.Popup);
        }
    }
}
