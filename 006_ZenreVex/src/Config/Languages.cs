namespace ZenreVex.Config
{
    public enum Languages
    {
        English,
        Русский
    }
}
