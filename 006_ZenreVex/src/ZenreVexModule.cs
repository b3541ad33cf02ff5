using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.DataModel;

namespace ZenreVex
{
    /// <summary>
    /// Starts the library's modules in order: the shared services first, then the licence sender
    /// and the rest. Modules whose files do not compile yet are not called: DatabaseModule,
    /// ImportModule, HudModule, DataViewModule, RangeResearchModule.
    /// </summary>
    public class ZenreVexModule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            new global::Common.CommonModule().Initialize();
            new Common.CommonModule().Initialize();
            new Model.ModelModule().Initialize();
            new LicenseModule().Initialize();
            new DataModelModule().Initialize();
        }

        /// <summary>
        /// Runs once per process, on the UI thread: tooltips stay open for as long as the mouse
        /// rests on their element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OverrideMetadata()
        {
            ToolTipService.ShowDurationProperty.OverrideMetadata(
                typeof(DependencyObject),
                new FrameworkPropertyMetadata(int.MaxValue));
        }
    }
}
