using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Editor of the pop-up of one profile (a HUD or a pop-up profile), chosen among the profiles
    /// of its repository; Save writes the edited pop-up into the profile and stores it.
    /// </summary>
    public class EditorViewModel<T> : EditorViewModel where T : MultiEntity, IHasPopup
    {
        public EditorViewModel(T profile = null)
        {
            Profiles = Workflow.Get<Repository<T>>().ListShownInEditors;
            SaveCommand = new RelayCommand(SaveExecute, () => Profile != null && RootPopup != null);
            OnSelectedProfileChanged(profile);
        }

        /// <summary>
        /// The profile of the given id when the repository holds it, else the first one shown in
        /// the editor; null when there is none.
        /// </summary>
        protected static T GetProfileOrFirst(int id)
        {
            return id.GetEntity<T>() ?? Workflow.Get<Repository<T>>().ListShownInEditors.FirstOrDefault();
        }

        public T Profile { get; private set; }

        public List<T> Profiles { get; }

        /// <summary>
        /// Choosing another profile edits its pop-up; unsaved edits of the previous one are
        /// dropped.
        /// </summary>
        public T SelectedProfile
        {
            get { return Profile; }
            set
            {
                if (value != null && value != Profile)
                    OnSelectedProfileChanged(value);
                RaisePropertyChanged(nameof(SelectedProfile));
            }
        }

        public ICommand SaveCommand { get; }

        /// <summary>
        /// The edited profile becomes the given one, and its pop-up the root of the editor.
        /// </summary>
        protected virtual void OnSelectedProfileChanged(T obj)
        {
            Profile = obj;
            // A copy: the view models write their pages into it (preview too), not into the profile in use.
            RootPopup = obj == null ? null : new PopupViewModel(obj.Popup?.Clone() ?? new Popup()) { IsRootPopup = true };
        }

        /// <summary>
        /// The root view model writes the pop-up's pages, and the profile takes a copy of them, which
        /// is saved in the profile's file and announced as saved.
        /// </summary>
        private void SaveExecute()
        {
            Profile.Popup = RootPopup.GetModel().Clone();
            Profile.SaveEntity();
        }
    }
}
