namespace ZenreVex.Common
{
    public enum Languages
    {
        English,
        Русский
    }
}
