/*
 * A WPF control that shows a searchable list inside a dialog window and closes that window on
 * Enter, Escape or a double-click. Once its template is applied, it listens for key presses on
 * itself and for left mouse button presses on two list boxes from the template. Enter and
 * double-click both set the parent window's dialog result to whether SelectedEntity is non-null,
 * then close the window. Escape clears SelectedEntity and closes without setting a result. The Up
 * and Down keys are passed to the DataContext when it implements IKeyUpDownObserver, so the view
 * model chooses which item becomes selected.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.PopupHudEditor;

#endregion

namespace ZenreVex.Common
{
    public class SearchInListDialogView : Control
    {
        /// <summary>
        /// Holds the chosen item. Escape resets it to null, and Enter or a double-click reports
        /// success only while it is non-null.
        /// </summary>
        public static readonly DependencyProperty SelectedEntityProperty;
        public static readonly DependencyProperty ItemTemplateProperty;

        /// <summary>
        /// Registers both dependency properties on this type, each with a default value of null.
        /// </summary>
        static SearchInListDialogView()
        {
            ItemTemplateProperty = DependencyProperty.Register(nameof(ItemTemplate),
                typeof(DataTemplate), typeof(SearchInListDialogView), new PropertyMetadata(null));
            SelectedEntityProperty = DependencyProperty.Register(nameof(SelectedEntity),
                typeof(object), typeof(SearchInListDialogView), new PropertyMetadata(null));
        }

        /// <summary>
        /// Looks the part up by name in the applied template. The 'as' cast gives null when no
        /// ListBox with that name exists, and OnApplyTemplate then calls AddHandler on the result
        /// without a check, so the template must supply this part.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ListBox GetListBox()
        {
            return GetTemplateChild("PART_ListBox") as ListBox;
        }

        /// <summary>
        /// Same lookup for the search-results list, which the template must also provide.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ListBox GetFilteredListBox()
        {
            return GetTemplateChild("PART_SearchResults") as ListBox;
        }

        public object SelectedEntity
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return GetValue(SelectedEntityProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(SelectedEntityProperty, value); }
        }


        public DataTemplate ItemTemplate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (DataTemplate) GetValue(ItemTemplateProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(ItemTemplateProperty, value); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            // Passing true for handledEventsToo lets these handlers run even after a child control
            // has already marked the event handled. A ListBox handles left mouse button presses
            // itself to change its selection, so without this flag the double-click would never
            // reach OnDoubleClick.
            AddHandler(KeyDownEvent, new RoutedEventHandler(OnKeyDown), true);
            GetListBox().AddHandler(MouseLeftButtonDownEvent, new RoutedEventHandler(OnDoubleClick), true);
            GetFilteredListBox().AddHandler(MouseLeftButtonDownEvent, new RoutedEventHandler(OnDoubleClick), true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnKeyDown(object sender, RoutedEventArgs e)
        {
            // KeyDownEvent is raised with KeyEventArgs, so this cast yields a usable value here.
            var key = e as KeyEventArgs;
            if (key.Key == Key.Return)
            {
                // Enter with nothing selected still closes the window, but the dialog result
                // passed is false.
                DialogService.SetDialogResult(this.FindParentWindow(), SelectedEntity != null);
                CloseDialog();
            }
            else if (key.Key == Key.Escape)
            {
                // Clearing the selection first means anything reading SelectedEntity after the
                // window closes sees that nothing was chosen.
                SelectedEntity = null;
                CloseDialog();
            }
            else if (key.Key == Key.Down && DataContext is IKeyUpDownObserver)
            {
                // The arrow keys only move the selection; the view model decides which item comes
                // next.
                DataContext.Cast<IKeyUpDownObserver>()
                    .OnKeyArrowDownDown();
            }
            else if (key.Key == Key.Up && DataContext is IKeyUpDownObserver)
            {
                DataContext.Cast<IKeyUpDownObserver>()
                    .OnKeyArrowUpDown();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDoubleClick(object sender, RoutedEventArgs e)
        {
            // A ClickCount of 2 marks the second press of a double-click. A single press falls
            // through, so the list box still handles ordinary selection.
            if (e.Cast<MouseButtonEventArgs>().ClickCount == 2)
            {
                DialogService.SetDialogResult(this.FindParentWindow(), SelectedEntity != null);
                CloseDialog();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CloseDialog()
        {
            // When no parent window is found, the null-conditional call skips Close and nothing
            // happens.
            this.FindParentWindow()
                ?.Close();
        }
    }
}
