/*
 * A WPF border that shows a cell's text either as a read-only TextBlock or, in edit mode, as an
 * editable text box, and swaps between them whenever the view model's IsInEditMode changes. The
 * view model is read from DataContext and cached. Its PropertyChanged subscription is made on
 * initialization, renewed on Loaded, dropped on Unloaded, and moved across when DataContext swaps
 * one view model for another. Leaving edit mode copies the box's text back to the view model
 * before the box is replaced. Losing focus ends editing, Enter or Escape hands focus to an
 * enclosing keyboard scope, and Ctrl+Enter appends a newline.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenreVex.PopupHudEditor
{
	public class TextCellContentViewManual : Border
	{
		/// <summary>
		/// The cache is filled on first use and replaced only in OnPropertyChanged, so a
		/// DataContext change to or from a value of another type leaves the old cached view model
		/// in place.
		/// </summary>
		TextCellContentViewModel textCellContentViewModel => _textCellContentViewModel ?? (_textCellContentViewModel = DataContext as TextCellContentViewModel);

		StatsTableCellViewModel tableCellViewModel => _tableCellViewModel ??
			                                            ( _tableCellViewModel = ((VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(this) as FrameworkElement)) as FrameworkElement).DataContext as StatsTableCellViewModel );

		protected override void OnInitialized(EventArgs e1)
		{
			base.OnInitialized(e1);

			Unloaded += TextCellContentViewManual_Unloaded;
			Loaded += TextCellContentViewManual_Loaded;
			Background = Brushes.Transparent;

			// DataContext must already be a TextCellContentViewModel here; otherwise the cached
			// value is null and this access throws.
			if (textCellContentViewModel.IsInEditMode)
				DisplayEditBox();
			else
				DisplayAsText();

			textCellContentViewModel.PropertyChanged += TextCellContentViewModel_PropertyChanged;

			VerticalAlignment = textCellContentViewModel.VerticalAlignment;
			HorizontalAlignment = textCellContentViewModel.HorizontalAlignment;
		}

		private void TextCellContentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(textCellContentViewModel.IsInEditMode))
				textCellContentViewModel_IsInEditModeChanged(textCellContentViewModel.IsInEditMode);

			else if (e.PropertyName == nameof(textCellContentViewModel.VerticalAlignment))
				VerticalAlignment = textCellContentViewModel.VerticalAlignment;

			else if (e.PropertyName == nameof(textCellContentViewModel.HorizontalAlignment))
				HorizontalAlignment = textCellContentViewModel.HorizontalAlignment;
		}

		private void TextCellContentViewManual_Unloaded(object sender, RoutedEventArgs e)
		{
			textCellContentViewModel.PropertyChanged -= TextCellContentViewModel_PropertyChanged;
		}

		private void TextCellContentViewManual_Loaded(object sender, RoutedEventArgs e)
		{
			// Removing before adding keeps the handler from being attached twice after
			// OnInitialized or an earlier Loaded; removing a handler that isn't attached does
			// nothing.
			textCellContentViewModel.PropertyChanged -= TextCellContentViewModel_PropertyChanged;
			textCellContentViewModel.PropertyChanged += TextCellContentViewModel_PropertyChanged;

			// Resyncs the child if the mode changed while unloaded, for example when IsInEditMode
			// is true but Child is still a TextBlock or null.
			if (textCellContentViewModel.IsInEditMode != (Child is TextBox))
				textCellContentViewModel_IsInEditModeChanged(textCellContentViewModel.IsInEditMode);

			VerticalAlignment = textCellContentViewModel.VerticalAlignment;
			HorizontalAlignment = textCellContentViewModel.HorizontalAlignment;
		}

		private void textCellContentViewModel_IsInEditModeChanged(bool isInEditMode)
		{
			if (isInEditMode)
				DisplayEditBox();
			else
				DisplayAsText();
		}

		private void AttachViewModel()
		{
			if (textCellContentViewModel.IsInEditMode)
				DisplayEditBox();
			else
				DisplayAsText();

			textCellContentViewModel.PropertyChanged += TextCellContentViewModel_PropertyChanged;
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			// Only a swap from one view model to another is handled, and the old one is unhooked
			// before the cache is replaced so that it no longer drives this view.
			if (e.Property == FrameworkElement.DataContextProperty && e.NewValue != e.OldValue && e.OldValue is TextCellContentViewModel && e.NewValue is TextCellContentViewModel)
			{
				(e.OldValue as TextCellContentViewModel).PropertyChanged -= TextCellContentViewModel_PropertyChanged;

				_textCellContentViewModel = e.NewValue as TextCellContentViewModel;

				AttachViewModel();
			}
		}

		
		private TextCellContentViewModel _textCellContentViewModel;
		private StatsTableCellViewModel _tableCellViewModel;

		void DisplayAsText()
		{
			TextBox textBox = Child as TextBox;

			// Leaving edit mode commits the box's text to the view model, so this must run before
			// Child is replaced.
			if (textBox != null)
				textCellContentViewModel.Text = textBox.Text;

			// Blank or whitespace-only text leaves the border with no child instead of an empty
			// TextBlock.
			if(String.IsNullOrWhiteSpace(textCellContentViewModel.Text))
			{
				this.Child = null;
				return;
			}

			TextBlock textBlock = new TextBlock();
			// The text binds one-way, so edits reach the view model only through the copy above.
			textBlock.SetBinding(FontOptions.ValueProperty, new Binding(nameof(textCellContentViewModel.FontOptions) + ".Value"));
			textBlock.SetBinding(TextBlock.TextProperty, new Binding(nameof(TextCellContentViewModel.Text)) { Mode = BindingMode.OneWay });

			this.Child = textBlock;
		}

		void DisplayEditBox()
		{
			var textBox = CreateTextBoxWithBindings();

			this.Child = textBox;
			// Focus and caret placement wait until Loaded, when the box is in the visual tree.
			textBox.Loaded += TextBox_Loaded;
			textBox.LostFocus += TextBox_LostFocus;
		}

		void TextBox_Loaded(object sender, RoutedEventArgs e)
		{
			var local_textBox = sender as TextBox;

			local_textBox.Focus();

			// The buffered characters were already appended to the text in
			// CreateTextBoxWithBindings, so the caret goes to the end and the buffer is cleared so
			// it isn't appended again; otherwise the caret goes to the character under the mouse
			// when that index is valid.
			if (textCellContentViewModel.EditableCharBuf != null)
			{
				local_textBox.CaretIndex = local_textBox.Text.Length;
				textCellContentViewModel.EditableCharBuf = null;
			}
			else if(local_textBox.GetCharacterIndexFromPoint(Mouse.GetPosition(local_textBox), true) >= 0)
				local_textBox.CaretIndex = local_textBox.GetCharacterIndexFromPoint(Mouse.GetPosition(local_textBox), true);
		}

		void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			// Turning edit mode off swaps in the TextBlock through PropertyChanged; the handler
			// then detaches itself from the discarded box.
			textCellContentViewModel.IsInEditMode = false;

			var local_TextBox = sender as TextBox;

			local_TextBox.LostFocus -= TextBox_LostFocus;
		}

		private TextBoxNoMenu CreateTextBoxWithBindings()
		{
			TextBoxNoMenu tb = null;

			{
				tb = new TextBoxNoMenu
				{
					Background = Brushes.Transparent,
					Padding = new Thickness(0),
					BorderThickness = new Thickness(0),
					Text = textCellContentViewModel.Text + textCellContentViewModel.EditableCharBuf,
					TextWrapping = TextWrapping.WrapWithOverflow
				};

				tb.SetBinding(FontOptions.ValueProperty, new Binding(nameof(textCellContentViewModel.FontOptions) + ".Value"));

				tb.PreviewKeyDown += (s, e) =>
				{
					if (e.Key.IsArrow())
					{
						// An arrow key moves focus out only when the caret is at the end of the
						// text; anywhere else it moves the caret as usual.
						if (tb.CaretIndex == tb.Text.Length)
						{
                            UIElement focusable = tb.FindParentsWithDataContext<IKeyboardScope>()
									.FirstOrDefault(x => x.Focusable);

							if(focusable != null)
							{
                                Keyboard.Focus(focusable);
							}
						}
					}
				};

				tb.KeyDown += (s, e) =>
				{
					// The newline is appended at the end of the text, not inserted at the caret.
					if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Return)
					{
						tb.Text += "\n";
						tb.CaretIndex = tb.Text.Length + 1;
					}
					else if (e.Key == Key.Escape || e.Key == Key.Return) // on enter or escape focus on first focusable element in visual tree.
					{
						// If no enclosing keyboard scope is focusable, edit mode is ended directly
						// instead.
						var focusable = tb.FindParentsWithDataContext<IKeyboardScope>().FirstOrDefault(x => x.Focusable);

						if (focusable != null)
						{
							Keyboard.Focus(focusable);
						}
						else
							textCellContentViewModel.IsInEditMode = false;
					}
				};
                
			}

			return tb;
		}
	}
}
