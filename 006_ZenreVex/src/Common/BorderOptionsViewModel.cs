using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a border: its width, brush and which edges it draws.
    /// </summary>
    public class BorderOptionsViewModel : ViewModelBase<BorderOptions>
    {
        private double edgeValue;
        private string borderBrush;
        private BorderTypes borderType;

        public BorderOptionsViewModel(BorderOptions model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public double EdgeValue
        {
            get { return edgeValue; }
            set
            {
                edgeValue = value;
                RaisePropertyChanged(nameof(EdgeValue));
            }
        }

        public string BorderBrush
        {
            get { return borderBrush; }
            set
            {
                borderBrush = value;
                RaisePropertyChanged(nameof(BorderBrush));
            }
        }

        public BorderTypes BorderType
        {
            get { return borderType; }
            set
            {
                borderType = value;
                RaisePropertyChanged(nameof(BorderType));
            }
        }

        public override void SetModel(BorderOptions model)
        {
            EdgeValue = model.EdgeValue;
            BorderBrush = model.Brush;
            BorderType = model.BorderType;
        }

        public override BorderOptions GetModel(BorderOptions model)
        {
            model.EdgeValue = EdgeValue;
            model.Brush = BorderBrush;
            model.BorderType = BorderType;
            return model;
        }
    }
}
