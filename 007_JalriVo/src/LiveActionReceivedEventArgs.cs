/*
 * Event data that carries a single live action to whoever handles the event.
 */
namespace JalriVo
{
public class LiveActionReceivedEventArgs
{
    public ILiveAction LiveAction;
}
}
