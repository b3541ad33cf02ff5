/*
 * Carries the item that started a selection along with the state of the Control key, the Shift key
 * and the right mouse button. Handled starts false and can be set by whoever receives the args.
 */
namespace ZenreVex.Common
{
    public class SelectionInitiatedArgs
    {
        public bool IsShiftPressed;
        public bool IsControlPressed;
        public bool IsRightButtonPressed;
        public ISelectable Source;
        public bool Handled;

        /// <summary>
        /// The parameter order puts control before shift, which differs from the field order.
        /// </summary>
        public SelectionInitiatedArgs(ISelectable source, bool isControlPressed, bool isShiftPressed, bool isRightButtonPressed)
        {
            Source = source;
            IsControlPressed = isControlPressed;
            IsShiftPressed = isShiftPressed;
            IsRightButtonPressed = isRightButtonPressed;
        }
    }
}
