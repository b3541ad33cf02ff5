/*
 * Serializable macro group identified by a Guid and shown by name.
 */
using System;

namespace CalsaLia.Statistics.UserOptions.Entities.Macros
{
    [Serializable]
    public class NoteMacroGroup
    {
        public Guid Id;
        public string Name;
    }
}
