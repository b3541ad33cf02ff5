using Common.ObjectCopier;

namespace ZenreVex.Common
{
    /// <summary>
    /// The factory of the entities edited in dialogs (HUD and popup profiles).
    /// </summary>
    public class FactoryWithDialogs<T> : Factory<T> where T : MultiEntity
    {
        public FactoryWithDialogs(IObjectCopier objectCopier, bool toCreateBaseObject)
            : base(objectCopier, toCreateBaseObject)
        {
        }
    }
}
