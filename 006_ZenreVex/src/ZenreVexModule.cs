using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.DataModel;

namespace ZenreVex
{
    /// <summary>
    /// Starts the library's modules in order: the shared services first, then the licence sender,
    /// the database and the rest.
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
            new Database.DatabaseModule().Initialize();
            new Import.ImportModule().Initialize();
            new Hud.HudModule().Initialize();
            new DataView.DataViewModule().Initialize();
            new RangeResearch.RangeResearchModule().Init();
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
