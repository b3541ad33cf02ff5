namespace ZenreVex.Import
{
    /// <summary>
    /// The game types shown in the profile import dialog (DataContext: ConfigGameTypesViewModel).
    /// </summary>
    public partial class ImportProfilesConfigView
    {
        public ImportProfilesConfigView()
        {
            InitializeComponent();
        }
    }
}
