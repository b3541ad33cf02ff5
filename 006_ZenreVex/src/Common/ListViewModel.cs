using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a list of models as a list of item view models. Items are made by the given factory,
    /// else by TViewModel's constructor taking the model. Adding and removing items is undoable
    /// when an undo manager is given.
    /// </summary>
    public class ListViewModel<TModel, TViewModel> : ViewModelBase<List<TModel>> where TViewModel : ViewModelBase<TModel>
    {
        private readonly UndoRedoManager undoRedoManager;
        private readonly Func<TModel, TViewModel> createViewModel;

        public ObservableCollection<TViewModel> Items { get; } = new ObservableCollection<TViewModel>();

        public ListViewModel(List<TModel> model, UndoRedoManager undoRedoManager = null, Func<TModel, TViewModel> createViewModel = null)
            : base(model, false)
        {
            this.undoRedoManager = undoRedoManager;
            this.createViewModel = createViewModel;
            SetModel(model);
        }

        public ICommand AddNewItemCommand => new RelayCommand(OnAddNewItemExecute);

        /// <summary> Adds an item over the model of the given one (an item of another list). </summary>
        public ICommand AddItemCommand => new RelayCommand<TViewModel>(x => AddItem(CreateViewModelInstance(x.Model)), x => x != null);

        public ICommand RemoveItemCommand => new RelayCommand<TViewModel>(RemoveItem, x => x != null);

        public override void SetModel(List<TModel> model)
        {
            Items.Clear();
            foreach (TModel item in model)
            {
                Items.Add(CreateViewModelInstance(item));
            }
        }

        /// <summary>
        /// Returns a new list of the items' models, in the order shown.
        /// </summary>
        public override List<TModel> GetModel(List<TModel> model)
        {
            return Items.Select(x => x.GetModel()).ToList();
        }

        public virtual TViewModel CreateViewModelInstance(TModel model)
        {
            if (createViewModel != null)
            {
                return createViewModel(model);
            }

            // The constructor taking the model, its other parameters left at their defaults.
            ConstructorInfo constructor = typeof(TViewModel).GetConstructors().First(x =>
            {
                ParameterInfo[] parameters = x.GetParameters();
                return parameters.Length > 0 && parameters[0].ParameterType.IsAssignableFrom(typeof(TModel)) &&
                       parameters.Skip(1).All(p => p.IsOptional);
            });

            return (TViewModel)constructor.Invoke(new object[] { model }
                .Concat(constructor.GetParameters().Skip(1).Select(x => x.DefaultValue)).ToArray());
        }

        public virtual TModel CreateNewItemModel()
        {
            return Activator.CreateInstance<TModel>();
        }

        public virtual void OnAddNewItemExecute()
        {
            AddItem(CreateViewModelInstance(CreateNewItemModel()));
        }

        public void AddItem(TViewModel item)
        {
            InsertItem(Items.Count, item);
        }

        public void InsertItem(int index, TViewModel item)
        {
            undoRedoManager?.Push(x => x.RemoveItem(item), this);
            Items.Insert(index, item);
        }

        public void RemoveItem(TViewModel item)
        {
            int index = Items.IndexOf(item);
            undoRedoManager?.Push(x => x.InsertItem(index, item), this);
            Items.Remove(item);
        }
    }
}
