/*
 * Holds one static EquityRunner, created when the class is first used.
 */
namespace Macro
{
    class HandEvaluatorValuesProvider
    {
		static Macro.EquityRunner equityRunner = new Macro.EquityRunner();
    }
}
