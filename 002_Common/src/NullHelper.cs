/*
 * Supplies the fixed display text used for an empty combo choice.
 */
namespace Common
{
    public class NullHelper
    {
        public static string NullComboStringValue => "(None)";
    }
}
