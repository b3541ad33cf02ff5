/*
 * Base for settings editors that keep a cloned baseline of the model and save only when the edited
 * model differs from it. The baseline is refreshed whenever a SingletonChanged event for the same
 * type arrives.
 */
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Properties;
using KellermanSoftware.CompareNetObjects;
using System;
using System.Windows.Input;

namespace ZenreVex.Config
{
	public abstract class ConfigViewModelBase<T> : ViewModelBase<T>
		where T : SingleFileObject<T>, ICloneable<T>, new()
	{
		protected T InitialModel;

		/// <summary> An editor whose model comes later, through SetModel. </summary>
		protected ConfigViewModelBase()
		{
		}

		protected ConfigViewModelBase(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
			InitialModel = model.Clone();
			// Keeps the baseline in step when the singleton is replaced elsewhere, so later
			// comparisons measure edits against the current saved state.
			Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Subscribe(CopyOldModel);
		}

		public virtual bool SaveIfChanged()
		{
			var model = GetModel();

			// A deep comparison of field values, so an unchanged edit triggers no write.
			if (CompareHelper.Compare(InitialModel, model).AreEqual)
			{
				return false;
			}

			model.Save();
			return true;
		}

		public ComparisonResult CompareIfChanged()
		{
			var model = GetModel();
			return CompareHelper.Compare(InitialModel, model);
		}

		public ICommand ResetToDefaultCommand
		{
			get
			{
				return new RelayCommand(ResetToDefaultExecute);
			}
		}

		public void ResetToDefaultExecute()
		{
			// Only an explicit Yes proceeds; No, Cancel or closing the dialog all leave the model
			// as it is.
			if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.Common.AreYouSure, false) != System.Windows.MessageBoxResult.Yes)
			{
				return;
			}

			ResetToDefault();
		}

		public void ResetToDefault()
		{
			// Tests the baseline, not the edited model; a null baseline from the parameterless
			// constructor falls through to a new T().
			if (InitialModel is IHasDefault<T> defaultable)
			{
				SetModel(defaultable.Default());
				return;
			}

			SetModel(Activator.CreateInstance<T>());
		}

		private void CopyOldModel(T model)
		{
			InitialModel = model.Clone();
		}
	}
}
