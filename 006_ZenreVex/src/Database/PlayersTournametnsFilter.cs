/*
 * Serializable tournament player filter: six Range fields tagged for protobuf, defaults that let
 * every player through, and IsDefault to detect that state.
 */
using ZenreVex.Common;
using ProtoBuf;
using System;

namespace ZenreVex.Database
{
  [ProtoContract]
  public class PlayersTournametnsFilter
  {
    /// <summary>
    /// Protobuf identifies fields by these numbers, so changing or reusing them makes previously
    /// serialized filters load into the wrong fields.
    /// </summary>
    [ProtoMember(1)]
    public Range HandsRange;
    [ProtoMember(2)]
    public Range VpipRange;
    [ProtoMember(3)]
    public Range PfrRange;
    [ProtoMember(4)]
    public Range TournamentsCountRange;
    [ProtoMember(5)]
    public Range RoiRange;
    [ProtoMember(6)]
    public Range WonRange;

    /// <summary>
    /// A new filter is the default one (see IsDefault), which lets every player through.
    /// </summary>
    public PlayersTournametnsFilter()
    {
      HandsRange = new Range(0, double.PositiveInfinity);
      VpipRange = new Range(0, 100);
      PfrRange = new Range(0, 100);
      TournamentsCountRange = new Range(0, double.PositiveInfinity);
      RoiRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
      WonRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
    }

    public bool IsDefault()
    {
      // True only when all six ranges still hold their constructor defaults, as reported by the
      // Range helper properties.
      return HandsRange.IsZeroToInf
        && VpipRange.IsFrom0To100
        && PfrRange.IsFrom0To100
        && WonRange.IsInfToInf
        && RoiRange.IsInfToInf
        && TournamentsCountRange.IsZeroToInf;
    }
  }
}
