using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The editor's dialog that offers a custom value or a saved template of TModel (font,
    /// background, border); the choice goes to an ITemplatedEntityDialogObserver. It opens on the
    /// last choice: the last custom value, and the last template selected when a template was
    /// last applied.
    /// </summary>
    public class TemplatableEntityDialogViewModel<TModel, TViewModel> : ObservableObject
        where TViewModel : ViewModelBase<TModel>
    {
        private bool isOpen;
        private Template<TModel> selectedTemplate;

        public TemplatableEntityDialogViewModel(ITemplatedEntityDialogObserver<TModel> observer, Func<TModel, TViewModel> createViewModel,
            TModel lastCustomValue, int lastTemplateId)
        {
            CustomEntity = createViewModel(lastCustomValue);
            Templates = Workflow.Get<Repository<Template<TModel>>>().ListShownInEditors;
            SelectedTemplate = Templates.FirstOrDefault(x => x.Id == lastTemplateId);

            OpenCommand = new RelayCommand(() => IsOpen = true);
            ApplyCustomEntityCommand = new RelayCommand(() =>
            {
                observer.OnApplyCustomEntityExecute(CustomEntity.GetModel());
                IsOpen = false;
            });
            ApplyTemplateCommand = new RelayCommand(() =>
            {
                observer.OnApplyTemplateExecute(SelectedTemplate);
                IsOpen = false;
            }, () => SelectedTemplate != null);
        }

        /// <summary> The custom value the dialog edits. </summary>
        public TViewModel CustomEntity { get; }

        public List<Template<TModel>> Templates { get; }

        public Template<TModel> SelectedTemplate
        {
            get { return selectedTemplate; }
            set
            {
                selectedTemplate = value;
                RaisePropertyChanged(nameof(SelectedTemplate));
            }
        }

        /// <summary> Whether the dialog is shown; applying a choice closes it. </summary>
        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
                RaisePropertyChanged(nameof(IsOpen));
            }
        }

        public ICommand OpenCommand { get; }

        public ICommand ApplyCustomEntityCommand { get; }

        public ICommand ApplyTemplateCommand { get; }
    }
}
