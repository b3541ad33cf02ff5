using System.Windows.Controls;

namespace ZenreVex.Common
{


	/// <summary>
	/// Логика взаимодействия для AlignmentDialogView.xaml
	/// </summary>
	public partial class AlignmentDialogView : UserControl
	{
		#region Constructors

		public AlignmentDialogView()
		{
			InitializeComponent();
		}

		#endregion
	}
}
