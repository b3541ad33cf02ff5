/*
 * Picks one DataTemplate for the item that is the ComboBox's current selection and another for
 * every other item.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common;

public class ComboBoxItemTemplateSelector : DataTemplateSelector
{
	public DataTemplate SelectedItemTemplate { get; set; }
	public DataTemplate ItemTemplate { get; set; }

	public override DataTemplate SelectTemplate(object item, DependencyObject container)
	{
		var comboBox = container.FindParent<ComboBox>();
		// If no ComboBox ancestor is found, or the item is not the selected one, ItemTemplate is
		// returned.
		if (comboBox != null && comboBox.SelectedItem == item)
			return SelectedItemTemplate;
		return ItemTemplate;
	}
}
