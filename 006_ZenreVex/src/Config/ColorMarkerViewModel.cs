/*
 * Wraps a ColorMarker for editing. SetModel copies its color, description and IsReg flag into
 * properties that raise change notifications, and GetModel writes them back. The color is edited
 * through a nested ColorPickerViewModel.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    public class ColorMarkerViewModel : ViewModelBase<ColorMarker>
    {
        private ColorPickerViewModel _color;
        private string _description;
        private bool _isReg;


        public ColorMarkerViewModel(ColorMarker model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
            
        }

        public override void SetModel(ColorMarker model)
        {
            // SetModel replaces the whole picker instead of updating it, and the Color setter's
            // notification makes a bound view switch to the new picker.
            Color = new ColorPickerViewModel(model.Color);
            Description = model.Description;
            IsReg = model.IsReg;
        }

        public override ColorMarker GetModel(ColorMarker model)
        {
            // Reads the picker's SelectedColor at the moment of the call, so a color chosen in the
            // picker reaches the model only when GetModel runs.
            model.Color = Color.SelectedColor;
            model.Description = Description;
            model.IsReg = IsReg;
            return model;
        }


        public ColorPickerViewModel Color
        {
            get { return _color; }
            set
            {
                _color = value;
                RaisePropertyChanged("Color");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        public bool IsReg
        {
            get { return _isReg; }
            set
            {
                _isReg = value;
                RaisePropertyChanged("IsReg");
            }
        }
    }
}
