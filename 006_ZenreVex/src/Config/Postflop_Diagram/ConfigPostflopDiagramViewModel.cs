/*
 * Holds four postflop diagram options: the weak-hands-percent flag, its font size, and the minimum
 * cell heights for the HUD and the popup. Each option is mirrored by a backing field and a
 * notifying property. SetModel and GetModel copy the four values in opposite directions, and no
 * other member is converted.
 */
namespace ZenreVex.Config.Postflop_Diagram
{
    /// <summary>
    /// Copies the postflop diagram options between ConfigPostflopDiagram and bindable properties,
    /// as ConfigPreflopDiagramViewModel does for the preflop chart; every change raises
    /// PropertyChanged, which redraws the preview (ConfigPostflopDiagramPreviewView). The streets'
    /// filter groups are kept as they are.
    /// </summary>
    public class ConfigPostflopDiagramViewModel : ConfigViewModelBase<ConfigPostflopDiagram>
    {
        private bool showWeakHandsPercent;
        private double weakHandsPercentFontSize;
        private double minHeightPerCellInHud;
        private double minHeightPerCellInPopup;

        public ConfigPostflopDiagramViewModel(ConfigPostflopDiagram model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Assigns through the properties, so loading a model raises four PropertyChanged events,
        /// one per option.
        /// </summary>
        public override void SetModel(ConfigPostflopDiagram model)
        {
            ShowWeakHandsPercent = model.ShowWeakHandsPercent;
            WeakHandsPercentFontSize = model.WeakHandsPercentFontSize;
            MinHeightPerCellInHud = model.MinHeightPerCellInHud;
            MinHeightPerCellInPopup = model.MinHeightPerCellInPopup;
        }

        /// <summary>
        /// Writes only the four options into the given instance and returns it. Every other member
        /// of the model, the streets' filter groups included, keeps whatever it already held.
        /// </summary>
        public override ConfigPostflopDiagram GetModel(ConfigPostflopDiagram model)
        {
            model.ShowWeakHandsPercent = ShowWeakHandsPercent;
            model.WeakHandsPercentFontSize = WeakHandsPercentFontSize;
            model.MinHeightPerCellInHud = MinHeightPerCellInHud;
            model.MinHeightPerCellInPopup = MinHeightPerCellInPopup;
            return model;
        }

        /// <summary>
        /// Notifies on every assignment, even when the value is the same, so each set causes a
        /// redraw.
        /// </summary>
        public bool ShowWeakHandsPercent
        {
            get { return showWeakHandsPercent; }
            set
            {
                showWeakHandsPercent = value;
                RaisePropertyChanged(nameof(ShowWeakHandsPercent));
            }
        }

        /// <summary>
        /// Stored as given. No lower or upper bound is applied here.
        /// </summary>
        public double WeakHandsPercentFontSize
        {
            get { return weakHandsPercentFontSize; }
            set
            {
                weakHandsPercentFontSize = value;
                RaisePropertyChanged(nameof(WeakHandsPercentFontSize));
            }
        }

        /// <summary>
        /// Takes any double, with no range check, before notifying.
        /// </summary>
        public double MinHeightPerCellInHud
        {
            get { return minHeightPerCellInHud; }
            set
            {
                minHeightPerCellInHud = value;
                RaisePropertyChanged(nameof(MinHeightPerCellInHud));
            }
        }

        /// <summary>
        /// Uses the same pattern as MinHeightPerCellInHud, only for the popup.
        /// </summary>
        public double MinHeightPerCellInPopup
        {
            get { return minHeightPerCellInPopup; }
            set
            {
                minHeightPerCellInPopup = value;
                RaisePropertyChanged(nameof(MinHeightPerCellInPopup));
            }
        }
    }
}
