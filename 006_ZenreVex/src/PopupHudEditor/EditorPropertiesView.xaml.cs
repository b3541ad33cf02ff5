using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
   /// <summary>
   /// Interaction logic for EditorPropertiesView.xaml
   /// </summary>
   public partial class EditorPropertiesView : UserControl
   {
      public EditorPropertiesView()
      {
         // InitializeComponent loads the XAML markup and must run before any named element is
         // used.
         this.InitializeComponent();
      }
   }
}
