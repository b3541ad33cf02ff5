namespace ZenreVex.Common
{
    /// <summary>
    /// Context passed with a selection request; setting Handled lets a receiver mark it processed.
    /// </summary>
    public class SelectionInitiatedArgs
    {
        public bool IsShiftPressed;
        public bool IsControlPressed;
        public bool IsRightButtonPressed;
        public ISelectable Source;
        public bool Handled;
    }
}
