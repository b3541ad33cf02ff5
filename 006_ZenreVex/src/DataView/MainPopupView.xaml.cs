/*
 * Acts as the main popup's tab control and adds a TabsPlacement dependency property that defaults
 * to TopLeft. When the control template is applied, the template's close button is wired to close
 * the enclosing window. If the view model's context is a range research report, that window is
 * also pinned.
 */
using System.Windows;
using Common;
using ZenreVex.Common;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public class MainPopupView : MaterialTabControl
    {
        public static readonly DependencyProperty TabsPlacementProperty = DependencyProperty.Register("TabsPlacement", typeof(Model.PopupTabsPlacement),
                                                                        typeof(MainPopupView), new PropertyMetadata(Model.PopupTabsPlacement.TopLeft)); 

        /// <summary>
        /// The template part is looked up on every access and is null until the template supplies
        /// it.
        /// </summary>
        private System.Windows.Controls.Button CloseButton => GetTemplateChild("PART_CloseButton") as System.Windows.Controls.Button;  
        private System.Windows.Controls.Button MinimizeButton => GetTemplateChild("PART_MinimizeButton") as System.Windows.Controls.Button;

        public Model.PopupTabsPlacement TabsPlacement
        {
            get
            {
                return (Model.PopupTabsPlacement)GetValue(TabsPlacementProperty);
            }
            set
            {
                SetValue(TabsPlacementProperty, value);
            }
        }

        public MainPopupView()
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Runs on every template application, adding a new handler each time.
            CloseButton.Click += (sender, args) => this.FindParentWindow().Close();

            var viewModel = this.DataContext.Cast<MainPopupViewModel>();

            // The null-conditional access together with == true makes a null view model skip
            // pinning.
            if(viewModel?.Context.IsRangeResearchReport == true)
            {
                PinableWindowHelper.SetIsPinned(this.FindParentWindow(), true);
            }
        }
    }
}
