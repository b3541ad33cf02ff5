using System.Runtime.CompilerServices;
using Microsoft.Practices.Prism.Events;

namespace Common
{
    public class CommonModule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(IEventAggregator eventAggregator = null)
        {
            // A caller-supplied aggregator is registered as is; otherwise a new one is created, so
            // there is always one to resolve.
            Workflow.RegisterInstance(eventAggregator ?? new EventAggregator());
            // Dialog and file services are registered under their interfaces, so consumers resolve
            // them by interface.
            Workflow.RegisterInstance<IMessageDialogService>(new MessageBoxDialogService());

            Workflow.RegisterInstance<IFileDialogs>(new FileDialogHelper());
        }
    }
}
