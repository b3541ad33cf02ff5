/*
 * Turns a news body into a wrapping WPF TextBlock, showing each [label](url) piece as a clickable
 * hyperlink that opens through UrlHelper and the rest as plain runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using Common.Helpers;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.NewsFeed
{
	public class NewsFeedBodyConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var body = (string)value;

			// Bodies without '[' skip link parsing and are shown as one wrapped text.
			if (body == null || !body.Contains("["))
				return new TextBlock {Text = body, TextWrapping = System.Windows.TextWrapping.Wrap};

			var tb = new TextBlock { TextWrapping = System.Windows.TextWrapping.Wrap };

			AsLinks(body).ForEach(x => tb.Inlines.Add(x));

			return tb;
		}

		private IEnumerable<Inline> AsLinks(string body)
		{
            foreach (var x in body.Split('['))
            {
				if (!x.Contains("]"))
				{
					yield return new Run(x);
					continue;
				}

				var xr = new StringReader(x);
				var link = xr.ReadUntil(']');


				var href = xr.Skip(1).SkipSpaces().Skip(1).ReadUntil(')');
				var run = xr.Skip(1).ReadToEnd();


				if (href != null)
				{
					yield return new Hyperlink(new Run(link))
					{
						NavigateUri = new Uri(href)
					}.Do(x1 => x1.RequestNavigate += (s, e) => UrlHelper.OpenUrl(href));
				}
				else
					yield return new Run(link);

				if (run != null)
					yield return new Run(run);
			}
		}
	}
}
