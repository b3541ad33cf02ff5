/*
 * A cursor over one line of text that hand-history parsers use to pull numbers, words, dates,
 * cards, currency signs and player nicknames out of it. Every read shares the public Index field
 * and advances it past what it consumes. Most methods return the reader itself, so calls can be
 * chained, for example SkipAfter(':').ReadInt(). The On and Contains helpers jump to a match, run
 * a callback, then put Index back, so a look ahead leaves the caller's position alone. The Read...
 * setters near the end write into HandParseResult, which only the two-argument constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
	public class StringReader
	{
		//stroke we are reading from
		public readonly string Stroke;
		//index of current readed character
		public int Index;

		public readonly HandParseResult HandParseResult;

		public StringReader(string stroke)
		{
			Stroke = stroke;
		}

		public StringReader(string stroke, HandParseResult handParseResult)
		{
			Stroke = stroke;
			HandParseResult = handParseResult;
		}

		/// <summary>
		/// None of the character accessors check bounds, so callers test the matching Has...
		/// property first; otherwise the string indexer throws IndexOutOfRangeException.
		/// </summary>
		public char Current
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get => Stroke[Index];
		}

		public bool HasCurrent
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get => Stroke.Length > Index;
		}

		public char NextChar
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get => Stroke[Index + 1];
		}

		//has next character
		public bool HasNext
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get => Stroke.Length > Index + 1;
		}

		public bool HasNextNext
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get =>  Stroke.Length > Index + 2;
		}

		public char NextNext
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get => Stroke[Index + 2];
		}

		public bool HasNextNextNext
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get => Stroke.Length > Index + 3;
		}

		public char NextNextNext
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get => Stroke[Index + 3];
		}

		public bool HasPrevious
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get => Index > 0;
		}

		public char Previous
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get => Stroke[Index - 1];
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader On(char c, Action<StringReader> action)
		{
			// The search starts at the cursor, so text already passed is never matched.
			var position = Stroke.IndexOf(c, Index);
			if (position != -1)
			{
				var index = Index;
				// The action sees the cursor just past the first match, and whatever the action
				// moves is undone afterwards.
				Index = position + 1;
				action(this);
				Index = index;
			}
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool Contains(string substring, Action<StringReader> action)
		{
			// Works like On(string) but reports whether the substring was found, so callers can
			// branch on it.
			var position = Stroke.IndexOf(substring, Index, StringComparison.Ordinal);
			if (position != -1)
			{
				var index = Index;
				Index = position + substring.Length;
				action(this);
				Index = index;
				return true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader On(string substring, Action<StringReader> action)
		{
			var position = Stroke.IndexOf(substring, Index, StringComparison.Ordinal);
			if (position != -1)
			{
				var index = Index;
				Index = position + substring.Length;
				action(this);
				Index = index;
			}
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader On(string substring, Action<StringReader> action, int maxLength)
		{
			// The count argument limits the search to maxLength characters starting at Index, and
			// that window must fit inside Stroke.
			var position = Stroke.IndexOf(substring, Index, maxLength, StringComparison.Ordinal);
			if (position != -1)
			{
				var index = Index;
				Index = position + substring.Length;
				action(this);
				Index = index;
			}
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReturnOnStart()
		{
			Index = 0;
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader Skip(int count)
		{
			Index += count;
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader SkipTo(int index)
		{
			Index = index;
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader SkipToEnd()
		{
			Index = Stroke.Length;
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader MoveBack(int count)
		{
			Index -= count;
			return this;
		}

		//move back untill char or until start of stroke
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader MoveBackUntil(char c)
		{
			if (Index > 0)
			{
				// Index is clamped to the last valid position, and the backward search includes
				// that position. With "ab,cd" and Index 4, the match is at 2 and Index becomes 3.
				// A reader that is already on c ends up one step past it.
				var position = Stroke.LastIndexOf(c, System.Math.Min(Index, Stroke.Length - 1));

				Index = position == -1 ? 0 : position + 1;
			}
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader SkipAfter(char c)
		{
			if (HasCurrent)
			{
				var position = Stroke.IndexOf(c, Index);
				// With no further c, the cursor goes to the end, so a chained read then finds
				// nothing.
				Index = position == -1 ? Stroke.Length : position + 1;
			}
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader SkipAfter(string s)
		{
			if (!HasCurrent)
				return this;

			var position = Stroke.IndexOf(s, Index, StringComparison.Ordinal);
			if (position != -1)
				Index = position + s.Length;
			else
				Index = Stroke.Length;
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader SkipUntilDigit()
		{
			if (!HasCurrent)
				return this;
			// ReadNext returns false when it steps onto the end, so the loop stops there with
			// HasCurrent false rather than reading out of range.
			while (!Current.IsDigit())
			{
				if (!ReadNext())
					break;
			}

			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader SkipUntiNonZeroDigit()
		{
			if (!HasCurrent)
				return this;
			while (!Current.IsNonZeroDigit())
			{
				if (!ReadNext())
					break;
			}

			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader SkipSpaces()
		{
			if (!HasCurrent)
				return this;
			while (Current == ' ')
			{
				if (!ReadNext())
					break;
			}
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadInt(Action<int> onReaded)
		{
			// Value throws InvalidOperationException when no digit remains in the rest of the
			// line.
			onReaded(ReadInt().Value);
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadLong(Action<long> onReaded)
		{
			onReaded(ReadLong().Value);
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadInt([SuppressMessage("ReSharper", "RedundantNullableFlowAttribute")] out int? res)
		{
			res = ReadInt();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int? ReadInt()
		{
			return SkipUntilDigit().ReadIntFromCurrent();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public long? ReadLong()
		{
			return SkipUntilDigit().ReadLongFromCurrent();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int? ReadIntFromCurrent(bool skipZeros = true)
		{
			var value = ReadLongFromCurrent(skipZeros);
			return value == null ? (int?)null : (int)value;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public long? ReadLongFromCurrent(bool skipZeros = true)
		{
			long? res = null;

			// Digits are accumulated left to right. A comma or point counts as a thousands
			// separator only when at least three digits follow it. Otherwise reading stops with
			// the cursor on that separator. For "1,234.5" this gives 1234, and the cursor is left
			// on the '.'.
			while (HasCurrent && Current.IsDigitPointOrComma())
			{
				if (Current == ',' || Current == '.')
				{
					if (!HasNext || !NextChar.IsDigit() || !HasNextNext || !NextNext.IsDigit() || !HasNextNextNext || !NextNextNext.IsDigit())
						return res;
					// Steps over the separator so that the digit after it is added in the next
					// statement.
					ReadNext();
				}

				res = (res ?? 0) * 10 + (long)char.GetNumericValue(Current);
				ReadNext();
				// A value that is still zero ends the read at once unless skipZeros is set and
				// another digit follows. With skipZeros false, "05" yields 0 and leaves the cursor
				// on '5'. With skipZeros true, "005" yields 5. In both modes "0.5" yields 0 at the
				// '.'.
				if (res == 0 && !(skipZeros && HasCurrent && Current.IsDigit()))
					return 0;
			}

			return res;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadUntil(char endChar, out string res)
		{
			res = ReadUntil(endChar);
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadUntil(char endChar, Action<string> onReaded)
		{
			onReaded(ReadUntil(endChar));
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public string ReadUntil(string stroke)
		{
			return ReadUntil(x => x.Next(stroke));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public string ReadUntil(char endChar)
		{
			string res = null;

			if (HasCurrent)
			{
				do
				{
					// If the cursor is already on endChar, the result is null and nothing moves.
					if (endChar == Current)
						break;
					var position = Stroke.IndexOf(endChar, Index);
					if (position == -1)
					{
						// With no endChar ahead, everything left is skipped and null is returned.
						Index = Stroke.Length;
						return null;
					}
					// The cursor stops on endChar, not after it. For "abc:d" from 0, the result is
					// "abc" with Index 3. The loop then exits on the next pass because Current
					// equals endChar.
					res = Stroke.Substring(Index, position - Index);
					Index += res.Length;
				}
				while (HasCurrent);
			}

			return res;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public string ReadWord()
		{
			if (!HasCurrent)
				return null;

			string res = null;
			do
			{
				if (Current == ' ')
					break;

				// Reads up to the next space or to the end of the line, leaving the cursor on that
				// space. The result is null when the cursor starts on a space.
				var position = Stroke.IndexOf(' ', Index);
				res = Stroke.Substring(Index, position != -1 ? position - Index : Stroke.Length - Index);
				Index += res.Length;
			}
			while (HasCurrent);

			return res;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public string ReadToEnd()
		{
			// Returns the rest of the line without moving the cursor.
			if (Index >= Stroke.Length)
				return null;

			return Stroke.Substring(Index, Stroke.Length - Index);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadUntil(Func<StringReader, bool> toBreak, Action<string> onReaded)
		{
			onReaded(ReadUntil(toBreak));
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public string ReadUntil(Func<StringReader, bool> toBreak)
		{
			// The predicate is checked at each position after a character is taken. Reaching the
			// end before it returns true yields null, with the cursor left at the end.
			if (!HasCurrent || toBreak(this))
				return null;

			var res = new StringBuilder();
			while (true)
			{
				res.Append(Current);
				if (!ReadNext())
					return null;
				if (toBreak(this))
					break;
			}
			return res.ToString();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadUntil(int index, Action<string> onReaded)
		{
			onReaded(ReadUntil(index));
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public string ReadUntil(int index)
		{
			// Needs at least two characters left and a target beyond the cursor. It returns the
			// slice up to, but not including, index, and moves the cursor there.
			if (!HasNext || index <= Index)
				return null;
			var res = Stroke.Substring(Index, index - Index);
			Index = index;
			return res;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadDouble(Action<double> onReaded)
		{
			onReaded(ReadDouble());
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public double ReadDouble()
		{
			return SkipUntilDigit().ReadDoubleFromCurrent();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public double ReadDoubleFromCurrent(bool skipOne)
		{
			if (skipOne)
				Index++;
			return ReadDoubleFromCurrent();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public double ReadDoubleFromCurrent()
		{
			// The whole part goes through ReadIntFromCurrent, so thousands separators are
			// accepted, and Value throws when the cursor is not on a digit.
			if (!HasCurrent)
				return 0;

			var value = ReadIntFromCurrent();
			var res = (double)value.Value;
			var decimals = 0;
			if (!HasCurrent || !Current.IsPointOrComma() || !HasNext || !NextChar.IsDigit())
				return res;

			// Decimals are read with skipZeros false, which ends after a single leading zero. In
			// "12.05" this first read returns 0 with the cursor on '5'. The zero is counted in
			// decimals, and the second read returns 5.
			var decimalsValue = Skip(1).ReadIntFromCurrent(false).Value;
			if (decimalsValue == 0)
			{
				decimals++;
				decimalsValue = ReadIntFromCurrent(false).GetValueOrDefault();
				// A fraction that is all zeros, as in "3.0", leaves the whole part unchanged.
				if (decimalsValue == 0)
					return res;
			}

			// The divisor is 10 raised to the digit count of decimalsValue plus the counted
			// leading zero. For "12.05" that is 5 / 10^2, giving 12.05. For "12.50" it is 50 /
			// 10^2, giving 12.5.
			return res + decimalsValue / System.Math.Pow(10, System.Math.Floor(System.Math.Log10(decimalsValue) + 1 + decimals));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool ContainsNext(string s, int maxCharsToCheck)
		{
			// Only a window of maxCharsToCheck characters from the cursor is searched, and the
			// window must fit inside Stroke.
			return Stroke.IndexOf(s, Index, maxCharsToCheck, StringComparison.Ordinal) != -1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool ContainsNext(string s)
		{
			return Stroke.IndexOf(s, Index, StringComparison.Ordinal) != -1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool ContainsNext(char c)
		{
			return Stroke.IndexOf(c, Index) != -1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool Next(string s)
		{
			if (Stroke.Length < s.Length + Index)
				return false;

			for (var i = 0; i < s.Length; i++)
				if (Stroke[Index + i] != s[i])
					return false;
			
			return true;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool Next(char c)
		{
			return HasCurrent && Current == c;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public string ReadNext(int count)
		{
			if (!HasCurrent)
				return null;

			// Near the end, fewer than count characters are returned.
			var res = Stroke.Substring(Index, System.Math.Min(Stroke.Length - Index, count));

			Index += res.Length;

			return res;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool ReadNext()
		{
			// Returns true only when a character is still under the cursor after the step. The
			// result is false both when already at the end, with no move, and when the step lands
			// on the end.
			if (Stroke.Length <= Index) 
				return false;

			Index++;
			return Stroke.Length != Index;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadDateTime(string format, Action<DateTime?> onReaded)
		{
			onReaded(ReadDateTime(format));
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public DateTime? ReadDateTime(string format = "yyyy/MM/dd H:mm:ss")
		{
			// For formats of up to 19 characters, it reads through the text before the first ':'
			// and then the six characters after it, the colon and two-digit fields. A null from
			// ReadUntil joins as empty. Longer formats take exactly format.Length characters.
			var s = format.Length <= 19 ? SkipSpaces().ReadUntil(':') + ReadNext(6) : SkipSpaces().ReadNext(format.Length);

			if (DateTime.TryParseExact(s, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
				return date;

			// A second attempt takes one more character, for text one character longer than the
			// first read. A failed attempt still leaves the cursor advanced.
			if (DateTime.TryParseExact(s + ReadNext(1), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return date;

			return null;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public DateTime? ReadDateTime(params string[] formats)
		{
			var originalIndex = Index;
			foreach (var format in formats)
			{
				// Each format starts from the same position. If all fail, the cursor stays where
				// the last attempt left it.
				SkipTo(originalIndex);
				var dt = ReadDateTime(format);
				if (dt != null)
					return dt;
			}

			return null;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public PlayerParsedData ReadPlayer(StrokesReader strokesReader)
		{
			return ReadPlayer(strokesReader.PlayersSorted);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public PlayerParsedData ReadPlayer(List<PlayerParsedData> playersSorted)
		{
			// The first nickname that matches at the cursor wins. When one nickname is a prefix of
			// another, whichever comes earlier in the list is chosen.
			foreach (var player in playersSorted)
			{
				if (Next(player.Nickname))
				{
					Skip(player.Nickname.Length);
					return player;
				}
			}

			return null;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public Card ReadCard()
		{
			// Rank and suit are two adjacent characters, and the cursor moves only when
			// Card.TryParse accepts them.
			if (!HasCurrent || !HasNext)
				return null;

			if (!Card.TryParse(Current, NextChar, out var card))
				return null;

			Index += 2;

			return card;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public Card ReadCardTenAsDigit()
		{
			Card card;
			// A ten written as "10" is mapped to 'T', taking the suit from the third character;
			// all three characters are consumed, so the cursor ends after the suit.
			if (Current == '1')
			{
				// None of Current, NextChar or NextNext is bounds-checked here, so the caller must
				// ensure that enough characters remain.
				if (!Card.TryParse('T', NextNext, out card))
					return null;
				Index++;
			}
			else if (!Card.TryParse(Current, NextChar, out card))
				return null;

			Index += 2;

			return card;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadGameNumber()
		{
			// Value throws when no digit remains, so the hand number must be present.
			HandParseResult.GameNumber = ReadLong().Value;
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadDatePlayed(string format = "yyyy/MM/dd H:mm:ss")
		{
			HandParseResult.DatePlayed = ReadDateTime(format);
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadButtonSeatNumber()
		{
			HandParseResult.ButtonSeatNmb = ReadInt();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadTableNameUntil(char c)
		{
			// ReadUntil returns null when c is missing, and TrimEnd would then throw, so the
			// delimiter must be present. The cursor stops on c.
			HandParseResult.TableName = ReadUntil(c).TrimEnd();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadTableNameUntil(int index)
		{
			HandParseResult.TableName = ReadUntil(index).TrimEnd();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadTableNameAfter(char c)
		{
			// The delimiter is appended to the name, but the cursor is still left on it.
			HandParseResult.TableName = ReadUntil(c) + c;
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadTableSize()
		{
			HandParseResult.TableSize = ReadInt();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadTableSizeAfter(char c)
		{
			// Skips past c first, so a number that comes before c is ignored.
			HandParseResult.TableSize = SkipAfter(c).ReadInt();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadTableNumber()
		{
			HandParseResult.TableNumber = ReadInt();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadTableNumberCurrent()
		{
			HandParseResult.TableNumber = ReadIntFromCurrent();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadRakeAfter(char c)
		{
			HandParseResult.Rake = SkipAfter(c).ReadDouble();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadRakeAfter(string s)
		{
			HandParseResult.Rake = SkipAfter(s).ReadDouble();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadBuyin()
		{
			// Requires a tournament HandParseResult, since TournamentInfo is written through
			// directly.
			HandParseResult.TournamentInfo.BuyIn = ReadDouble();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public override string ToString()
		{
			// A debugging view that marks the cursor position with '*' inside the line.
			return Stroke.Insert(Index, "*");
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadTournamentId()
		{
			HandParseResult.TournamentInfo.TournamentId = ReadLong();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadTournamentRake()
		{
			HandParseResult.TournamentInfo.Rake = ReadDouble();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadTournamentCurrency()
		{
			HandParseResult.TournamentInfo.Currency = ReadCurrencyFromStart();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadAnte()
		{
			HandParseResult.Ante = ReadDouble();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadSBAmount()
		{
			HandParseResult.SBAmount = ReadDouble();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadBBAmount()
		{
			HandParseResult.BBAmount = ReadDouble();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public StringReader ReadCurrency()
		{
			HandParseResult.Currency = ReadCurrencyFromStart();
			return this;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public Currencies? ReadCurrencyFromStart()
		{
			// Only the character under the cursor is examined, with no skipping of spaces. It must
			// not be called at the end of the line. An unrecognised character gives null without
			// moving.
			switch (Current)
			{
				case '$':
					ReadNext();
					return Currencies.Dollar;
				//euro sign
				case '€':
					ReadNext();
					return Currencies.Euro;
				//pound
				case '£':
					ReadNext();
					return Currencies.Pound;
				//yuan is denoted with the same sign as yen
				case '¥':
					ReadNext();
					return Currencies.Yuan;
				//indian rupee
				case '₹':
					ReadNext();
					return Currencies.IndianRupee;
			}

			return null;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public PlayerParsedData ReadHeroPlayer(List<PlayerParsedData> playersSorted)
		{
			// The hero's nickname must be found at the cursor, because the returned player is used
			// without a null check. It is marked as hero and its name is recorded on the result.
			var player = ReadPlayer(playersSorted);
			player.IsHero = true;
			HandParseResult.HeroName = player.Nickname;
			return player;
		}
	}
}
