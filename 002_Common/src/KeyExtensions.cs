/*
 * Classifies WPF Key values as text-producing or arrow keys and maps digit and letter keys to
 * characters.
 */
using System.Windows.Input;
using static System.Windows.Input.Key;

namespace Common;

public static class KeyExtensions
{
    public static bool IsText(this Key key)
    {
        switch (key)
        {
            case OemPeriod or OemComma or OemMinus or Add or Divide or Multiply or Subtract or
                 Oem102:
            case DeadCharProcessed or Oem1 or Oem7:
            case OemPlus or Oem4 or Oem6 or Oem2:
            // These range patterns rely on D0–D9, NumPad0–NumPad9 and A–Z being consecutive values
            // in the Key enum.
            case >= D0 and <= D9 or >= NumPad0 and <= NumPad9:
            case >= A and <= Z:
                return true;
        }

        return key == Decimal;
    }

    public static char ToChar(this Key key)
    {
        switch (key)
        {
            case >= D0 and <= D9:
                // The offset from D0 gives the digit, for example D3 → '0' + 3 = '3'; letters
                // always map to lowercase, and every other key, numpad digits included, returns
                // '\0'.
                return (char)('0' + (key - D0));
            case >= A and <= Z:
                return (char)('a' + (key - A));
            default:
                return '\0';
        }
    }

    public static bool IsArrow(this Key key) => key is Down or Left or Right or Up;
}
