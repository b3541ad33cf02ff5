using MaterialDalronexDesign;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Lets the user check a filter being edited: shows how the filter reads, in words.
    /// </summary>
    public static class TestFilterSevice
    {
        public static void ShowTest(Filter filter)
        {
            if (filter == null)
                return;
            new MaterialWindow { Title = filter.Name, Content = new AutoDescriptionView(filter, true) }.Show();
        }
    }
}
