/*
 * Maps the five AmountUnits currency values to their symbols and tells currency units from other
 * units. Both methods test the same five values, so any other unit gets a null symbol and false.
 */
namespace ZenreVex.DataView
{
    public static class AmountUnitsExtenstions
    {
        public static string ToAbbreviation(this AmountUnits units)
        {
            if (units == AmountUnits.USD)
                return "$";
            else if (units == AmountUnits.EUR)
                return "€";
            else if (units == AmountUnits.GBP)
                return "£";
            else if (units == AmountUnits.RMB)
                return "¥";
            else if (units == AmountUnits.INR)
                return "₹";
            else
                return null;
        }

        public static bool IsCurrency(this AmountUnits units)
        {
            return units == AmountUnits.USD || units == AmountUnits.EUR || units == AmountUnits.GBP || units == AmountUnits.RMB || units == AmountUnits.INR;
        }
    }
}
