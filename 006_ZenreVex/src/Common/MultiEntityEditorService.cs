using System;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Opens the editor of one kind of multi-entity in a window; the item view models are made by
    /// the given factory.
    /// </summary>
    public class MultiEntityEditorService<TEntity, TViewModel> : IMultiEntityEditorService<TEntity>
        where TEntity : MultiEntity
        where TViewModel : ViewModelBase<TEntity>
    {
        private readonly Func<TEntity, TViewModel> createViewModel;

        public MultiEntityEditorService(Func<TEntity, TViewModel> createViewModel)
        {
            this.createViewModel = createViewModel;
        }

        public void ShowEditor(TEntity entity)
        {
            CreateWindow(CreateEditor(entity, false)).Show();
        }

        /// <summary>
        /// The edited entity when the dialog is closed by OK, else null.
        /// </summary>
        public TEntity ShowEditorDialog(TEntity entity)
        {
            var editor = CreateEditor(entity, true);
            Window window = CreateWindow(editor);
            editor.OkExecuted += () => window.DialogResult = true;
            return window.ShowDialog() == true ? editor.EntitiesPool.SelectedItem.GetModel() : null;
        }

        protected virtual MultiEntityEditorViewModel<TEntity, TViewModel> CreateEditorViewModel()
        {
            return new MultiEntityEditorViewModel<TEntity, TViewModel>();
        }

        protected virtual Window CreateWindow()
        {
            return new MultiEntityEditorWindow();
        }

        private MultiEntityEditorViewModel<TEntity, TViewModel> CreateEditor(TEntity entity, bool isInDialogMode)
        {
            var editor = CreateEditorViewModel();
            editor.IsInDialogMode = isInDialogMode;
            TViewModel item = createViewModel(entity);
            editor.EntitiesPool.Items.Add(item);
            editor.EntitiesPool.SelectedItem = item;
            return editor;
        }

        private Window CreateWindow(MultiEntityEditorViewModel<TEntity, TViewModel> editor)
        {
            Window window = CreateWindow();
            window.DataContext = editor;
            return window;
        }
    }
}
