/*
 * Debounces events: OnEvent waits IntervalMs and then calls action only if no later OnEvent
 * arrived in the meantime.
 */
using System;
using System.Threading.Tasks;

namespace Common
{
   public class DelayedSubscriber<T>
   {
      private readonly Action<T> action;
      public int IntervalMs;
      private object currentTag;

      public DelayedSubscriber(Action<T> action)
      {
         IntervalMs = 2000;
         this.action = action;
      }
      public void OnEvent(T arg)
      {
         var tag = new object();
         currentTag = tag;
         Task.Delay(IntervalMs)
            .ContinueWith(a =>
            {
               // With 2000 ms and events at 0 and 500 ms, the first check fails, so only the
               // second argument is delivered, at about 2500 ms, on a task continuation.
               if (tag == currentTag)
                  action(arg);
            });
      }
   }
}
