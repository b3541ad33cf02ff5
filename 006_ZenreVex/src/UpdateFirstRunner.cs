using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex
{
    /// <summary>
    /// A change that a new version makes once to what an older one left behind.
    /// </summary>
    public interface IFirstRunUpdate
    {
        void Run();
    }

    /// <summary>
    /// Runs each one-time update the first time the program starts with it, and remembers (in
    /// Config\ConfigFirstRunUpdates.cg) which ones have run.
    /// </summary>
    public static class UpdateFirstRunner
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(IFirstRunUpdate update)
        {
            ConfigFirstRunUpdates config = ConfigFirstRunUpdates.I;
            string name = update.GetType().Name;

            if (config.Done.Contains(name))
                return;

            update.Run();

            config.Done.Add(name);
            config.Save();
        }
    }

    [ProtoContract]
    public class ConfigFirstRunUpdates : SingleFileObject<ConfigFirstRunUpdates>
    {
        private static ConfigFirstRunUpdates instance;

        public static ConfigFirstRunUpdates I => instance ?? (instance = new ConfigFirstRunUpdates().Load());

        /// <summary>
        /// Type names of the updates that have run.
        /// </summary>
        [ProtoMember(1)]
        public List<string> Done = new List<string>();
    }
}
