/*
 * Holds an editable copy of a WPF Rect whose four values each raise a change notification, so a
 * bound view updates as soon as any one of them changes.
 */
using Common;
using System.Windows;

namespace ZenreVex.Common
{
    public class RectViewModel : ViewModelBase<Rect>
    {

        public RectViewModel(Rect model)
            : base(model)
        {

        }

        public override void SetModel(Rect model)
        {
            X = model.X;
            Y = model.Y;
            Width = model.Width;
            Height = model.Height;
        }
        /// <summary>
        /// Ignores the passed rect and builds a new one from the current fields; the Rect
        /// constructor throws ArgumentException if Width or Height is negative.
        /// </summary>
        public override Rect GetModel(Rect model)
        {
            return new Rect(X, Y, Width, Height);
        }

        private double _x;
        public double X
        {
            get { return _x; }
            set
            {
                _x = value;
                RaisePropertyChanged("X");
            }
        }

        private double _y;
        public double Y
        {
            get { return _y; }
            set
            {
                _y = value;
                RaisePropertyChanged("Y");
            }
        }

        private double _width;
        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                RaisePropertyChanged("Width");
            }
        }

        private double _height;
        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                RaisePropertyChanged("Height");
            }
        }

        /// <summary>
        /// Midpoint of the rect, computed per axis; for example, X 10 and Width 40 give a centre x
        /// of 30.
        /// </summary>
        public Point Center
        {
            get { return new Point(X + Width / 2, Y + Height / 2); }
        }

        public override string ToString()
        {
            return GetModel().ToString();
        }
    }
}
