/*
 * Keeps process-wide constructor delegates keyed by model type, so callers can build a view model
 * for a model without knowing its concrete class. Delegates taking zero, one or two extra
 * parameters live in separate dictionaries, so one model type can have one of each.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    public class ViewModelFactory
    {
        /// <summary>
        /// The key is only the model type. Parameter types are not part of it, so a second
        /// registration for the same T and arity uses the same slot.
        /// </summary>
        private static Dictionary<Type, object> _vms = new Dictionary<Type, object>();
        private static Dictionary<Type, object> _vms1Params = new Dictionary<Type, object>();
        private static Dictionary<Type, object> _vms2Params = new Dictionary<Type, object>();

        public static void RegisterViewModel<T>(Func<T, ViewModelBase<T>> viewModelContructor)
        {
            _vms.AddOrSet(typeof(T), viewModelContructor);
        }

        public static void RegisterViewModel<T, TParam1>(Func<T, TParam1, ViewModelBase<T>> viewModelContructor)
        {
            _vms1Params.AddOrSet(typeof(T), viewModelContructor);
        }

        public static void RegisterViewModel<T, TParam1, TParam2>(Func<T, TParam1, TParam2, ViewModelBase<T>> viewModelContructor)
        {
            _vms2Params.AddOrSet(typeof(T), viewModelContructor);
        }

        public static ViewModelBase<T> GetViewModel<T>(T model)
        {
            return _vms.GetValue(typeof(T)).Cast<Func<T, ViewModelBase<T>>>()(model);
        }

        public static ViewModelBase<T> GetViewModel<T, TParam1>(T model, TParam1 param1)
        {
            // The cast must match the registered delegate's parameter types exactly. Calling with
            // a different TParam1 than was registered fails at the cast.
            return _vms1Params.GetValue(typeof(T)).Cast<Func<T, TParam1, ViewModelBase<T>>>()(model, param1);
        }

        public static ViewModelBase<T> GetViewModel<T, TParam1, TParam2>(T model, TParam1 param1, TParam2 param2)
        {
            return _vms2Params.GetValue(typeof(T)).Cast<Func<T, TParam1, TParam2, ViewModelBase<T>>>()(model, param1, param2);
        }
    }
}
