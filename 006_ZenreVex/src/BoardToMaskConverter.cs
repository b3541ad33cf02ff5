/*
 * Turns a poker Board into bit-flag masks, one per street: GetFlopMask builds a FlopBoard,
 * GetTurnMask a TurnBoard and GetRiverMask a RiverBoard. Each method is static and independent,
 * and it reads only properties of the board passed in. Each returns 0 when the board has no cards
 * on its street. Otherwise it starts from an empty mask and ORs in flags for the rank buckets of
 * key cards, the pairing pattern, the suit texture and how closely the ranks connect. Flags from
 * several groups end up set in one mask.
 */
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex 
{
  /// <summary>
  /// Holds the three static converters and no state, so no call depends on another and they can run
  /// in any order.
  /// </summary>
  public class BoardToMaskConverter
  {
    /// <summary>
    /// Builds the flop mask from the high, second and third flop cards, then adds pairing, suit and
    /// gap flags, each group OR-ed onto the same value.
    /// </summary>
    public static FlopBoard GetFlopMask(ZenreVex.Poker.Board board)
    {
      // An empty flop yields 0, a mask with no flags set, before any card property is read.
      if (board.IsEmptyOnStreet(Streets.Flop))
        return 0;

      FlopBoard flopBoard = 0;

      var pairRank = 0;
      var otherRank = 0;

      // Rank buckets: 14 through 8 each get their own flag, and every other value falls to
      // HighCard72. For example, a high card of rank 6 sets HighCard72.
      switch (board.FlopHighCard.Rank)
      {
        case 14:
        {
          flopBoard |= FlopBoard.HighCardA;
          break;
        }

        case 13:
        {
          flopBoard |= FlopBoard.HighCardK;
          break;
        }

        case 12:
        {
          flopBoard |= FlopBoard.HighCardQ;
          break;
        }

        case 11:
        {
          flopBoard |= FlopBoard.HighCardJ;
          break;
        }

        case 10:
        {
          flopBoard |= FlopBoard.HighCardT;
          break;
        }

        case 9:
        {
          flopBoard |= FlopBoard.HighCard9;
          break;
        }

        case 8:
        {
          flopBoard |= FlopBoard.HighCard8;
          break;
        }

        default:
        {
          flopBoard |= FlopBoard.HighCard72;
          break;
        }
      }

      // A null second card adds no second-card flag. Ranks 13 down to 8 get their own flag, and
      // every other value takes SecondCard72.
      if (board.FlopSecondCard != null)
      {
        switch (board.FlopSecondCard.Rank)
        {
          case 13:
          {
            flopBoard |= FlopBoard.SecondCardK;
            break;
          }

          case 12:
          {
            flopBoard |= FlopBoard.SecondCardQ;
            break;
          }

          case 11:
          {
            flopBoard |= FlopBoard.SecondCardJ;
            break;
          }

          case 10:
          {
            flopBoard |= FlopBoard.SecondCardT;
            break;
          }

          case 9:
          {
            flopBoard |= FlopBoard.SecondCard9;
            break;
          }

          case 8:
          {
            flopBoard |= FlopBoard.SecondCard8;
            break;
          }

          default:
          {
            flopBoard |= FlopBoard.SecondCard72;
            break;
          }
        }
      }

      // A null third card adds no third-card flag. Only 12 down to 8 have their own flags here,
      // and every other value takes ThirdCard72.
      if(board.FlopThirdCard != null)
        switch (board.FlopThirdCard.Rank)
        {
          case 12:
          {
            flopBoard |= FlopBoard.ThirdCardQ;
            break;
          }

          case 11:
          {
            flopBoard |= FlopBoard.ThirdCardJ;
            break;
          }

          case 10:
          {
            flopBoard |= FlopBoard.ThirdCardT;
            break;
          }

          case 9:
          {
            flopBoard |= FlopBoard.ThirdCard9;
            break;
          }

          case 8:
          {
            flopBoard |= FlopBoard.ThirdCard8;
            break;
          }

          default:
          {
            flopBoard |= FlopBoard.ThirdCard72;
            break;
          }
        }

      // Trips are tested first, so a flop with three of one rank gets ThreeOnBoard and never a
      // paired flag. A flop that is neither gets neither flag.
      if (board.IsFlopXXX)
      {
        flopBoard |= FlopBoard.ThreeOnBoard;
      }
      else if (board.IsFlopPaired(out pairRank, out otherRank))
      {
        // The paired flag depends only on how pairRank compares with otherRank. If they are
        // equal, the pair counts as above the third card.
        if (pairRank < otherRank)
          flopBoard |= FlopBoard.BoardPairedBelowThirdCard;
        else
          flopBoard |= FlopBoard.BoardPairedAboveThirdCard;
      }

      // Exactly one suit flag is set. All one suit wins over two of one suit, and the
      // different-suits flag is the fallback when neither holds.
      if (board.IsFlop3f)
        flopBoard |= FlopBoard.AllThreeCardsOfOneSuit;
      else if (board.IsFlop2f)
        flopBoard |= FlopBoard.ExactlyTwoCardsOfOneSuit;
      else
        flopBoard |= FlopBoard.AllThreeCardsOfDifferrentSuit;

      var gapFlop1 = board.GapFlop1;
      var gapFlop2 = board.GapFlop2;

      // When both gaps are zero, the method returns early and sets no connectivity flag.
      if (gapFlop1 == 0 && gapFlop2 == 0)
        return flopBoard;

      // The connectivity checks are independent ifs, so flags overlap. Gaps 1 and 2 set
      // CardsAreInARow1Gap, AnyTwoCardsAreConnected and TwoCardsAreGapped together, while gaps 1
      // and 1 set AllThreeCardsInARow plus AnyTwoCardsAreConnected.
      if (gapFlop1 == 1 && gapFlop2 == 1)
        flopBoard |= FlopBoard.AllThreeCardsInARow;

      if ((gapFlop1 == 1 && gapFlop2 == 2) || (gapFlop1 == 2 && gapFlop2 == 1))
        flopBoard |= FlopBoard.CardsAreInARow1Gap;

      // The two-gap case accepts the gap pairs (1,3), (3,1) and (2,2). The pair (2,2) also sets
      // TwoCardsAreGapped below, but not AnyTwoCardsAreConnected.
      if ((gapFlop1 == 1 && gapFlop2 == 3) || (gapFlop1 == 3 && gapFlop2 == 1) || (gapFlop1 == 2 && gapFlop2 == 2))
        flopBoard |= FlopBoard.CardsAreInARow2Gap;

      if (gapFlop1 == 1 || gapFlop2 == 1)
        flopBoard |= FlopBoard.AnyTwoCardsAreConnected;

      if (gapFlop1 == 2 || gapFlop2 == 2)
        flopBoard |= FlopBoard.TwoCardsAreGapped;

      return flopBoard;
    }

    /// <summary>
    /// Builds the turn mask from the pattern, the turn card, the overcard test, the high and second
    /// cards of the turn board, the suit texture and the straight tests.
    /// </summary>
    public static TurnBoard GetTurnMask(ZenreVex.Poker.Board board)
    {
      if (board.IsEmptyOnStreet(Streets.Turn))
        return 0;

      TurnBoard turnBoard = 0;

      // The else-if chain sets at most one pattern flag, tested in the order xxyz, xxyy, xxxy,
      // xxxx. A board matching none of them gets no pattern flag.
      if (board.IsTurnXXYZ)
        turnBoard |= TurnBoard.xxyz;
      else if (board.IsTurnXXYY)
        turnBoard |= TurnBoard.xxyy;
      else if (board.IsTurnXXXY)
        turnBoard |= TurnBoard.xxxy;
      else if (board.IsTurnXXXX)
        turnBoard |= TurnBoard.xxxx;

      // Uses the same bucket mapping as the flop: 14 down to 8 have their own flags, and anything
      // else is TurnCard72.
      switch (board.TurnCard.Rank)
      {
        case 14:
        {
          turnBoard |= TurnBoard.TurnCardA;
          break;
        }

        case 13:
        {
          turnBoard |= TurnBoard.TurnCardK;
          break;
        }

        case 12:
        {
          turnBoard |= TurnBoard.TurnCardQ;
          break;
        }

        case 11:
        {
          turnBoard |= TurnBoard.TurnCardJ;
          break;
        }

        case 10:
        {
          turnBoard |= TurnBoard.TurnCardT;
          break;
        }

        case 9:
        {
          turnBoard |= TurnBoard.TurnCard9;
          break;
        }

        case 8:
        {
          turnBoard |= TurnBoard.TurnCard8;
          break;
        }

        default:
        {
          turnBoard |= TurnBoard.TurnCard72;
          break;
        }
      }

      if (board.IsTurnOverCard)
        turnBoard |= TurnBoard.TurnIsAnOverCard;

      // The high and second cards come from the turn properties, not the flop ones, and are
      // bucketed the same way as on the flop. The second card is skipped when it is null.
      switch (board.TurnHighCard.Rank)
      {
        case 14:
        {
          turnBoard |= TurnBoard.HighCardA;
          break;
        }

        case 13:
        {
          turnBoard |= TurnBoard.HighCardK;
          break;
        }

        case 12:
        {
          turnBoard |= TurnBoard.HighCardQ;
          break;
        }

        case 11:
        {
          turnBoard |= TurnBoard.HighCardJ;
          break;
        }

        case 10:
        {
          turnBoard |= TurnBoard.HighCardT;
          break;
        }

        case 9:
        {
          turnBoard |= TurnBoard.HighCard9;
          break;
        }

        case 8:
        {
          turnBoard |= TurnBoard.HighCard8;
          break;
        }

        default:
        {
          turnBoard |= TurnBoard.HighCard72;
          break;
        }
      }

      if (board.TurnSecondCard != null)
      {
        switch (board.TurnSecondCard.Rank)
        {
          case 13:
          {
            turnBoard |= TurnBoard.SecondCardK;
            break;
          }

          case 12:
          {
            turnBoard |= TurnBoard.SecondCardQ;
            break;
          }

          case 11:
          {
            turnBoard |= TurnBoard.SecondCardJ;
            break;
          }

          case 10:
          {
            turnBoard |= TurnBoard.SecondCardT;
            break;
          }

          case 9:
          {
            turnBoard |= TurnBoard.SecondCard9;
            break;
          }

          case 8:
          {
            turnBoard |= TurnBoard.SecondCard8;
            break;
          }

          default:
          {
            turnBoard |= TurnBoard.SecondCard72;
            break;
          }
        }
      }

      // At most one suit flag is set. TurnIsTheThirdCardOfSuit needs a two-suited flop plus a
      // three-suited turn board, and a board matching none of the three tests gets no suit flag.
      if (board.IsTurnBoard4f)
        turnBoard |= TurnBoard.AllFourCardsOfOneSuit;
      else if (board.IsFlop2f && board.IsTurnBoard3f)
        turnBoard |= TurnBoard.TurnIsTheThirdCardOfSuit;
      else if (board.IsTurnBoardRainbow)
        turnBoard |= TurnBoard.FourDifferentSuitOnBoard;

      if (board.IsTurnBoard4s)
        turnBoard |= TurnBoard.AllFourCardsInRow;

      // && binds tighter than ||. The flag is set when the smallest non-zero gap is 1 or 2, or
      // when every rank is one of 14, 5, 4, 3, 2 and the rank list passes IsDistinct. For example,
      // ranks 14, 5, 3, 2 meet the second clause whatever MinNonZeroGapTurn is.
      if (board.MinNonZeroGapTurn != 0 && board.MinNonZeroGapTurn <= 2
          || board.TurnBoardCards.All(x => x.Rank == 14 || x.Rank == 5 || x.Rank == 4 || x.Rank == 3 || x.Rank == 2)
          && board.TurnBoardCards.Select(x => x.Rank).ToList().IsDistinct())
        turnBoard |= TurnBoard.AtLeast2CardsWith1Gap;

      if (board.IsTurnBoardInARowWith1Gap)
        turnBoard |= TurnBoard.AllFourCardsInRowWithGap;

      return turnBoard;
    }

    /// <summary>
    /// Converts Poker Streets to Mask
    /// </summary>
    public static RiverBoard GetRiverMask(ZenreVex.Poker.Board board)
    {
      // As on the other streets, an empty river gives 0 before any river card is read.
      if(board.IsEmptyOnStreet(Streets.River))
        return 0;

      RiverBoard riverBoard = 0;

      // At most one river pattern flag is set, in the order xxyyz, xxxyz, xxxyy, xxxxy. If none
      // match, no pattern flag is set.
      if (board.IsRiverXXYYZ)
        riverBoard |= RiverBoard.xxyyz;
      else if (board.IsRiverXXXYZ)
        riverBoard |= RiverBoard.xxxyz;
      else if (board.IsRiverXXXYY)
        riverBoard |= RiverBoard.xxxyy;
      else if (board.IsRiverXXXXY)
        riverBoard |= RiverBoard.xxxxy;

      if (board.IsRiverOvercard)
        riverBoard |= RiverBoard.RiverIsOvercard;

      switch (board.RiverCard.Rank)
      {
        case 14:
        {
          riverBoard |= RiverBoard.RiverCardA;
          break;
        }

        case 13:
        {
          riverBoard |= RiverBoard.RiverCardK;
          break;
        }

        case 12:
        {
          riverBoard |= RiverBoard.RiverCardQ;
          break;
        }

        case 11:
        {
          riverBoard |= RiverBoard.RiverCardJ;
          break;
        }

        case 10:
        {
          riverBoard |= RiverBoard.RiverCardT;
          break;
        }

        case 9:
        {
          riverBoard |= RiverBoard.RiverCard9;
          break;
        }

        case 8:
        {
          riverBoard |= RiverBoard.RiverCard8;
          break;
        }

        default:
        {
          riverBoard |= RiverBoard.RiverCard72;
          break;
        }
      }

      switch (board.RiverHighCard.Rank)
      {
        case 14:
        {
          riverBoard |= RiverBoard.HighCardA;
          break;
        }

        case 13:
        {
          riverBoard |= RiverBoard.HighCardK;
          break;
        }

        case 12:
        {
          riverBoard |= RiverBoard.HighCardQ;
          break;
        }

        case 11:
        {
          riverBoard |= RiverBoard.HighCardJ;
          break;
        }

        case 10:
        {
          riverBoard |= RiverBoard.HighCardT;
          break;
        }

        case 9:
        {
          riverBoard |= RiverBoard.HighCard9;
          break;
        }

        case 8:
        {
          riverBoard |= RiverBoard.HighCard8;
          break;
        }

        default:
        {
          riverBoard |= RiverBoard.HighCard72;
          break;
        }
      }

      // RiverSecondCard is read with no null check, so it must be non-null whenever the river is
      // not empty. Ranks 13 to 8 get their own flags, and all others take SecondCard72.
      switch (board.RiverSecondCard.Rank)
      {
        case 13:
        {
          riverBoard |= RiverBoard.SecondCardK;
          break;
        }

        case 12:
        {
          riverBoard |= RiverBoard.SecondCardQ;
          break;
        }

        case 11:
        {
          riverBoard |= RiverBoard.SecondCardJ;
          break;
        }

        case 10:
        {
          riverBoard |= RiverBoard.SecondCardT;
          break;
        }

        case 9:
        {
          riverBoard |= RiverBoard.SecondCard9;
          break;
        }

        case 8:
        {
          riverBoard |= RiverBoard.SecondCard8;
          break;
        }

        default:
        {
          riverBoard |= RiverBoard.SecondCard72;
          break;
        }
      }

      // The five-flush and four-flush flags are separate ifs, so both are set when both properties
      // are true.
      if (board.IsRiverBoard5f)
        riverBoard |= RiverBoard.FiveFlushCardOnBoard;

      if(board.IsRiverBoard4f)
        riverBoard |= RiverBoard.FourFlushCardsOnBoard;

      // ThirdCardToFlush requires a two-suited flop or turn, a turn board that is not yet
      // three-suited, and a three-suited river board.
      if ((board.IsFlop2f || board.IsTurn2f) && !board.IsTurnBoard3f && board.IsRiverBoard3f)
        riverBoard |= RiverBoard.ThirdCardToFlush;

      // The straight tests are independent too, so StraightOnBoard, FourCardInRowWith1Gap and
      // FourCardsInARow can be set together.
      if(board.IsRiver5s)
        riverBoard |= RiverBoard.StraightOnBoard;

      if (board.IsRiverBoardInARowWith1Gap)
        riverBoard |= RiverBoard.FourCardInRowWith1Gap;

      if (board.IsRiverBoard4s)
        riverBoard |= RiverBoard.FourCardsInARow;

      return riverBoard;
    }
  }
}
