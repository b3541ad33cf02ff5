using System.Windows;
using MaterialDalronexDesign.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A running progress indicator (a material progress ring), shown only while IsActive.
    /// </summary>
    public class ProgressRing : MaterialProgressRing
    {
        public bool IsActive
        {
            get { return IsIndeterminate; }
            set
            {
                IsIndeterminate = value;
                Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
