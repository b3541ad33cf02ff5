/*
 * Settings for the preflop range export dialog, serialized with protobuf-net. They hold two lists
 * of weight ranges, one used for the CardrunnersEV format and one for the other formats, together
 * with the chosen format.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataView.Services;

[ProtoContract]
public class ExportPreflopRangeDialogState {
    /// <summary>
    /// Weights (0..1) exported as one group each; by default the four quarters.
    /// </summary>
    [ProtoMember(1, OverwriteList = true)]
    public List<Common.Range> WeightGroups = Quarters();

    /// <summary>
    /// This is the list used for the CardrunnersEV format. OverwriteList makes deserialization
    /// replace the four default quarters rather than append to them.
    /// </summary>
    [ProtoMember(2, OverwriteList = true)]
    public List<Common.Range> CrevWeightGroups = Quarters();

    [ProtoMember(3)]
    public ExportPreflopRangeFormats Format;

    private static List<Common.Range> Quarters() =>
        new List<Common.Range> { new Common.Range(0, 0.25), new Common.Range(0.25, 0.5), new Common.Range(0.5, 0.75), new Common.Range(0.75, 1) };
}
