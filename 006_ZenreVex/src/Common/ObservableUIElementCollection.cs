/*
 * Extends a UIElement collection so callers can observe membership changes. Add raises ItemAdded
 * after the element is in the collection. RemoveAt raises PreviewItemRemoved while the element is
 * still present and ItemRemoved after it is gone, while Remove raises ItemRemoved only. Each event
 * keeps its handlers in a private delegate field, which its add and remove accessors update with a
 * compare-and-swap loop and which the overrides read to invoke the handlers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class ObservableUIElementCollection : UIElementCollection
    {
        #region Members

        /// <summary>
        /// Handlers for ItemAdded; the field is null while none are subscribed.
        /// </summary>
        private Action<UIElement> addAction;
        /// <summary>
        /// Handlers for PreviewItemRemoved, invoked only from RemoveAt before the base removal.
        /// </summary>
        private Action<UIElement> removeAction;
        /// <summary>
        /// Handlers for ItemRemoved, invoked after the removal by both Remove and RemoveAt.
        /// </summary>
        private Action<UIElement> removeAction2;

        #endregion

        #region Events

        public event Action<UIElement> ItemAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Lock-free subscribe: combine the last delegate read with the new handler, and
                // store the result only if the field still holds what was read. If another thread
                // changed it first, CompareExchange returns the newer value and the loop retries
                // with it, so no concurrent subscription is lost.
                Action<UIElement> action;
                Action<UIElement> curAction = addAction;
                do
                {
                    action = curAction;
                    curAction = System.Threading.Interlocked.CompareExchange<Action<UIElement>>(ref addAction,
                                                                                                 action + value,
                                                                                                 action);
                } while (action != curAction);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Same loop with delegate subtraction; removing a handler that is not subscribed
                // leaves the field as it was, and removing the last one sets it to null.
                Action<UIElement> action;
                Action<UIElement> curAction = addAction;
                do
                {
                    action = curAction;
                    curAction = System.Threading.Interlocked.CompareExchange<Action<UIElement>>(ref addAction,
                                                                                                 action - value,
                                                                                                 action);
                } while (action != curAction);
            }
        }

        public event Action<UIElement> PreviewItemRemoved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Same compare-and-swap subscription as ItemAdded, applied to the preview-removal
                // field.
                Action<UIElement> action;
                Action<UIElement> curAction = removeAction;
                do
                {
                    action = curAction;
                    curAction = System.Threading.Interlocked.CompareExchange<Action<UIElement>>(ref removeAction,
                                                                                                 action + value,
                                                                                                 action);
                } while (action != curAction);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                Action<UIElement> action;
                Action<UIElement> curAction = removeAction;
                do
                {
                    action = curAction;
                    curAction = System.Threading.Interlocked.CompareExchange<Action<UIElement>>(ref removeAction,
                                                                                                 action - value,
                                                                                                 action);
                } while (action != curAction);
            }
        }

        public event Action<UIElement> ItemRemoved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Action<UIElement> action;
                Action<UIElement> curAction = removeAction2;
                do
                {
                    action = curAction;
                    curAction = System.Threading.Interlocked.CompareExchange<Action<UIElement>>(ref removeAction2,
                                                                                                 action + value,
                                                                                                 action);
                } while (action != curAction);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                Action<UIElement> action;
                Action<UIElement> curAction = removeAction2;
                do
                {
                    action = curAction;
                    curAction = System.Threading.Interlocked.CompareExchange<Action<UIElement>>(ref removeAction2,
                                                                                                 action - value,
                                                                                                 action);
                } while (action != curAction);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Elements added through the base collection get visualParent as their visual parent and
        /// logicalParent as their logical parent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableUIElementCollection(UIElement visualParent, FrameworkElement logicalParent)
            : base(visualParent, logicalParent)
        { }

        #endregion
        
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int Add(UIElement element)
        {
            // The element is added before ItemAdded fires, so handlers already see it in the
            // collection; the base index is returned unchanged.
            int tmp = base.Add(element);
            if (addAction != null)
            {
                addAction(element);
            }
            return tmp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Remove(UIElement element)
        {
            // Remove never raises PreviewItemRemoved, so handlers that must run before a removal
            // fire only for RemoveAt.
            base.Remove(element);
            if (removeAction2 != null)
            {
                removeAction2(element);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RemoveAt(int index)
        {
            // The element is read first because the index no longer refers to it after
            // base.RemoveAt.
            UIElement item = this[index];
            if (removeAction != null)
            {
                // This runs before the removal, while the element is still in the collection at
                // this index.
                removeAction(item);
            }
            base.RemoveAt(index);
            if (removeAction2 != null)
            {
                removeAction2(item);
            }
        }

        #endregion
    }
}
