using System.Windows;

namespace Common
{
    /// <summary>
    /// Writes the expander's open state to the config and saves on every change, so each toggle
    /// costs one save.
    /// </summary>
    public class ExpanderStateSaver
    {
        private readonly IExpanderStateConfig _expanderStateConfig;

        private void On_Collapsed(object a, RoutedEventArgs b)
        {
            _expanderStateConfig.IsExpanded = false;
            _expanderStateConfig.Save();
        }

        private void On_Expanded(object a, RoutedEventArgs b)
        {
            _expanderStateConfig.IsExpanded = true;
            _expanderStateConfig.Save();
        }
    }
}
