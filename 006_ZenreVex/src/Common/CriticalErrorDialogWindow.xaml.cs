/*
 * Code-behind for the critical error window; it only loads its XAML.
 */
using System.Windows;
using MaterialDalronexDesign;

namespace ZenreVex.Common;

public partial class CriticalErrorDialogWindow : MaterialWindow
{
    public CriticalErrorDialogWindow()
    {
        InitializeComponent();
    }
}
