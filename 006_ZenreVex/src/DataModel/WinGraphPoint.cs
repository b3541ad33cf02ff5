/*
 * A point on a winnings graph, holding running totals of hands, amounts won, all-in EV and time
 * played up to Date, with fields numbered for protobuf. Subtracting one point from another gives a
 * WinGraphVector of the differences, including the Period between their dates. Add accumulates a
 * vector or another point into this instance and returns it. FromWinGraphVector and ToVector
 * convert between the two types, but they do not carry the same fields.
 */
using ProtoBuf;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
	public class WinGraphPoint
	{
		/// <summary>
		/// Дата, на которую произведены подсчёты.
		/// </summary>
		[ProtoMember(1)]
		public DateTime Date;

		/// <summary>
		/// Колчество сыгранных раздач.
		/// </summary>
		[ProtoMember(2)]
		public int HandsCount;

		/// <summary>
		/// Сумма выигрыша в сдачах.
		/// </summary>
		[ProtoMember(3)]
		public double AmountWon;

		/// <summary>
		/// Сумма выигрыша на шоудауне (covered EV).
		/// </summary>
		[ProtoMember(4)]
		public double AmountWonAtSD;

		/// <summary>
		/// Сумма выигрыша без учёта шоудауна.
		/// </summary>
		[ProtoMember(5)]
		public double AmountWonWithoutSD;

		/// <summary>
		/// Сумма all-in EV.
		/// </summary>
		[ProtoMember(6)]
		public double AllinEV;

		/// <summary>
		/// Fields 7 to 10 are big-blind versions of fields 3 to 6. Subtraction, ToVector and
		/// Add(WinGraphPoint) carry them, but FromWinGraphVector and Add(WinGraphVector) do not.
		/// </summary>
		[ProtoMember(7)]
		public double AmountWonInBB;


		[ProtoMember(8)]
		public double AmountWonAtSDInBB;


		[ProtoMember(9)]
		public double AmountWonWithoutSDInBB;

		[ProtoMember(10)]
		public double AllinEVInBB;

		/// <summary>
		/// No method here reads or sets AverageTablesCount. Only serialization touches it.
		/// </summary>
		[ProtoMember(11)]
		public double AverageTablesCount;

		/// <summary>
		/// Время, сыгранное в данном интервале графика.
		/// </summary>
		[ProtoMember(12)]
		public TimeSpan TimePlayed;


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static WinGraphPoint FromWinGraphVector(WinGraphVector vector, DateTime date)
		{
			// The date comes from the argument. The big-blind fields and AverageTablesCount are
			// not copied and stay 0.
			return new WinGraphPoint
				   {
					   Date = date,
					   HandsCount = vector.HandsCount,
					   AmountWon = vector.AmountWon,
					   AmountWonAtSD = vector.AmountWonAtSD,
					   AmountWonWithoutSD = vector.AmountWonWithoutSD,
					   AllinEV = vector.AllinEV,
					   TimePlayed = vector.TimePlayed
				   };
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static WinGraphVector operator -(WinGraphPoint point1, WinGraphPoint point2)
		{
			WinGraphVector vector = new WinGraphVector();
			// Each field is point1 minus point2. For example, 500 hands minus 350 hands gives 150,
			// and the later date minus the earlier gives a positive Period.
			vector.Period = point1.Date - point2.Date;
			vector.HandsCount = point1.HandsCount - point2.HandsCount;
			vector.AmountWon = point1.AmountWon - point2.AmountWon;
			vector.AmountWonAtSD = point1.AmountWonAtSD - point2.AmountWonAtSD;
			vector.AmountWonWithoutSD = point1.AmountWonWithoutSD - point2.AmountWonWithoutSD;
			vector.AllinEV = point1.AllinEV - point2.AllinEV;
			vector.AmountWonInBB = point1.AmountWonInBB - point2.AmountWonInBB;
			vector.AmountWonAtSDInBB = point1.AmountWonAtSDInBB - point2.AmountWonAtSDInBB;
			vector.AmountWonWithoutSDInBB = point1.AmountWonWithoutSDInBB - point2.AmountWonWithoutSDInBB;
			vector.AllinEVInBB = point1.AllinEVInBB - point2.AllinEVInBB;
			vector.TimePlayed = point1.TimePlayed - point2.TimePlayed;

			return vector;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinGraphPoint Add(WinGraphVector vector)
		{
			// This changes the instance itself. Date, the big-blind fields and AverageTablesCount
			// stay as they were, and Period is ignored.
			AmountWon += vector.AmountWon;
			AmountWonAtSD += vector.AmountWonAtSD;
			AmountWonWithoutSD += vector.AmountWonWithoutSD;
			AllinEV += vector.AllinEV;
			HandsCount += vector.HandsCount;
			TimePlayed += vector.TimePlayed;

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinGraphPoint Add(WinGraphPoint point)
		{
			// This sums both the plain and the big-blind amounts. Date and AverageTablesCount are
			// kept, and anyone holding a reference to this point sees the new totals.
			AmountWon += point.AmountWon;
			AmountWonInBB += point.AmountWonInBB;
			AmountWonAtSD += point.AmountWonAtSD;
			AmountWonAtSDInBB += point.AmountWonAtSDInBB;
			AmountWonWithoutSD += point.AmountWonWithoutSD;
			AmountWonWithoutSDInBB += point.AmountWonWithoutSDInBB;
			AllinEV += point.AllinEV;
			AllinEVInBB += point.AllinEVInBB;
			HandsCount += point.HandsCount;
			TimePlayed += point.TimePlayed;

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinGraphVector ToVector()
		{
			// Period is never assigned, so it keeps its default. The point's Date is not part of
			// the vector.
			WinGraphVector vector = default(WinGraphVector);
			vector.AmountWon = AmountWon;
			vector.AllinEV = AllinEV;
			vector.AmountWonAtSD = AmountWonAtSD;
			vector.AmountWonWithoutSD = AmountWonWithoutSD;
			vector.AllinEVInBB = AllinEVInBB;
			vector.AmountWonInBB = AmountWonInBB;
			vector.AmountWonWithoutSDInBB = AmountWonWithoutSDInBB;
			vector.AmountWonAtSDInBB = AmountWonAtSDInBB;
			vector.TimePlayed = TimePlayed;
			vector.HandsCount = HandsCount;

			return vector;
		}
	}
}
