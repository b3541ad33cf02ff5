using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataView;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Группа статистик для одного борда
    /// </summary>
    [ProtoContract]
    public class BoardGroupStatData : ICloneable<BoardGroupStatData>
    {
        /// <summary>
        /// Id борд-type
        /// </summary>
        [ProtoMember(1)]
        public ushort BoardGroupId;

        /// <summary>
        /// Сколько раз сработал условия
        /// </summary>
        [ProtoMember(2)]
        public int Cases;

        /// <summary>
        /// Сколько раз возможность сработать условиям (он же knowHand)
        /// </summary>
        [ProtoMember(3)]
        public int Opportunites;

        /// <summary>
        /// возможные следующие действия героя
        /// </summary>
        [ProtoMember(4)]
        public NextHerosActionsStatData NextHerosActionsStatData;

        /// <summary>
        /// сколько заработал/проиграл от действий, выполняемых в этой группе
        /// </summary>
        [ProtoMember(5)]
        public double ActionProfit;
        
        /// <summary>
        /// Divides by Cases without a guard; with zero cases this yields NaN or infinity rather
        /// than throwing, since the division is on doubles.
        /// </summary>
        public double ActionProfitAverage=> ActionProfit / Cases;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardGroupStatData()
        {
        }

        /// <summary>
        /// Возвращает таблицу возможных действий героя
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextHerosActionsStatData GetNextHerosActionsStatData()
        {
            // Created on demand so that groups with no recorded actions can stay null when
            // serialized.
            if (NextHerosActionsStatData == null)
                NextHerosActionsStatData = new NextHerosActionsStatData();
            
            return NextHerosActionsStatData;
        }

        public StatValue StatValue => StatValueHelper.GetStatValue(Cases, Opportunites);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardGroupStatData AddData(BoardGroupStatData data)
        {
            // Merging sums counts and profit; BoardGroupId is not compared or copied, so the
            // caller must merge only matching groups.
            Cases += data.Cases;
            Opportunites += data.Opportunites;
            
            if (data.NextHerosActionsStatData != null)
            {
                // The source table is cloned rather than shared, so later merges into this group
                // do not alter the source.
                if (NextHerosActionsStatData == null)
                    NextHerosActionsStatData = data.NextHerosActionsStatData.Clone();
                else
                    NextHerosActionsStatData.AddData(data.NextHerosActionsStatData);
            }

            ActionProfit += data.ActionProfit;
            
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardGroupStatData Clone()
        {
            // Only the Id is set directly; everything else is copied through AddData, keeping
            // clone and merge in one code path.
            var boardGroupStatData = new BoardGroupStatData
            {
                BoardGroupId = BoardGroupId
            };

            return boardGroupStatData.AddData(this);
        }
    }
}
