using System.Windows;

namespace MaterialDalronexDesign {
    /// <summary>
    /// Base window of the program's windows.
    /// </summary>
    public class MaterialWindow : Window {
        /// <summary>
        /// Width of the shadow margin around the window's content; the HUD code takes it off the
        /// client area of replayer windows.
        /// </summary>
        public const double ShadowMarginShift = 10;
    }
}
