/*
 * Adapts a delegate to IConverter, so Convert just applies the function given at construction.
 */
using System;

namespace Common
{
   public class ConverterLambda<TIn, TOut> : IConverter<TIn, TOut>
   {
      private readonly Func<TIn, TOut> func;
      public ConverterLambda(Func<TIn, TOut> func)
      {
         this.func = func;
      }
      public TOut Convert(TIn obj)
      {
         return func(obj);
      }
   }
}
