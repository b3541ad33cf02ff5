using System.Windows;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Opens filters in the filter editor window.
    /// </summary>
    public class FilterEditorSevice : MultiEntityEditorService<Filter, FilterViewModel>
    {
        public FilterEditorSevice()
            : base(x => new FilterViewModel(x))
        {
        }

        protected override MultiEntityEditorViewModel<Filter, FilterViewModel> CreateEditorViewModel()
        {
            return new FilterEditorViewModel();
        }

        protected override Window CreateWindow()
        {
            return new FilterEditorWindow();
        }
    }
}
