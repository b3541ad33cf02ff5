/*
 * Chooses the style for each action row from its view model: rows holding no actions get
 * EmptyActionsStyle, and all other rows get NonEmptyActionsStyle.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.FilterEditor
{
    public class ActionRowStyleSelector : StyleSelector
    {
        public Style EmptyActionsStyle { get; set; }
        public Style NonEmptyActionsStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var dataItem = item.Cast<ActionRowViewModel>();

            if (dataItem.Actions.Count == 0)
                return EmptyActionsStyle;

            return NonEmptyActionsStyle;
        }
    }
}
