/*
 * Wraps a System.Timers.Timer so each Elapsed tick calls Action, which runs the delegate given at
 * construction unless a subclass overrides it.
 */
using System;
using System.Timers;

namespace Common
{
   public class ActionTimer : Timer
   {
      private readonly Action _action;

      public ActionTimer(double interval, Action action) : base(interval)
      {
         _action = action;
         Elapsed += ActionInternal;
      }

      public ActionTimer Launch()
      {
         Start();
         return this;
      }

      public virtual void Action()
      {
         // A null delegate makes every tick a no-op.
         _action?.Invoke();
      }

      private void ActionInternal(object sender, ElapsedEventArgs args)
      {
         Action();
      }
   }
}
