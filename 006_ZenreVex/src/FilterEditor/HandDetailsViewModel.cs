using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The hand details of a filter (stack, position and the like) on its preflop tab.
    /// </summary>
    public class HandDetailsViewModel : global::Common.ViewModelBase<Filter>
    {
        public HandDetailsViewModel(Filter model) : base(model)
        {
        }

        /// <summary> No hand detail narrows the filter. </summary>
        public bool IsDefault => Model.IsHandOptionsDefault();

        public override void SetModel(Filter model)
        {
        }

        public override Filter GetModel(Filter model)
        {
            return model;
        }
    }
}
