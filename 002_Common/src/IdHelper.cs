using System;
using System.Collections.Generic;

namespace Common
{
    public static class IdHelper
    {
        /// <summary> A random positive id, drawn from a new Guid, for objects saved across runs. </summary>
        public static int GenerateUniqueId()
        {
            return BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0) & int.MaxValue;
        }

        /// <summary> The smallest id from 1 up that is not among the ids already taken. </summary>
        public static int GenerateUniqueShortId(List<int> takenIds)
        {
            HashSet<int> taken = new HashSet<int>(takenIds);
            int id = 1;
            while (taken.Contains(id))
                id++;
            return id;
        }
    }
}
