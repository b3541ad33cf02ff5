/*
 * Keeps the saved list of game type options, each with its HUD and popup profile ids, and shares
 * one lazily loaded instance through I. Lookups search GameTypes by Id, by GameType equality or by
 * GameType.IsSubtypeOf. Default builds eleven built-in options and then resolves their profile ids
 * from the profile names. The profile-removal handlers recompute RequiresProfilesDialog, which is
 * written to storage only when its value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using Gurock.SmartInspect;
using ProtoBuf;

namespace ZenreVex.Model
{
	[Serializable, ProtoContract, ConfigAttribute]
	[ViewModel(typeof(ConfigGameTypesViewModel))]
	public class ConfigGameTypes : SingleFileObject<ConfigGameTypes>, IHasDefault<ConfigGameTypes>
	{
		private static ConfigGameTypes instance;
		/// <summary>
		/// Option ids are expected to be nonzero and unique; IsOk logs a warning when either rule
		/// is broken.
		/// </summary>
		[ProtoMember(1)] public List<GameTypeOption> GameTypes;
		[ProtoMember(2)] public bool RequiresProfilesDialog;
		[ProtoMember(3)] public ExpirableList<GameTypeOption> PreviousGameTypesInPopup = new ExpirableList<GameTypeOption>();
		[ProtoMember(4)] public ExpirableList<GameTypeOption> PreviousGameTypesInHud = new ExpirableList<GameTypeOption>();
		


		public static ConfigGameTypes I
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				if (instance == null)
				{
					// Loads once on first access (the defaults when nothing is saved) and caches the instance; later reads
					// return the cached object until the setter replaces it.
					instance = new ConfigGameTypes().Default().Load();
					if (!IsOk(instance))
					{
						instance.Save();
					}
				}

				return instance;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] set => instance = value;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameTypeOption FindGameType(int gameTypeOptionId)
		{
			// Returns null when no option has the id. GetGameType and GetGameTypeOrThrow do the
			// same search but throw instead.
			return GameTypes.FirstOrDefault(x => x.Id == gameTypeOptionId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameTypeOption GetGameType(int gameTypeOptionId)
		{
			// Repeats FindGameType's search, but a missing id raises an InvalidOperationException.
			GameTypeOption item = GameTypes.FirstOrDefault(x => x.Id == gameTypeOptionId);

			if (item == null)
			{
				throw new InvalidOperationException("No gametype with id = " + gameTypeOptionId);
			}

			return item;
		}

		public IEnumerable<GameTypeOption> CashGameTypes
		{
			// The query is lazy, so each enumeration reads GameTypes as it is at that moment.
			[MethodImpl(MethodImplOptions.NoInlining)] get { return GameTypes.Where(x => x.GameType.IsCash); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameTypeOption GetGameTypeOrThrow(int gameTypeOptionId)
		{
			GameTypeOption gameTypeOption = FindGameType(gameTypeOptionId);
			if (gameTypeOption == null)
			{
				throw new InvalidOperationException(string.Format("Gametype with id = {0} not found", gameTypeOptionId));
			}
			return gameTypeOption;
		}

		public GameTypeOption FirstGameType
		{
			// Returns null when GameTypes is empty.
			[MethodImpl(MethodImplOptions.NoInlining)] get { return GameTypes.FirstOrDefault(); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<GameTypeOption> GetSubtypes(GameTypeOption gameTypeOption)
		{
			// Returns the options whose GameType is a subtype of the given option's GameType. The
			// given option itself is passed through NotEqual first.
			return GameTypes.NotEqual(gameTypeOption).Where(x => x.GameType.IsSubtypeOf(gameTypeOption.GameType));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<GameType> GetParentGametypes(GameType gameType)
		{
			// This is the reverse of GetSubtypes. It returns the configured game types that the
			// given gameType is a subtype of.
			return GameTypes.Select(x => x.GameType).NotEqual(gameType).Where(gameType.IsSubtypeOf);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsGameTypeIdValid(int id)
		{
			return GameTypes.Any(x => x.Id == id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetPopupProfileId(GameType gameType)
		{
			// Only the first option with an equal GameType counts. No match gives 0, the same
			// value TakeProfilesByName treats as having no profile.
			GameTypeOption gameTypeOption = GameTypes.FirstOrDefault(x => x.GameType.Equals(gameType));
			if (gameTypeOption != null)
			{
				return gameTypeOption.PopupProfileId;
			}
			
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetHudProfileId(GameType gameType)
		{
			GameTypeOption gameTypeOption = GameTypes.FirstOrDefault(x => x.GameType.Equals(gameType));
			if (gameTypeOption != null)
			{
				return gameTypeOption.HudProfileId;
			}

			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameTypeOption NewGameTypeOptionUniqueId()
		{
			// The new option gets an id that IdHelper generates from the current ids. The option
			// is not added to GameTypes, so the caller must add it.
			return new GameTypeOption { Id = IdHelper.GenerateUniqueShortId(GameTypes.ToList(x => x.Id)) };
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateRequiresPopupDialog(bool value)
		{
			// Returning early on an unchanged value means the object is saved only when the flag
			// actually changes.
			if (RequiresProfilesDialog == value)
			{
				return;
			}

			RequiresProfilesDialog = value;
			Save();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsOk(ConfigGameTypes configGameTypes)
		{
			bool hasWrongData = false;

			foreach (GameTypeOption gameTypeOption in configGameTypes.GameTypes)
			{
				// An id is flagged when it is 0, or when another entry that NotEqual leaves also
				// has it. For example, two entries with Id 5 set hasWrongData, and the loop stops
				// at the first of them.
				if (gameTypeOption.Id == 0 || configGameTypes.GameTypes.NotEqual(gameTypeOption).Any(x => x.Id == gameTypeOption.Id))
				{
					hasWrongData = true;
					break;
				}
			}

			if (hasWrongData)
			{
				LogSessions.Main.LogWarning("Game Types config is corrupted. Reset Config - Game Types is required. Otherwise stats will not be built correctly.");
			}

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigGameTypes Default()
		{
			// Ids 1 to 11 are fixed here. The seat-count Range values separate the 3-10 max
			// options from the HU (2, 2) options, and Omaha Tourney leaves PlayersInHandRange
			// unset. The built list is returned on a new object, not on this one.
			return new ConfigGameTypes()
			{
				GameTypes = new List<GameTypeOption>
				{
					new GameTypeOption(1, "NL Cash 3-10 max",
						new GameType { PlayersInHandRange = new Range(3, 10) }, "default", "default", null),
					new GameTypeOption(2, "Tourney 3-10 max",
						new GameType { IsTourney = true, IsCash = false, PlayersInHandRange = new Range(3, 10) }, "default", "default", null),
					new GameTypeOption(3, "Cap 3-10 max",
						new GameType { IsCap = true, IsNoLimitOrPotLimit = false, PlayersInHandRange = new Range(3, 10) }, "default", "default", null),
					new GameTypeOption(4, "Limit 3-10 max",
						new GameType { IsNoLimitOrPotLimit = false, IsLimit = true, PlayersInHandRange = new Range(3, 10) }, "default", "default", new FishRegOption{LimpRange = new Range(0, 2), VpipRange = new Range(20, 40), PfrRange = new Range(15, 30), VpipPfrDifference = new Range(0, 15)}),
					new GameTypeOption(5, "NL Cash HU",
						new GameType { PlayersInHandRange = new Range(2, 2) }, "default", "default", new FishRegOption()),
					new GameTypeOption(6, "Tourney HU",
						new GameType { IsTourney = true, IsCash = false, PlayersInHandRange = new Range(2, 2) }, "default", "default", new FishRegOption()),
					new GameTypeOption(7, "Cap HU",
						new GameType { IsCap = true, IsNoLimitOrPotLimit = false, PlayersInHandRange = new Range(2, 2) }, "default", "default", new FishRegOption()),
					new GameTypeOption(8, "Limit HU",
						new GameType { IsNoLimitOrPotLimit = false, IsLimit = true, PlayersInHandRange = new Range(2, 2) }, "default", "default", new FishRegOption()),
					new GameTypeOption(9, "Omaha Cash 3-10 max",
						new GameType { IsOmaha = true, IsHoldem = false, PlayersInHandRange = new Range(3, 10) }, "default", "default", null),
					new GameTypeOption(10, "Omaha Cash HU",
						new GameType { IsOmaha = true, IsHoldem = false, PlayersInHandRange = new Range(2, 2) }, "default", "default", null),
					new GameTypeOption(11, "Omaha Tourney",
						new GameType { IsOmaha = true, IsHoldem = false, IsTourney = true }, "default", "default", null)
				}
			}.TakeProfilesByName();
		}

		/// <summary>
		/// Each game type without a HUD or popup profile takes the one its HudProfileName or
		/// PopupProfileName names, once the profiles are loaded (before that none is found).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigGameTypes TakeProfilesByName()
		{
			foreach (GameTypeOption gameTypeOption in GameTypes)
			{
				// A profile id of 0 means none is assigned, so ids that are already set are kept.
				if (gameTypeOption.HudProfileId == 0)
					gameTypeOption.HudProfileId = ProfileId<HudProfile>(gameTypeOption.HudProfileName);
				if (gameTypeOption.PopupProfileId == 0)
					gameTypeOption.PopupProfileId = ProfileId<PopupProfile>(gameTypeOption.PopupProfileName);
			}

			return this;
		}

		private static int ProfileId<T>(string name) where T : MultiEntity
		{
			// Returns 0 when the repository for T is not initialized yet or no profile has that
			// name, which leaves the option without a profile.
			return Workflow.IsInitialized<Repository<T>>() ? Workflow.Get<Repository<T>>().GetByName(name)?.Id ?? 0 : 0;
		}

		private void OnBeforeRemoveProfile(PopupProfile profile)
		{
			// RequiresProfilesDialog becomes true when no game type uses the removed popup
			// profile's id, and false when at least one does.
			UpdateRequiresPopupDialog(!GameTypes.Any(x => profile.Id == x.PopupProfileId));
		}

		private void OnProfileRemoved(PopupProfile profile)
		{
			UpdateRequiresPopupDialog(!GameTypes.Any(x => profile.Id == x.PopupProfileId));
		}

		private void OnPreviewProfilesRemoved(MultiEntityClonedEventArgs<PopupProfile> e)
		{
			// For the preview event the profile's id is read from e.Clon.
			UpdateRequiresPopupDialog(!GameTypes.Any(x => e.Clon.Id == x.PopupProfileId));
		}

		private void OnBeforeRemoveProfile(HudProfile profile)
		{
			// The HUD handlers write the same RequiresProfilesDialog flag as the popup handlers,
			// checked against HudProfileId instead.
			UpdateRequiresPopupDialog(!GameTypes.Any(x => profile.Id == x.HudProfileId));
		}

		private void OnProfileRemoved(HudProfile profile)
		{
			UpdateRequiresPopupDialog(!GameTypes.Any(x => profile.Id == x.HudProfileId));
		}

		private void OnPreviewProfilesRemoved(MultiEntityClonedEventArgs<HudProfile> e)
		{
			// As in the popup preview handler, the HUD profile's id is read from e.Clon.
			UpdateRequiresPopupDialog(!GameTypes.Any(x => e.Clon.Id == x.HudProfileId));
		}
	}
}
