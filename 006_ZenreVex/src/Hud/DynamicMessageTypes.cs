/*
 * Kinds of dynamic message: hand start, deal and action.
 */
namespace ZenreVex.Hud
{
    public enum DynamicMessageTypes
    {
        StartHand,
        Deal,
        Action
    }
}
