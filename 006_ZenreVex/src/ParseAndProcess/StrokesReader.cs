/*
 * Walks a list of hand-history lines ("strokes") with a cursor, keeping a StringReader for the
 * current line. Every move goes through ReadStroke, which runs the registered triggers and then
 * advances the shared Index. The skip, read and enumerate helpers all move this same cursor. The
 * enumerators advance it lazily, so consuming them moves the reader, and stopping early leaves it
 * on the last line visited. BindPlayers must run before any player matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
	public class StrokesReader
	{
		private readonly IList<string> strokes;

		public int Index { get; private set; }

		public string CurrentStroke
		{
			get { return strokes[Index]; }
		}

		public bool HasCurrentStroke
		{
			get
			{
				return strokes.Count > Index;
			}
		}

		public bool HasNextStroke
		{
			get { return strokes.Count > Index + 1; }
		}

		public string NextStroke
		{
			get { return strokes[Index + 1]; }
		}

		private List<PlayerParsedData> Players;
		public List<PlayerParsedData> PlayersSorted;

		private List<IParseTrigger> Triggers;
		protected HandParseResult HandParseResult;

		public StrokesReader(IList<string> strokes, HandParseResult handParseResult)
		{
			Triggers = new List<IParseTrigger>();
			HandParseResult = handParseResult;
			this.strokes = strokes;
			// Index is 0 here, so the strokes list must hold at least one line or CurrentStroke
			// throws.
			current = new StringReader(CurrentStroke, handParseResult);
		}

		public StrokesReader(IList<string> strokes)
		{
			Triggers = new List<IParseTrigger>();
			this.strokes = strokes;
			// HandParseResult stays null here, so every reader that ReadStroke builds later also
			// gets null.
			current = new StringReader(CurrentStroke);
		}

		public StringReader First
		{
			get { return new StringReader(strokes[0]); }
		}

		private StringReader current;

		public StringReader Current
		{
			get { return current; }
			private set { current = value; }
		}

		public StringReader Next()
		{
			ReadStroke();
			return Current;
		}

		public StrokesReader MoveNext()
		{
			ReadStroke();
			return this;
		}

		public StrokesReader ReplaceInEachStroke(string strToReplace, string strToReplaceBy)
		{
			for (int ij = 0; ij < strokes.Count; ij++)
			{
				// Writes back into the caller's list, so the change outlives this reader.
				strokes[ij] = strokes[ij].Replace(strToReplace, strToReplaceBy);
			}

			// Current was built from the old text of the line, so it is rebuilt to show the
			// replacement.
			Current = new StringReader(strokes[Index], HandParseResult);

			return this;
		}

		/// <summary>
		/// Yields the current line first and stops at the first line not starting with s, leaving
		/// the cursor on that line.
		/// </summary>
		public IEnumerable<StringReader> StartedWith(string s)
		{
			StrokesReader strokesReader = this;

			while (strokesReader.HasCurrentStroke)
			{
				if (!strokesReader.CurrentStroke.StartsWith(s))
					yield break;

				yield return strokesReader.Current;

				if (!strokesReader.ReadStroke())
					yield break;
			}
		}

		/// <summary>
		/// Advances before testing, so the line the cursor starts on is never yielded.
		/// </summary>
		public IEnumerable<StringReader> NextStartedWith(string s)
		{
			StrokesReader reader = this;

			while (reader.ReadStroke())
			{
				if (!reader.CurrentStroke.StartsWith(s))
					yield break;

				yield return reader.Current;
			}
		}

		/// <summary>
		/// Uses exact equality. If no line matches, ReadStroke stops past the end and this returns
		/// the last line's reader.
		/// </summary>
		public StringReader ReadUntil(string s)
		{
			while (CurrentStroke != s && ReadStroke()) ;
			return Current;
		}

		public StrokesReader Skip(int count)
		{
			for (int i = 0; i < count; i++)
				ReadStroke();

			return this;
		}

		/// <summary>
		/// Leaves the cursor on the line after the first match, or past the end if nothing matches.
		/// </summary>
		public StrokesReader SkipAfter(Func<string, bool> toStop)
		{
			do
			{
				if (toStop(CurrentStroke))
				{
					ReadStroke();
					break;
				}
			} while (ReadStroke());

			return this;
		}

		public StrokesReader SkipUntil(Func<string, bool> toStop)
		{
			while (HasCurrentStroke && !toStop(CurrentStroke) && ReadStroke()) ;
			return this;
		}

		public StrokesReader BindPlayers(List<PlayerParsedData> players)
		{
			Players = players;
			PlayersSorted = Players.ToList(x => x);
			// Longest nicknames come first, so with players "ab" and "abc" a line starting "abc"
			// matches "abc" rather than "ab".
			PlayersSorted.SortBy(x => -x.Nickname.Length);
			return this;
		}

		public PlayerParsedData ReadPlayer(StringReader reader)
		{
			return reader.ReadPlayer(PlayersSorted);
		}

		/// <summary>
		/// Advances before matching, so the current line is skipped. Lines without a player are
		/// consumed, and null is returned at the end.
		/// </summary>
		public PlayerStrokeReader NextPlayerStroke()
		{
			while (ReadStroke())
			{
				var playerData = ReadPlayer();
				if (playerData != null)
					return new PlayerStrokeReader(playerData, Current.Skip(playerData.Nickname.Length));
			}

			return null;
		}

		public IEnumerable<PlayerStrokeReader> PlayersStrokesUntilEnd()
		{
			return PlayersStrokesUntil(x => false);
		}

		public IEnumerable<PlayerStrokeReader> PlayersStrokesUntil(Func<StringReader, bool> toBreak)
		{
			StrokesReader reader = this;

			while (true)
			{
				// The break test sees each line before any player matching, so the line that stops
				// the loop is not yielded.
				if (toBreak(reader.Current))
					break;

				var playerData = reader.ReadPlayer();
				if (playerData != null)
				{
					yield return new PlayerStrokeReader(playerData, reader.Current.Skip(playerData.Nickname.Length));
				}

				if (reader.ReadStroke() == false)
					break;
			}
		}

		public IEnumerable<StringReader> NextStrokesUntilEnd()
		{
			var reader = this;

			while (true)
			{
				if (!reader.HasCurrentStroke)
					break;
				yield return reader.Current;

				if (reader.ReadStroke() == false)
					break;
			}
		}

		public IEnumerable<StringReader> NextStrokesUntil(Func<StringReader, bool> toBreak)
		{
			var reader = this;

			while (true)
			{
				if (toBreak(reader.Current))
					break;

				if (!reader.HasCurrentStroke)
					break;
				yield return reader.Current;

				if (reader.ReadStroke() == false)
					break;
			}
		}

		public IEnumerable<ActionStrokeReader> ActionStrokesUntilEnd()
		{
			return ActionStrokesUntil(x => false);
		}

		public IEnumerable<ActionStrokeReader> ActionStrokesUntil(Func<StringReader, bool> toBreak)
		{
			var reader = this;

			while (true)
			{
				if (toBreak(reader.Current))
					break;

				var playerData = reader.ReadPlayer();
				if (playerData != null)
				{
					yield return new ActionStrokeReader(playerData, reader.Current.Skip(playerData.Nickname.Length));
				}

				if (reader.ReadStroke() == false)
					break;
			}
		}

		public StrokesReader ReadToEnd()
		{
			while (ReadStroke()) ;
			return this;
		}

		public bool ReadStroke()
		{
			if (HasCurrentStroke == false)
			{
				return false;
			}

			// Triggers are checked against the line being left, before Index moves. Any trigger
			// whose Check returns true is removed and not checked again.
			Triggers.RemoveAll(x => x.Check());

			Index++;

			if (HasCurrentStroke == false)
			{
				return false;
			}

			Current = new StringReader(CurrentStroke, HandParseResult);

			return true;
		}

		public virtual PlayerParsedData ReadPlayer()
		{
			// Tries the nicknames longest first and returns the first one that Current.Next
			// accepts, or null.
			return PlayersSorted.FirstOrDefault(a => Current.Next(a.Nickname));
		}

		public StrokesReader OnStartsWith(string s, Action<StrokesReader> action)
		{
			// The condition reads CurrentStroke when ReadStroke checks it, so it tests the line
			// being left.
			Triggers.Add(new ParseTrigger(() => CurrentStroke.StartsWith(s), () => action(this)));
			return this;
		}

		public void RemoveSitoutedPlayers()
		{
            // Removes the sitting-out players from both lists, so later player matching ignores
            // them.
            Players.ToList(x => x.IsSittingOut == true).ForEach(a =>
			{
				Players.Remove(a);
				PlayersSorted.Remove(a);
			});
		}
	}
}
