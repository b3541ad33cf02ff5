/*
 * Evaluates hand strength expressions with NCalc and caches each result as a boolean. Expressions
 * of up to 25 characters and longer ones are kept in two separate dictionaries, each used under
 * its own lock.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex
{
    using System;
    using System.Collections.Generic;
    using NCalc;

    public class HandStrengthExpressionHelper
    {
        public static Dictionary<string, bool> ShortCache;
        public static Dictionary<string, bool> LongCache;

        public static bool Evaluate(string expression)
        {
            bool outp;
            // Exactly four characters gives true and exactly five gives false, with no evaluation
            // or caching. For example, "true" and "false" match these lengths.
            if (expression.Length == 4)
                return true;
            if (expression.Length == 5)
                return false;
            if (expression.Length <= 25)
            {
                bool retval;
                lock (ShortCache)
                {
                    if (ShortCache.TryGetValue(expression, out retval))
                    {
                        return retval;
                    }
                }
                // The cache is checked again inside this lock, so an entry added by another thread
                // since the first check is returned and not added twice.
                lock (ShortCache)
                {
                    if (ShortCache.TryGetValue(expression, out retval))
                    {
                        return retval;
                    }
                    // The expression is lower-cased before NCalc evaluates it, but the cache key
                    // keeps the original text. An expression that does not convert to a boolean
                    // throws here and nothing is cached.
                    retval = Convert.ToBoolean(new Expression(expression.ToLower(), EvaluateOptions.NoCache).Evaluate());
                    ShortCache.Add(expression, retval);
                    return retval;
                }
            }
            lock (LongCache)
            {
                if (LongCache.TryGetValue(expression, out outp))
                {
                    return outp;
                }
            }
            lock (LongCache)
            {
                bool retvaL;
                if (LongCache.TryGetValue(expression, out retvaL))
                {
                    return retvaL;
                }
                retvaL = Convert.ToBoolean(new Expression(expression.ToLower(), EvaluateOptions.NoCache).Evaluate());
                LongCache.Add(expression, retvaL);
                return retvaL;
            }
        }

        static HandStrengthExpressionHelper()
        {
            ShortCache = new Dictionary<string, bool>();
            LongCache = new Dictionary<string, bool>();
        }
    }
}
