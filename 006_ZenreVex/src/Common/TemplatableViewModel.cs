using System;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a value that is either the user's own (custom) value or a saved template. Value is the
    /// view model of the value in use; choosing another custom value or template is undoable.
    /// </summary>
    public class TemplatableViewModel<TModel, TViewModel> : ViewModelBase<Templatable<TModel>> where TViewModel : ViewModelBase<TModel>
    {
        private readonly Func<TModel, TViewModel> createViewModel;
        private readonly UndoRedoManager undoRedoManager;
        private Template<TModel> template;
        private TViewModel value;

        public event Action<TViewModel> ValueChanged;

        public TemplatableViewModel(Templatable<TModel> model, Func<TModel, TViewModel> createViewModel, UndoRedoManager undoRedoManager, object parent = null)
            : base(model, false, parent)
        {
            this.createViewModel = createViewModel;
            this.undoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public TViewModel Value
        {
            get { return value; }
            private set
            {
                this.value = value;
                RaisePropertyChanged(nameof(Value));
                ValueChanged?.Invoke(value);
            }
        }

        public override void SetModel(Templatable<TModel> model)
        {
            template = model.TemplateId != 0 ? Workflow.Get<Repository<Template<TModel>>>().GetById(model.TemplateId) : null;
            Value = createViewModel(model.Value);
        }

        /// <summary>
        /// The template in use by its id, else the edited custom value.
        /// </summary>
        public override Templatable<TModel> GetModel(Templatable<TModel> model)
        {
            return template != null ? new Templatable<TModel> { TemplateId = template.Id } : new Templatable<TModel>(Value.GetModel());
        }

        /// <summary>
        /// Null when the value is still the default one, so that nothing is stored for it.
        /// </summary>
        public Templatable<TModel> GetModelOrNull()
        {
            Templatable<TModel> model = GetModel();
            return model.IsDefault() ? null : model;
        }

        /// <summary>
        /// Uses the template when one is given, else the custom value; undo brings back the value
        /// used before.
        /// </summary>
        /// <summary>
        /// Detaches from the template and keeps its current value as a custom one (undoable).
        /// </summary>
        public void CancelTemplating()
        {
            if (template != null)
                SetValuesUndoable(Value.GetModel(), null);
        }

        public void SetValuesUndoable(TModel customValue, Template<TModel> template)
        {
            Template<TModel> previousTemplate = this.template;
            TModel previousCustomValue = previousTemplate == null ? Value.GetModel() : default(TModel);
            undoRedoManager.Push(x => x.SetValuesUndoable(previousCustomValue, previousTemplate), this);

            this.template = template;
            Value = createViewModel(template != null ? template.Value : customValue);
        }
    }
}
