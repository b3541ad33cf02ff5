using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits the background colour of a stats table cell.
    /// </summary>
    public class CellBackgroundViewModel : ViewModelBase<CellBackground>
    {
        private string background;

        public CellBackgroundViewModel(CellBackground model) : base(model)
        {
        }

        public string Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }

        public override void SetModel(CellBackground model)
        {
            Background = model.Background;
        }

        /// <summary>
        /// Returns a new background with the edited colour; the model given is not changed.
        /// </summary>
        public override CellBackground GetModel(CellBackground model)
        {
            return new CellBackground { Background = Background };
        }
    }
}
