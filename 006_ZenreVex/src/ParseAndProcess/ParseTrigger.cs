using System;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// Runs its action the first time its condition holds.
	/// </summary>
	public class ParseTrigger : IParseTrigger
	{
		private readonly Func<bool> condition;
		private readonly Action action;

		public ParseTrigger(Func<bool> condition, Action action)
		{
			this.condition = condition;
			this.action = action;
		}

		public bool Check()
		{
			if (!condition())
				return false;

			action();
			return true;
		}
	}
}
