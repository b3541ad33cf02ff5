namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// A one-shot action StrokesReader runs against the line it is leaving; Check returns true
	/// once the action has run, and the reader then drops the trigger.
	/// </summary>
	public interface IParseTrigger
	{
		bool Check();
	}
}
