/*
 * Prism composite event carrying PsdChangedEventArgs; subscribers receive it through the shared
 * event aggregator.
 */
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
	public class PsdChanged : CompositePresentationEvent<PsdChangedEventArgs>
	{
	}
}
