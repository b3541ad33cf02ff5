/*
 * Holds one static value, the bitwise union of five database types, set once in the static
 * constructor.
 */
namespace ZenreVex.Database
{
    public static class DatabaseTypesExtensions
    {
        public static DatabaseTypes AllDatabaseTypes;

        static DatabaseTypesExtensions()
        {
            AllDatabaseTypes = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4 | DatabaseTypes.H2N2 | DatabaseTypes.H2N3;
        }
    }
}
