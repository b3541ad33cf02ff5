/*
 * Two IGetCharacterticString implementations: one always throws NotSupportedException, the other
 * returns the object's ToString().
 */
using System;

namespace ZenreVex.DataModel
{
    public class GetCharStrByName : IGetCharacterticString
    {
        public string GetCharString(object obj)
        {
            throw new NotSupportedException();
        }
    }
    public class GetCharStrByToString : IGetCharacterticString
    {
        public string GetCharString(object obj)
        {
            // A null obj throws NullReferenceException here.
            return obj.ToString();
        }
    }
}
