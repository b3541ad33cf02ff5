/*
 * Draws a 5×5 marker with the configured note-marker brush that takes no mouse hits, and keeps its
 * visibility in step with saved stat notes. GetRootView subscribes to NotesOnStatSaved after
 * building the rectangle. Only events matching this marker's FilterId and Player change it.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Shapes;
using Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class StatNoteMarkerViewLogical : FrameworkElementLogical
	{
		NicknameRoom player;

		public NicknameRoom Player
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return player; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { player = value; }
		}

		public int FilterId;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			var rect = new Rectangle
			{
				Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush),
				Width = 5, Height = 5, IsHitTestVisible = false
			};

			SetProperties(rect);

			Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe(x =>
			{
				if (x.FilterId == FilterId && Equals(x.Player, Player))
				{
					// The marker stays visible while any saved note still carries this filter, so
					// removing the last one collapses it.
					rect.Visibility = x.PlayerNotes.Notes.Any(y => y.FilterId == FilterId)
						                  ? Visibility.Visible
						                  : Visibility.Collapsed;
				}
			});

			return rect;
		}
	}
}
