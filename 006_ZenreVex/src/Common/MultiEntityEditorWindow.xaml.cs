using MaterialDalronexDesign;

namespace ZenreVex.Common
{
    /// <summary>
    /// The window of a multi-entity editor: the open entities, the selected one's view, Save and OK.
    /// </summary>
    public partial class MultiEntityEditorWindow : MaterialWindow
    {
        public MultiEntityEditorWindow()
        {
            InitializeComponent();
        }
    }
}
