namespace ZenreVex.Common
{
    /// <summary> Marks cell content that shows a multi-entity (filter, badge, expression stat). </summary>
    public interface IMultiEntityCellContent
    {
    }
}
