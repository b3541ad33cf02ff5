using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class NoteBox : RichTextBox
    {
        public static readonly DependencyProperty IsEmptyProperty;
        public static readonly DependencyProperty PlayerInFocusProperty;
        public bool IsDirty;
        public event Action<NoteBox> IsEmptyChanged;

        public bool IsEmpty
        {
            get => (bool) GetValue(IsEmptyProperty);
            set => SetValue(IsEmptyProperty, value);
        }

        public PlayerAliasKey PlayerInFocus
        {
            get => (PlayerAliasKey)GetValue(PlayerInFocusProperty);
            set => SetValue(PlayerInFocusProperty, value);
        }

        public Paragraph RootPar
        {
            get
            {
                Paragraph paragraph;
                while ((paragraph = this.Document.Blocks.OfType<Paragraph>().FirstOrDefault()) == null)
                {
                    this.Document.Blocks.Add(new Paragraph());
                }

                return paragraph;
            }
        }

        static NoteBox()
        {
            PlayerInFocusProperty = DependencyProperty.Register("PlayerInFocus",
                typeof(PlayerAliasKey),
                typeof(NoteBox),
                new PropertyMetadata(default(PlayerAliasKey)));

            IsEmptyProperty = DependencyProperty.Register("IsEmpty", typeof(bool), typeof(NoteBox),
                new PropertyMetadata(true, (dependency, args) =>
                {
                    if (args.NewValue != args.OldValue) (dependency as NoteBox)?.RaiseIsEmptyChanged();
                }));
        }

#if DEBUG
        public NoteBox()
#else
        internal NoteBox()
#endif
        {
            this.AllowDrop = true;

            this.DragOver += HandleDragOver;
            this.Drop += this.HandleDrop;

            this.MouseUp += HandleMouseUp;

            InputCommandsSetup.SetupForNoteBox(this);

            this.KeyUp += UpdateStateOnKeyUp;
            this.KeyUp += HandleKeyUp;
        }

        private void HandleKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void HandleDrop(object sender, DragEventArgs e)
        {
            Hand dragData;
            if ((dragData = DragDropArgsExtensions.GetDragData<Hand>(e)) != null)
            {
                TextPointer dropPosition = GetPositionFromPoint(e.GetPosition(this), true).GetNextInsertionPosition(LogicalDirection.Forward);
                InsertHand(dragData, dropPosition);
            }

            IsDirty = true;
        }

        private void HandleDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        public void InsertHand(Hand hand, TextPointer pointer)
        {
            var handView = new HandView(hand, hand.FindPlayer(PlayerInFocus)?.Nickname);
            var run = new Run();

            if (pointer != null && pointer.Paragraph != null && pointer.Parent is Inline)
            {
                pointer.Paragraph.Inlines.InsertAfter(
                    (pointer.Parent as Inline),
                    new InlineUIContainer(handView));
            }
            else if (pointer == null || pointer.Paragraph == null)
            {
                RootPar.Inlines.Add(run);
                RootPar.Inlines.Add(new LineBreak());
                RootPar.Inlines.Add(new InlineUIContainer(handView));
                this.Focus();
                this.CaretPosition = run.ContentStart;
            }
            else
            {
                pointer.Paragraph.Inlines.Add(run);
                pointer.Paragraph.Inlines.Add(new LineBreak());
                pointer.Paragraph.Inlines.Add(handView);
                this.Focus();
                this.CaretPosition = run.ContentStart;
            }

            handView.Loaded += this.HandleHandViewLoaded;
            handView.MouseEnter += HandleHandViewMouseEnter;
            IsEmpty = false;
        }

        private void HandleHandViewMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void HandleHandViewLoaded(object sender, RoutedEventArgs e)
        {
            ((HandView) sender).Loaded -= this.HandleHandViewLoaded;
            this.AdjustMinWidthToHandViews();
        }

        public void SetCaretAfterFirstBlock()
        {
            DispatcherHelper.Invoke(() => this.Focus(), DispatcherPriority.Input);
            var paragraph = this.Document.Blocks.FirstBlock as Paragraph;

            if (paragraph == null)
                return;

            if (paragraph.Inlines.FirstInline != null)
                this.CaretPosition = paragraph.Inlines.FirstInline.ContentEnd;
            else
                this.CaretPosition = paragraph.ContentEnd;
        }

        public void SetCaretBeforeFirstBlock()
        {
            DispatcherHelper.Invoke(() => this.Focus(), DispatcherPriority.Input);
            var paragraph = this.Document.Blocks.FirstBlock as Paragraph;

            if (paragraph == null)
                return;

            if (paragraph.Inlines.FirstInline != null)
                this.CaretPosition = paragraph.Inlines.FirstInline.ElementStart;
            else
                this.CaretPosition = paragraph.ContentStart;
        }

        private void UpdateStateOnKeyUp(object sender, KeyEventArgs e)
        {
            this.IsEmpty = this.Document.IsEmpty(2);
            this.IsDirty = true;
        }

        public void AdjustMinWidthToHandViews()
        {
            foreach (var inlineUiContainer in this.RootPar.Inlines.OfType<InlineUIContainer>()
                .Where(x => x.Child is HandView))
            {
                var handView = inlineUiContainer.Child.Cast<HandView>();
                handView.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                this.MinWidth = Math.Max(this.MinWidth, handView.DesiredSize.Width + 15);
            }

            this.Document.MinPageWidth = this.MinWidth;

            if (double.IsNaN(this.Document.PageWidth))
            {
                this.Document.PageWidth = this.MinWidth;
            }
            else
            {
                this.Document.PageWidth = Math.Max(this.MinWidth, this.Document.PageWidth);
            }

            this.Document.MaxPageWidth = Math.Max(this.Document.MaxPageWidth, this.Document.MinPageWidth);
        }

        public void RaiseIsEmptyChanged()
        {
            if (this.IsEmptyChanged != null)
                this.IsEmptyChanged(this);
        }

        public bool GetIsEmpty()
        {
            return this.Document.IsEmpty(2);
        }

        public FlowDocument SetDocument(FlowDocument doc)
        {
            this.Document = doc;
            IsEmpty = doc.IsEmpty(2);
            return doc;
        }

        private void HandleMouseUp(object sender, MouseButtonEventArgs e)
        {
            IsDirty = true;
        }
    }
}
