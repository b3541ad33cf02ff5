using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public partial class HandPlotWindow : MaterialWindow
    {
    }
}
