using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Pairs a colour picker with a hand range. ColorPicker is made by the constructor, before
    /// SetModel; neither SetModel nor GetModel creates it.
    /// </summary>
    public class ColorRangeViewModel : ViewModelBase<ColorRange>
    {
        private RangeViewModel _range;
        private ColorPickerViewModel _colorPicker;
        private string _color;

        /// <summary>
        /// The constructor ListViewModel finds: the picker first, then the range.
        /// </summary>
        public ColorRangeViewModel(ColorRange model) : base(model, false)
        {
            ColorPicker = new ColorPickerViewModel(model.Color);
            SetModel(model);
        }

        public override void SetModel(ColorRange model)
        {
            ColorPicker.SelectedColor = model.Color;
            // A new range view model is built on every SetModel call, replacing the previous one
            // and notifying bindings.
            Range = new RangeViewModel(model.Range, null, null);
        }

        public override ColorRange GetModel(ColorRange model)
        {
            // The colour written back comes from the picker, not from the Color property.
            model.Color = ColorPicker.SelectedColor;
            model.Range = Range.GetModel();
            return model;
        }

        public RangeViewModel Range
        {
            get { return _range; }
            set
            {
                _range = value;
                base.RaisePropertyChanged("Range");
            }
        }

        public ColorPickerViewModel ColorPicker
        {
            get { return _colorPicker; }
            set
            {
                _colorPicker = value;
                base.RaisePropertyChanged("ColorPicker");
            }
        }

        public string Color
        {
            get { return _color; }
            set
            {
                _color = value;
                base.RaisePropertyChanged("Color");
            }
        }
    }
}
