namespace Common;

public static class IntergerExtensions
{
    /// <summary>
    /// Group separator and digits follow the current culture, and no decimals are shown, so 1234567
    /// gives "1,234,567" under an English culture and -5 gives "-5".
    /// </summary>
    public static string ToStringWithComma(this int value) => value.ToString("#,0");

    /// <summary> 150.Milliseconds() reads as a duration and is 150. </summary>
    public static int Milliseconds(this int value) => value;
}
