using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
   /// <summary>
   /// Interaction logic for FiltersListView.xaml
   /// </summary>
   public partial class FiltersListView : UserControl
   {
      public FiltersListView()
      {
         // InitializeComponent loads the XAML markup and must run before any named element is
         // used.
         this.InitializeComponent();
      }
   }
}
