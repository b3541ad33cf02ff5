/*
 * A plain title and Guid pair, with no serialization attributes.
 */
using System;

namespace ZenreVex.Model
{
    public class NoteGroup
    {
        public string Title;

        public Guid Id;
    }
}
