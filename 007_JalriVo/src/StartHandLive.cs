/*
 * Describes the table at the start of a hand (room, game number, game-format flags, blind, ante
 * and straddle amounts, and the seated players) and answers role lookups over its Seats list. Each
 * lookup comes in a Find form that returns null when no seat matches and a Get form that throws.
 * Every search takes the first match in list order, so a duplicated role or nickname resolves to
 * the earliest seat. Verify throws InvalidOperationException on the first broken rule, and
 * VerifyOrCatch turns that exception into false. Clone builds a copy with a new Seats list filled
 * from each seat's own Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JalriVo.Common;

namespace JalriVo
{
public class StartHandLive : IVerifiableLiveAction, ILiveAction
{
  public int RoomId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

  public long GameNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

  public bool IsTourney { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

  public bool IsOmaha { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

  public bool IsLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

  public bool IsZoom { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

  public bool IsCap { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

  public bool IsPotLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

  public Currency Currency { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

  public DateTime Date;
  public string TableName;
  public int TableSize;
  public double BBAmount;
  public double SBAmount;
  public double Ante;
  public double Straddle;
  /// <summary>
  /// Starts as an empty list, so on a fresh instance the Find methods return null and the Get
  /// methods throw, instead of failing on a null list.
  /// </summary>
  public List<PlayerSeatInfoLive> Seats = new List<PlayerSeatInfoLive>();

  public bool HasStraddle
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      // A straddle counts only above 0.001, so a Straddle of 0.0005 or 0 means no straddle, and
      // Verify then skips the straddle poster check.
      return this.Straddle > 0.001;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive GetPlayer(string nickname)
  {
    return this.FindPlayer(nickname) ?? throw new InvalidOperationException(string.Format("Player \"{0}\" not found.", nickname));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive FindPlayer(string nickname)
  {
    // Compares with string equality, so the nickname's case must match exactly, and a null
    // nickname matches only a seat whose Nickname is null.
    return this.Seats.FirstOrDefault(x => x.Nickname == nickname);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive GetPlayer(int setNmb)
  {
    // Unlike the other Get methods this throws InvalidCastException, which VerifyOrCatch would not
    // catch; GetNickname passes this behaviour on to its callers.
    return this.FindPlayer(setNmb) ?? throw new InvalidCastException("No player seats on seatNmb = " + setNmb);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive FindPlayer(int setNmb)
  {
    return this.Seats.FirstOrDefault(x => x.SeatNmb == setNmb);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public string GetNickname(int seatNmb)
  {
    return this.GetPlayer(seatNmb).Nickname;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive GetDealer()
  {
    // Throws when no seat is flagged IsDealer, including when Seats is empty; FindDealer is the
    // form that does not throw.
    return this.Seats.FirstOrDefault(x => x.IsDealer) ?? throw new InvalidOperationException("Dealer not found");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive FindDealer()
  {
    return this.Seats.FirstOrDefault(x => x.IsDealer);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive GetSmallBlind()
  {
    return this.Seats.FirstOrDefault(x => x.PostedSmallBlind) ?? throw new InvalidOperationException("Small blind not found");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive FindSmallBlind()
  {
    return this.Seats.FirstOrDefault(x => x.PostedSmallBlind);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive GetBigBlind()
  {
    return this.Seats.FirstOrDefault(x => x.PostedBigBlind) ?? throw new InvalidOperationException("Big blind not found");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive FindBigBlind()
  {
    return this.Seats.FirstOrDefault(x => x.PostedBigBlind);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive GetStraddlePoster()
  {
    return this.Seats.FirstOrDefault(x => x.PostedStraddle) ?? throw new InvalidOperationException("Straddle poster not found");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public PlayerSeatInfoLive FindStraddlePoster()
  {
    return this.Seats.FirstOrDefault(x => x.PostedStraddle);
  }

  public bool IsDealerAndBlindsDetermined
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      // True only when a dealer, a small blind poster and a big blind poster are all present,
      // whether or not they sit on different seats.
      if (this.Seats.Any(x => x.IsDealer) && this.Seats.Any(x => x.PostedSmallBlind))
        return this.Seats.Any(x => x.PostedBigBlind);
      return false;
    }
  }

  public bool IsSmallBlindDetermined
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return this.FindSmallBlind() != null;
    }
  }

  public bool IsBigBlindDetermined
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return this.FindBigBlind() != null;
    }
  }

  public bool IsStraddlePostedDetermined
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return this.FindStraddlePoster() != null;
    }
  }

  public bool HasSbAndBbButStraddle
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      // Detects a straddle amount with no seat marked as posting it. For example, Straddle 0.4
      // with both blind posters flagged and no PostedStraddle seat gives true, while a missing
      // blind gives false.
      if (this.HasStraddle && this.IsSmallBlindDetermined && this.IsBigBlindDetermined)
        return !this.IsStraddlePostedDetermined;
      return false;
    }
  }

  public bool HasHero
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return this.Seats.Any(x => x.IsHero);
    }
  }

  public PlayerSeatInfoLive Hero
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      // Null when no seat is flagged IsHero; check HasHero first if a seat is required.
      return this.Seats.FirstOrDefault(x => x.IsHero);
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public int GetDealerSeatNmb()
  {
    return this.GetDealer().SeatNmb;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public int GetBigBlindSeatNmb()
  {
    // Enumerable.First throws InvalidOperationException when no seat posted the big blind, so this
    // behaves like the Get methods rather than the Find ones.
    return this.Seats.First(x => x.PostedBigBlind).SeatNmb;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public int GetSmallBlindsSeatNmb()
  {
    return this.Seats.First(x => x.PostedSmallBlind).SeatNmb;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public StartHandLive Clone()
  {
    // Fields and properties are copied as they are, so TableName refers to the same string. Seats
    // becomes a new list, so adding or removing seats on the copy leaves the original list
    // unchanged.
    StartHandLive startHandLive = new StartHandLive()
    {
      RoomId = this.RoomId,
      GameNumber = this.GameNumber,
      TableSize = this.TableSize,
      Ante = this.Ante,
      Currency = this.Currency,
      SBAmount = this.SBAmount,
      BBAmount = this.BBAmount,
      Straddle = this.Straddle,
      TableName = this.TableName,
      Seats = this.Seats.Select(x => x.Clone()).ToList(),
      Date = this.Date,
      IsCap = this.IsCap,
      IsLimit = this.IsLimit,
      IsOmaha = this.IsOmaha,
      IsPotLimit = this.IsPotLimit,
      IsTourney = this.IsTourney,
      IsZoom = this.IsZoom
    };
    return startHandLive;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public bool VerifyOrCatch()
  {
    try
    {
      this.Verify();
      return true;
    }
    catch (InvalidOperationException)
    {
      return false;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Verify()
  {
    // The rules run in a fixed order and the first failure throws, so the message reports only the
    // earliest broken rule.
    if (this.RoomId == 0)
      throw new InvalidOperationException("Room can't be null");
    if (this.GameNumber <= 0L)
      throw new InvalidOperationException("Invalid GameNumber.");
    // Accepts table sizes from 1 through 10. The seat count may be lower than TableSize but never
    // higher.
    if (this.TableSize <= 0 || this.TableSize > 10)
      throw new InvalidOperationException("Invalid TableSize");
    if (this.Seats.Count > this.TableSize)
      throw new InvalidOperationException("More seats then table size");
    // Both blinds must pass IsAlmostZero with tolerance 0.0001, and the big blind must exceed the
    // small: SB 0.5 with BB 1 passes, while SB 1 with BB 1 throws.
    if (this.BBAmount.IsAlmostZero(0.0001) || this.SBAmount.IsAlmostZero(0.0001) || this.BBAmount <= this.SBAmount)
      throw new InvalidOperationException("Invalid blinds");
    // Called only so that it throws when no dealer is flagged; the returned seat is discarded.
    this.GetDealer();
    // A straddle poster is required only when HasStraddle is true.
    if (this.HasStraddle)
      this.GetStraddlePoster();
    foreach (PlayerSeatInfoLive seat in this.Seats)
      seat.Verify();
    // Blind posters are checked after every seat's own Verify, so a seat-level error is reported
    // before a missing blind.
    if (!this.Seats.Any(x => x.PostedBigBlind))
      throw new InvalidOperationException("No big blind poster found");
    if (!this.Seats.Any(x => x.PostedSmallBlind))
      throw new InvalidOperationException("No small blind poster found");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  ILiveAction ILiveAction.Clone()
  {
    // Lets callers holding an ILiveAction get a copy through the typed Clone above.
    return this.Clone();
  }
}
}
