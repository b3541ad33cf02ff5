/*
 * Backs a bet-sizing tab for one Filter: the filter's bet-sizing options are wrapped in a list
 * view model that shares the tab's undo/redo manager, and GetModel writes that list back into the
 * filter. IsDefault tracks whether the list is empty and is recomputed on every collection change.
 * IsSelected raises the Selected event when the tab becomes selected.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using System.Collections.Specialized;

namespace ZenreVex.FilterEditor
{
    public class BetSizingTabViewModel : ViewModelBase<Filter>, IUndoRedoScope, ISelectable
    {
        /// <summary>
        /// The manager is stored before SetModel runs because SetModel hands it to the new list
        /// view model; reversing the two steps would give the list a null manager.
        /// </summary>
        public BetSizingTabViewModel(Filter model, UndoRedoManager undoRedoManager)
            : base(model, false)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);
        }

        private UndoRedoManager undoRedoManager;
        private ListViewModel<BetSizingOption, BetSizingOptionViewModel> betSizingOptions;
        private bool isDefault;
        private bool isSelected;

        /// <summary>
        /// Starts with an empty delegate so the event can be raised without a null check.
        /// </summary>
        public event Action<BetSizingTabViewModel> Selected = delegate { };
        
        public UndoRedoManager UndoRedoManager {
            get {
                return this.undoRedoManager;
            }

            set {
                this.undoRedoManager = value;
            }
        }
        
        #region 重写方法

        public override void SetModel(Filter model)
        {
            // A new list view model replaces any earlier one; IsDefault is computed before
            // subscribing, so it reflects the initial count.
            this.BetSizingOptions = new BetSizingListViewModel(model.BetSizing.BetSizingOptions, this.UndoRedoManager);
            UpdateIsDefaultBetSizingTab();
            this.BetSizingOptions.Items.CollectionChanged += this.Items_CollectionChanged;
        }

        public override Filter GetModel(Filter model)
        {
            List<BetSizingOption> tempList = this.BetSizingOptions.GetModel();
            model.BetSizing.BetSizingOptions = tempList;

            return model;
        }
        
        #endregion
        
        public ListViewModel<BetSizingOption, BetSizingOptionViewModel> BetSizingOptions
        {
            get
            {
                return this.betSizingOptions;
            }
            set
            {
                betSizingOptions = value;
                RaisePropertyChanged("BetSizingOptions");
            }
        }

        public bool IsDefault
        {
            get
            {
                return this.isDefault;
            }
            set
            {
                this.isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                // Selected fires only on a false-to-true transition, and before the property
                // notification; reassigning true or setting false raises no event.
                bool changed = (this.isSelected != value);
                
                this.isSelected = value;
                
                if (changed == true && value == true)
                {
                    this.Selected(this);
                }
                
                RaisePropertyChanged("IsSelected");
            }
        }

        #region Индикация того, что этот бетсайзинг, является дефолтом(т.е. нет ни одного элемента)

        private void UpdateIsDefaultBetSizingTab()
        {
            // Example: zero options makes the tab the default; adding the first option flips
            // IsDefault to false through the CollectionChanged handler.
            bool isDefault = (this.BetSizingOptions.Items.Count == 0);

            if (this.IsDefault != isDefault)
            {
                this.IsDefault = isDefault;
            }
        }
        
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateIsDefaultBetSizingTab();
        }

        #endregion
    }
}
