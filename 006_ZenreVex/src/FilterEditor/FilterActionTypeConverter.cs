/*
 * Turns a FilterActionTypes value into its display text from the Properties.FilterEditor
 * resources, for use in XAML bindings through MarkupConverter.
 */
using Common;
using ZenreVex.Properties;
using System.Globalization;

namespace ZenreVex.FilterEditor
{
    public class FilterActionTypeConverter : MarkupConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed straight to the enum, so a null value throws
            // NullReferenceException. The ten player and villain cases each return one resource
            // string.
            switch ((FilterActionTypes)value) {
                case FilterActionTypes.PlayerBets:
                    return Properties.FilterEditor.PlayerBets;
                case FilterActionTypes.PlayerCalls:
                    return Properties.FilterEditor.PlayerCalls;
                case FilterActionTypes.PlayerRaises:
                    return Properties.FilterEditor.PlayerRaises;
                case FilterActionTypes.PlayerFolds:
                    return Properties.FilterEditor.PlayerFolds;
                case FilterActionTypes.PlayerChecks:
                    return Properties.FilterEditor.PlayerChecks;
                case FilterActionTypes.VillainBets:
                    return Properties.FilterEditor.VillainBets;
                case FilterActionTypes.VillainCalls:
                    return Properties.FilterEditor.VillainCalls;
                case FilterActionTypes.VillainChecks:
                    return Properties.FilterEditor.VillainChecks;
                case FilterActionTypes.VillainFolds:
                    return Properties.FilterEditor.VillainFolds;
                case FilterActionTypes.VillainRaises:
                    return Properties.FilterEditor.VillainRaises;
            }

            // Any enum value not listed above ends here and throws instead of returning text.
            throw new System.NotImplementedException();
        }
    }
}
