namespace ZenreVex.Common.Controls.CustomControls {
    using System;
    using global::Common;
    using ZenreVex.Model;

    /// <summary>
    /// Holds the custom popup the report is shown with; null means none. Choosing another one raises
    /// SelectedEntityChanged.
    /// </summary>
    public class CustomPopupDialogViewModel : ObservableObject {
        private PopupProfile entity;

        public event Action<PopupProfile> SelectedEntityChanged;

        public CustomPopupDialogViewModel(PopupProfile entity) {
            this.entity = entity;
        }

        public PopupProfile Entity {
            get { return entity; }
            set {
                if (entity == value)
                    return;

                entity = value;
                RaisePropertyChanged("Entity");
                SelectedEntityChanged?.Invoke(value);
            }
        }
    }
}
