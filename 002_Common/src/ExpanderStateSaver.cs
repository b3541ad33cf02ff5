/*
 * Keeps an Expander's open state in an IExpanderStateConfig: the constructor applies the saved
 * state, and each later expand or collapse writes the new value and calls Save at once.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public class ExpanderStateSaver
    {
        private readonly IExpanderStateConfig _expanderStateConfig;

        /// <summary> Opens or closes the expander as the config says, then follows its changes. </summary>
        public ExpanderStateSaver(Expander expander, IExpanderStateConfig expanderStateConfig)
        {
            // IsExpanded is applied before the handlers are attached, so restoring the state at
            // startup does not trigger a save.
            _expanderStateConfig = expanderStateConfig;
            expander.IsExpanded = expanderStateConfig.IsExpanded;
            expander.Expanded += On_Expanded;
            expander.Collapsed += On_Collapsed;
        }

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
