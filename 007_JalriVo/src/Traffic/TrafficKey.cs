/*
 * Holds key bytes along with the time they were last verified, and shows the bytes as Base64 text.
 */
using System;

namespace JalriVo.Traffic
{
public class TrafficKey
{
    public byte[] KeyBytes;

    public DateTime? LastVerifiedDate;
    /// <summary>
    /// A key that was never verified reports TimeSpan.MaxValue, so it counts as older than any
    /// limit.
    /// </summary>
    public TimeSpan SinceVerified { get { return LastVerifiedDate == null ? TimeSpan.MaxValue : DateTime.Now - LastVerifiedDate.Value; } }

    public override string ToString()
    {
        if (KeyBytes == null)
        {
            return "null bytes";
        }

        return Convert.ToBase64String(KeyBytes);
    }
}
}
