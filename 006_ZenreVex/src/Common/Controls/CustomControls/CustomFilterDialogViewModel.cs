namespace ZenreVex.Common.Controls.CustomControls {
    using System;
    using global::Common;
    using ZenreVex.Model;

    /// <summary>
    /// Holds the custom filter (stat) the report is built for; null means none. Choosing another one raises
    /// SelectedEntityChanged.
    /// </summary>
    public class CustomFilterDialogViewModel : ObservableObject {
        private Filter entity;

        public event Action<Filter> SelectedEntityChanged;

        public CustomFilterDialogViewModel(Filter entity) {
            this.entity = entity;
        }

        /// <summary>
        /// What the chosen entity is called in the dialog, e.g. "Stat".
        /// </summary>
        public string EntityName { get; set; }

        public Filter Entity {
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
