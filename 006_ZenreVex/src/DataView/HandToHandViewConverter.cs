/*
 * Turns a bound Hand into a HandView built from its props. The player is Heroname when that is
 * set, otherwise the hand's own hero, and the played date is shown only when DisplayDatePlayed is
 * set.
 */
using System;
using System.Globalization;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	public class HandToHandViewConverter : MarkupConverter
	{
		public bool DisplayDatePlayed { get; set; } = false;
		public string Heroname { get; set; } = null;

		public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			Hand hand = (Hand) value;
			// A null hand gives null.
			return hand == null
				? null
				: new HandView(
					HandViewProps.Create(hand)
						.Player(Heroname ?? hand.Heroname)
						.DisplayDatePlayed(DisplayDatePlayed)
						.Build()
					);
		}
	}
}
