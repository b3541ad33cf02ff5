namespace Common
{
    public static partial class ExpanderExtensions
    {
        private partial class ExpanderStateProxy
        {
            public ExpanderStateProxy(object config, string propertyName)
            {
                this.config = config;
                this.propertyName = propertyName;
            }
        }
    }
}
