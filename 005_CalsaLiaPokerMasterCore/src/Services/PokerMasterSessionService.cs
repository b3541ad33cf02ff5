using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JalriVo.Traffic;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// What is known per logged-in user (uuid): the key of the connection's packet bodies and the
    /// hero's nickname.
    /// </summary>
    public class PokerMasterSessionService
    {
        private readonly object config;
        private readonly IPokerMasterBodyDecryptor bodyDecryptor;
        private readonly ILoggerPM logger;
        private readonly Dictionary<long, TrafficKey> keysByUuid = new Dictionary<long, TrafficKey>();
        private readonly Dictionary<long, string> heronamesByUuid = new Dictionary<long, string>();
        private readonly object lockObject = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PokerMasterSessionService(object config, IPokerMasterBodyDecryptor bodyDecryptor, ILoggerPM logger)
        {
            this.config = config;
            this.bodyDecryptor = bodyDecryptor;
            this.logger = logger;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrafficKey FindKey(long uuid)
        {
            lock (lockObject)
            {
                keysByUuid.TryGetValue(uuid, out var key);
                return key;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetKey(long uuid, TrafficKey key)
        {
            lock (lockObject)
            {
                keysByUuid[uuid] = key;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FindHeroname(long uuid)
        {
            lock (lockObject)
            {
                heronamesByUuid.TryGetValue(uuid, out var heroname);
                return heroname;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHeroname(long uuid, string heroname)
        {
            lock (lockObject)
            {
                heronamesByUuid[uuid] = heroname;
            }
        }
    }
}
