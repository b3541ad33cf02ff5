namespace ZenreVex.ParseAndProcess.Helpers
{
    /// <summary>
    /// One consistency check of a parsed hand; throws when the hand breaks it.
    /// </summary>
    public interface IVerifyHand
    {
        void Verify(Hand hand);
    }
}
