namespace ZenreVex.Replayer
{
    /// <summary>
    /// The text box where a hand history is pasted.
    /// </summary>
    public partial class HandHistoryDialogView
    {
        public HandHistoryDialogView()
        {
            InitializeComponent();
        }
    }
}
