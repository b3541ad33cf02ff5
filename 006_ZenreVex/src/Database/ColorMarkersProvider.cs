/*
 * Resolves the color marker to show for a single player or for an alias. A user-set marker is read
 * from one of two repositories and is only used if its Id still matches a marker in the current
 * config. Otherwise a reg or fish marker is chosen through RegHelper. Setting an alias marker
 * saves it for the alias and then for every member player. The reg and fish markers and the config
 * snapshot are cached together and refreshed whenever the config singleton raises its change
 * event.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using static Common.Workflow;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Color marker have 3 priorities:
	/// 1) Color marker set by user (private or alias)
	/// 2) Color marker for all reg
	/// 3) Color marker for all Fish(all other players)
	/// </summary>
	public class ColorMarkersProvider : IColorMarkersProvider
	{
		/// <summary>
		/// The first configured marker flagged IsReg, or the default config's one when the current
		/// config has none.
		/// </summary>
		private ColorMarker MarkerForReg;
		/// <summary>
		/// The first configured marker not flagged IsReg, with the same fallback to the default
		/// config.
		/// </summary>
		private ColorMarker MarkerForFish;
		/// <summary>
		/// Snapshot used to check stored markers: a saved marker whose Id is no longer configured
		/// is ignored by GetMarker.
		/// </summary>
		private ConfigColorMarkers Config;
		private IRegHelper RegHelper;
		private ColorMarkersRepository repo;
		private readonly AliasColorMarkersRepository aliasRepo;

		public ColorMarkersProvider(ColorMarkersRepository repo, AliasColorMarkersRepository aliasRepo, IRegHelper regHelper)
		{
			this.repo = repo;
			this.aliasRepo = aliasRepo;
			RegHelper = regHelper;
			// Must run before any GetMarker call, because Config stays null until it does.
			ReloadRegFishMarkers(ConfigColorMarkers.I);
			// Any config change reloads the cached markers, so later lookups see newly added or
			// removed markers.
			EventAggregator.GetEvent<SingletonChanged<ConfigColorMarkers>>().Subscribe(OnColorMarkersChanged);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMarker(PlayerAliasKey playerAliasKey, ColorMarker marker)
		{
			if (playerAliasKey.IsAlias)
			{
				SetMarker(playerAliasKey.AliasId, marker);
			}
			else
			{
				SetMarker(playerAliasKey.SinglePlayer, marker);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMarker(int aliasId, ColorMarker marker)
		{
			var aliasColorMarker = new AliasColorMarker
			{
				AliasId = aliasId,
				ColorMarker = marker
			};

			// The alias record is saved and announced before the members, so listeners see the
			// alias event first.
			aliasRepo.Save(aliasColorMarker);

			EventAggregator.GetEvent<ColorMarkerChanged>().Publish(new ColorMarkerChangedEventArgs(aliasId, marker));

			// If no alias entity is found, only the alias record is stored and no player markers
			// change.
			var alias = aliasId.GetEntity<PlayerAlias>();
			if (alias != null)
			{
				// update all alias members
				foreach (var player in alias.Players)
				{
					// Each member gets its own saved marker and its own ColorMarkerChanged event,
					// so an alias with 3 players publishes 4 events.
					SetMarker(NicknameRoomExtensions.ToNicknameRoom(player.Nickname, player.Room), marker);
				}
			}
		}

		/// <summary>
		/// Set color marker by user, will override all
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMarker(NicknameRoom player, ColorMarker marker)
		{
			PlayerColorMarker playerColorMarker;

			playerColorMarker = new PlayerColorMarker
			{
				ColorMarker = marker,
				Player = player
			};

			repo.Save(playerColorMarker);

			EventAggregator.GetEvent<ColorMarkerChanged>().Publish(new ColorMarkerChangedEventArgs(player, marker));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorMarkerResult GetMarker(PlayerAliasKey playerAliasKey, GameTypeOption gameTypeOptionToCheckReg)
		{
			if (playerAliasKey.IsAlias)
			{
				return GetMarker(playerAliasKey.AliasId, gameTypeOptionToCheckReg);
			}

			return GetMarker(playerAliasKey.SinglePlayer, gameTypeOptionToCheckReg);
		}

		/// <summary>
		/// Get color marker.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorMarkerResult GetMarker(int aliasId, GameTypeOption gameTypeToCheckReg)
		{
			// Find alias color marker set by user
			var marker = aliasRepo.Get(aliasId);

			ColorMarker cm = null;
			if (marker != null)
			{
				// Looks the stored Id up in the config and returns the configured instance, so
				// current config properties win over the saved copy.
				cm = Config.ColorMarkers.FirstOrDefault(x => x.Id.Equals(marker.ColorMarker.Id));
			}

			if (cm != null)
			{
				// The second argument is false for a user-set marker and true for the reg or fish
				// fallback below.
				return new ColorMarkerResult(cm, false);
			}

			// Then check reg
			return new ColorMarkerResult(RegHelper.IsReg(aliasId, gameTypeToCheckReg) ? MarkerForReg : MarkerForFish, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorMarkerResult GetMarker(NicknameRoom player, GameTypeOption gametypeToCheckReg)
		{
			var res = repo.Get(player);

			// Same rule as for aliases: a missing record or an Id absent from the config falls
			// through to the reg or fish check.
			var cm = res != null ? Config.ColorMarkers.FirstOrDefault(x => x.Id.Equals(res.ColorMarker.Id)) : null;
			if (cm != null)
			{
				return new ColorMarkerResult(cm, false);
			}

			// Then check reg
			return new ColorMarkerResult(RegHelper.IsReg(player.Nickname, player.Room, gametypeToCheckReg) ? MarkerForReg : MarkerForFish, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorMarker GetMarkerSetByUser(PlayerAliasKey playerAliasKey)
		{
			if (playerAliasKey.IsAlias)
			{
				return GetMarkerSetByUser(playerAliasKey.AliasId);
			}

			return GetMarkerSetByUser(playerAliasKey.SinglePlayer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorMarker GetMarkerSetByUser(int aliasId)
		{
			var marker = aliasRepo.Get(aliasId);
			// Unlike GetMarker, this returns the stored marker as saved, without checking it
			// against the config.
			return marker?.ColorMarker;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorMarker GetMarkerSetByUser(NicknameRoom player)
		{
			var marker = repo.Get(player);
			return marker?.ColorMarker;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReloadRegFishMarkers(ConfigColorMarkers config)
		{
			// First throws if the default config also lacks a marker flagged IsReg.
			MarkerForReg = config.ColorMarkers.FirstOrDefault(x => x.IsReg) ?? new ConfigColorMarkers().Default().ColorMarkers.First(x => x.IsReg);
			MarkerForFish = config.ColorMarkers.FirstOrDefault(x => !x.IsReg) ?? new ConfigColorMarkers().Default().ColorMarkers.First(x => !x.IsReg);
			// Config is replaced only after both markers are resolved.
			Config = config;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnColorMarkersChanged(ConfigColorMarkers configColorMarkers)
		{
			// The event argument is ignored and the singleton is read instead.
			ReloadRegFishMarkers(ConfigColorMarkers.I);
		}
	}
}
