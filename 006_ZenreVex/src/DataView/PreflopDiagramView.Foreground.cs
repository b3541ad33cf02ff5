using ZenreVex.Poker;
using System.Windows.Controls;
using System.Windows;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramForegroundView : Grid { }
}
