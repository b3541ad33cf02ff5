using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Common;
using ZenreVex.Model;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigView.xaml: a tab for each settings page (ConfigPage), whose view
    /// model and view are made when the tab is first selected. The pages of settings classes
    /// marked [AutoView] are built from their view models' properties; the others are shown by
    /// the data templates of their view models.
    /// </summary>
    public partial class ConfigView : UserControl
    {
        private readonly List<ConfigPage> pages = ConfigPage.CreatePages();

        public ConfigView()
        {
            InitializeComponent();
            Tabs.Items.Clear();
            foreach (ConfigPage page in pages)
            {
                TabItem tab = page.Title == ConfigPage.AliasesTitle ? AliasesTab : new TabItem();
                tab.Header = page.Title;
                tab.Tag = page;
                Tabs.Items.Add(tab);
            }
        }

        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Lists and combo boxes on the pages raise the same routed event.
            if (e.OriginalSource != Tabs || !(Tabs.SelectedItem is TabItem tab) || tab.Content != null)
                return;

            var page = (ConfigPage)tab.Tag;
            object viewModel = page.ViewModel;
            var container = new ConfigContainer
            {
                DataContext = viewModel,
                Content = page.ConfigType != null && page.ConfigType.IsDefined(typeof(AutoViewAttribute), false) ? BuildAutoView(viewModel, page.ConfigType) : viewModel
            };
            container.SetBinding(ConfigContainer.ResetToDefaultCommandProperty, "ResetToDefaultCommand");
            tab.Content = container;
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            ConfigPage.Save(pages);
        }

        /// <summary>
        /// A check box for each bool property of the view model, a text box for each other
        /// property it can set; the members that the settings class marks
        /// [AutoView(IsIngored = true)] are left out.
        /// </summary>
        private static FrameworkElement BuildAutoView(object viewModel, Type configType)
        {
            var panel = new StackPanel();
            foreach (PropertyInfo property in viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (!property.CanWrite || configType.GetMember(property.Name).Any(x => x.GetCustomAttribute<AutoViewAttribute>()?.IsIngored == true))
                    continue;

                string caption = ConfigPage.ToWords(property.Name);
                if (property.PropertyType == typeof(bool))
                {
                    var checkBox = new CheckBox { Content = caption };
                    checkBox.SetBinding(ToggleButton.IsCheckedProperty, property.Name);
                    panel.Children.Add(checkBox);
                    continue;
                }

                var textBox = new TextBox();
                textBox.SetBinding(TextBox.TextProperty, property.Name);
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                row.Children.Add(new Label { Content = caption });
                row.Children.Add(textBox);
                panel.Children.Add(row);
            }
            return panel;
        }
    }
}
