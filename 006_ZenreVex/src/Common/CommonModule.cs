/*
 * Creates one instance each of the dialog, search, editor, mass-clone, tree-sync and local-address
 * helpers and registers it with Workflow. Each is keyed by its interface type argument, or by its
 * own type when none is given.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common
{
    public class CommonModule
    {
        /// <summary>
        ///     Метод инициализирует регистрацию сервисов
        /// </summary>
        public void Initialize()
        {
            Workflow.RegisterInstance<IMultiEntityDialogService>(new MultiEntityDialogService());
            Workflow.RegisterInstance<ISearchEntityService<Filter>>(new SearchMultiEntityService<Filter>());
            // Filter gets its own editor class, while Badge and ExpressionStat below share the
            // generic editor.
            Workflow.RegisterInstance<IMultiEntityEditorService<Filter>>(new FilterEditorSevice());
            // The lambda turns each value it is given into that entity's view model.
            Workflow.RegisterInstance<IMultiEntityEditorService<Badge>>(
                new MultiEntityEditorService<Badge, BadgeViewModel>(vm => new BadgeViewModel(vm)));
            Workflow.RegisterInstance<IMultiEntityEditorService<ExpressionStat>>(
                new MultiEntityEditorService<ExpressionStat, ExpressionStatViewModel>(vm => new ExpressionStatViewModel(vm)));
            Workflow.RegisterInstance<IMassCloneDialogService>(new MassCloneDialogService());
            // Keeps the editors' filter trees (EditorViewModel.FiltersTree) and the filters' folders in step.
            Workflow.RegisterInstance(new TreesSyncManager<Filter>());
            Workflow.RegisterInstance(new LocalIpAdressHelper());
        }
    }
}
