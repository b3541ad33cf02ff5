namespace ZenreVex.Poker
{
    public partial class PocketCardsHoldem
    {
        /// <summary>
        /// From four characters such as "AhJs"; text that is not two cards throws ArgumentException.
        /// </summary>
        public PocketCardsHoldem(string abbreviationAhJs)
            : this(abbreviationAhJs.GetCards())
        {
        }
    }
}
