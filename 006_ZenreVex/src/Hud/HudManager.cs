using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using static Common.Workflow;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Hud.Entities;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class HudManager
	{
		#region Fields

		/// <summary>
		/// Словарь, где ключом является Hwnd окна стола, а работает с ним класс видимости HUD и изменений HUD.
		/// </summary>
		public Dictionary<IntPtr, TableHudManager> TableHudManagers;
		/// <summary>
		/// Find table window
		/// </summary>
		private readonly IFindTable findTable;
		/// <summary>
		/// Флаг, означающий, что мы уже получали динамику для Pacific.
		/// </summary>
		private bool isPacificDynamicReceived;

		/// <summary>
		/// Последний индекс обработанного фрейма для partypoker HUD
		/// </summary>
		private int lastPartyPokerMsgIndex;

		private readonly object syncRoot = new object();

		private IRegHelper regHelper;

		/// <summary>
		/// Cache где храняться игроки за столами 
		/// </summary>
		private TablesPsdCache tablesPsdCache;

		/// <summary>
		/// Идентификаторы игровых раздач, которые обработал худменеджер.
		/// </summary>
		private readonly HashSet<long> processedGameNumbers = new HashSet<long>();


		#endregion

		/// <summary>
		/// Takes the table finder the HUD module registers and the table players' cache registered before it;
		/// the overlay items' moves are saved as HUD offsets, auto-imported hands go to their tables' HUDs,
		/// and a table window that closes takes its HUD with it.
		/// </summary>
		public HudManager(IFindTable findTable)
		{
			this.findTable = findTable;
			TableHudManagers = new Dictionary<IntPtr, TableHudManager>();
			tablesPsdCache = Get<TablesPsdCache>();

			EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMovedInHud, true);
			EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnHudMenuMoved, true);
			EventAggregator.GetEvent<ShowdownSeatViewMoved>().Subscribe(OnShowdownSeatViewMoved, true);
			EventAggregator.GetEvent<ShowdownBoardViewMoved>().Subscribe(OnShowdownBoardViewMoved, true);
			EventAggregator.GetEvent<HandAutoImported>().Subscribe(HandleHandAutoImported, true);
			HudBase.HudBaseController.WindowClosed += OnTableClosed;
		}

		#region Methods

		/// <summary>
		/// Событие от сервера. Вызывается, когда мы получаем сообщения динамики. Поэтому мы пытаемся определить, на каком окне она отрисовывается, записать и показать HUD.
		/// </summary>
		public void OnDynamicMessagesReceived(DynamicMessagesSequence msg)
		{
			LogSessions.Hud.EnterMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
			try
			{
				if (msg == null)
					throw new ArgumentNullException(nameof(msg));

				// A zero handle would make every table share one manager key, so it is rejected;
				// the exception is logged by the catch below rather than thrown to the caller.
				if (msg.TableHwnd == IntPtr.Zero)
					throw new ArgumentException("msg.TableHwnd can't be zero");

				lock (syncRoot)
				{
					LogSessions.Hud.LogMessage($"Entered lock HM.OnDynMsgRec #{msg.IndexOverall}");

					// Находим худменеджер? если его нет, то создаем его.
					TableHudManager tableHudManager = GetOrCreateTableHudManager(msg.TableHwnd, msg.Room);

					if (msg.SideSoftware.IsPacific())
						isPacificDynamicReceived = true;

					// GameNumber is added here before publishing, so a repeated dynamic message
					// for the same hand still redraws the HUD but never publishes
					// DynamicNewHandReceived a second time.
					if (!processedGameNumbers.Contains(msg.GameNumber))
					{
						// Добавляем ид раздачи, что мы ее уже обработали.
						processedGameNumbers.Add(msg.GameNumber);

						EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(
							msg.GameNumber,
							msg.Room,
							msg.TableHwnd,
							msg.SideSoftware));
					}

					// Выполняем логику перерисовки HUD
					tableHudManager.Log.LogMessage($"Starting task in  HM.OnDynMsgRec #{msg.IndexOverall}");
					// The redraw runs outside the lock on a pool thread, so two messages for one
					// table may be handled concurrently or out of order; the lock only guards the
					// dictionaries and counters.
					Task.Factory.StartNew(() => {
							tableHudManager.Log.EnterThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
							tableHudManager.HandleDynamicMsg(msg);
							tableHudManager.Log.LeaveThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
					});
				}
			}
			catch (Exception ex)
			{
				LogSessions.Hud.LogException(
					$"in HudManager.OnDynamicMessagesReceived, {msg}\n\n{msg?.FirstMessage?.OriginalMessage}", ex);
			}
			LogSessions.Hud.LeaveMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
		}

		/// <summary>
		/// Событие распознаной раздачи Partypoker в динамике. 
		/// </summary>
		public void OnPartyPokerDynamicHandReceived(Hand hand, int msgIndex)
		{
			LogSessions.Hud.EnterMethod($"OnPPDynHandRec #{msgIndex}");
			try
			{
				lock (syncRoot)
				{
					LogSessions.Hud.LogMessage($"Entered lock in OnPPDynHandRec  #{msgIndex}");
					// Пропускаем повторно присланный фрейм, если присланный ранее был на большем индексе.
					// Такое бывает, когда спрятали невидимое окно, прислалось сообщение о закрытии окна таблицы
					// (а фреймов в очереди не было, поэтому очищать такую очередь еще рано), затем открыли окно, и закрыли.
					// Появилась очередь старых фреймов (которая не успела очиститься, т.к. еще приходили сообщения
					// о повторном открытии окна.).
					if (msgIndex < lastPartyPokerMsgIndex)
					{
						return;
					}

					// Находим худменеджер? если его нет, то создаем его.
					TableHudManager tableHudManager = GetOrCreateTableHudManager(hand.TableHwnd, hand.Room);

					// Сообщаем, что для partypoker мы обработали раздачу.
					if (!processedGameNumbers.Contains(hand.GameNumber))
					{
						EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(
							hand.GameNumber,
							hand.Room,
							hand.TableHwnd,
							SideSoftware.PartyCaption));
					}

					// Added unconditionally (HashSet ignores duplicates), so auto-import later
					// skips this hand except to show known showdown cards.
					processedGameNumbers.Add(hand.GameNumber);

					// Выполняем логику перерисовки HUD
					tableHudManager.Log.LogMessage(
						$"Starting task in OnPPDynHandRec msg#{hand.DynamicMessage?.IndexOverall}");
					Task.Factory.StartNew(() => tableHudManager.HandleDynamicHand(hand));
					lastPartyPokerMsgIndex = msgIndex;
				}
			}
			finally
			{
				LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
			}
		}

		/// <summary>
		/// Событие принятия раздачи из нашего лайв анализа.
		/// </summary>
		public void OnLiveHandReceived(Hand hand)
		{
			if (hand == null)
				throw new ArgumentNullException(nameof(hand));
			// Live hands must arrive with their window already resolved; unlike auto-import, no
			// table lookup is attempted here, and these checks throw before any logging.
			if (hand.TableHwnd == IntPtr.Zero)
				throw new InvalidOperationException("TableHwnd should be known until HUD initiation.");

			LogSessions.Hud.EnterMethod("OnLiveHandReceived");
			try
			{
				lock (syncRoot)
				{
					LogSessions.Hud.LogMessage("Entered lock in OnLiveHandReceived");

					// Находим худменеджер? если его нет, то создаем его.
					TableHudManager tableHudManager = GetOrCreateTableHudManager(hand.TableHwnd, hand.Room);


					// Сообщаем, что мы обработали раздачу, по такой же схеме, как и для динамики.
					if (!processedGameNumbers.Contains(hand.GameNumber))
					{
						EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(
							hand.GameNumber,
							hand.Room,
							hand.TableHwnd,
							SideSoftware.PartyCaption));

						processedGameNumbers.Add(hand.GameNumber);
					}

					// Выполняем логику перерисовки HUD
					tableHudManager.HandleDynamicHand(hand);
				}
			}
			finally
			{
				LogSessions.Hud.LeaveMethod("OnLiveHandReceived");
			}
		}

		/// <summary>
		/// Событие от клиента, когда нам присылают сообщения, что импортируется файл.
		/// </summary>
		public void HandleHandAutoImported(Hand hand)
		{
			// Imported hands are ignored entirely while the auto-import worker is not running.
			if (!AutoImportWorker.IsStarted)
				return;

			LogSessions.Hud.EnterMethod("HM.OnHandAI");
			try
			{
				lock (syncRoot)
				{
					LogSessions.Hud.LogMessage($"Enter lock in HM.OnHandAI #{hand.GameNumber}");
					// Пропускаем раздачу в случае, если мы уже ее обработали, в ней нет героя или это zoom.
					// Для Pacific пропускаем раздачу, если она уже приходила из динамики.
					if (processedGameNumbers.Contains(hand.GameNumber) || !hand.HasHero || hand.IsZoom
						|| (hand.Room == Rooms.Pacific && isPacificDynamicReceived))
					{
						// Even for a skipped hand, opponents' known pocket cards are still shown,
						// but only on a table that already has a manager; none is created here.
						if (!hand.IsZoom && hand.Players.Any(x => !x.IsHero && x.IsCardsKnown) && hand.HasHero)
						{
							LogSessions.Hud.LogMessage($"Showing known pocket cards in HUD for processed hand #{hand.GameNumber} on table {hand.TableName}");
							IntPtr tableHwnd = hand.TableHwnd == IntPtr.Zero
								? findTable.FindTable(hand)
								: hand.TableHwnd;
							if (tableHwnd != IntPtr.Zero)
							{
								hand.TableHwnd = tableHwnd;
								// GetValue is used instead of GetOrCreateTableHudManager so that a
								// showdown for a closed or unknown table does not recreate its
								// overlay.
								var tableHudManager = TableHudManagers.GetValue(tableHwnd);
								if (tableHudManager != null)
								{
									var info = ShowdownHudInfo.FromHand(hand);
									if (info != null)
									{
										// Showdown info is applied on the UI thread when called
										// from a non-STA thread, unlike the other handlers, which
										// queue work on the thread pool.
										DispatcherHelper.InvokeIfNotSTA(() => tableHudManager.HandleNewShowdownInfo(info));
									}
								}
							}
						}
					}
					else
					{
						IntPtr tableHwnd = hand.TableHwnd == IntPtr.Zero
							? findTable.FindTable(hand)
							: hand.TableHwnd;

						// Создаем или находим худменеджера и отправляем ему событие опдачи раздач для анализа.
						if (tableHwnd != IntPtr.Zero)
						{
							hand.TableHwnd = tableHwnd;
							TableHudManager tableHudManager = GetOrCreateTableHudManager(tableHwnd, hand.Room);

							tableHudManager.Log.LogMessage($"Starting task in OnHandAI hand#{hand.GameNumber}");
							Task.Factory.StartNew(() => tableHudManager.OnHandAutoImported(hand));
						}
						else
						{
							LogSessions.Hud.LogErrorUnqiue(
								string.Format("Can't find descriptor for table \"{0}\"", hand.TableName, "hudcontroller.descriptor"),
								null,
								Level.Warning);
						}

						// The hand is marked processed even when no table window was found, so a
						// later import of the same hand is treated as already handled.
						processedGameNumbers.Add(hand.GameNumber);
					}
				}
			}
			catch (Exception ex)
			{
				LogSessions.Hud.LogExceptionUnique($"in HudManager.OnHandAutoImported", ex);
			}
			LogSessions.Hud.LeaveMethod("HM.OnHandAI");
		}

		/// <summary>
		/// Пытается найти существующего или создает нового худменеджера для стола. Выполняется под блокировкой.
		/// </summary>
		private TableHudManager GetOrCreateTableHudManager(IntPtr tableHwnd, Rooms room)
		{
			TableHudManager tableHudManager;
			lock (syncRoot)
			{
				// The lock is reentrant for the same thread, so callers that already hold syncRoot
				// can call this safely. Each window handle maps to exactly one manager, created
				// with the room of the first hand seen for it.
				if (!TableHudManagers.TryGetValue(tableHwnd, out var _))
				{
					TableHudManagers.Add(tableHwnd, tableHudManager = new TableHudManager(tableHwnd, room, isHudsEditor: false));
				}
				else
				{
					if (TableHudManagers.TryGetValue(tableHwnd, out tableHudManager)) { }
				}
			}
			return tableHudManager;
		}

		/// <summary>
		/// Событие закрытия таблицы.
		/// </summary>
		public void OnTableClosed(IntPtr tableHwnd)
		{
			LogSessions.Hud.EnterMethod("HudManager.OnTableClosed");
			lock (syncRoot)
			{
				var tableHudManager = TableHudManagers.GetValue(tableHwnd);
				if (tableHudManager != null)
				{
					// Dispose runs on a pool thread while the entry is removed at once under the
					// lock, so a new hand for the same handle can create a fresh manager before
					// the old one finishes disposing.
					Task.Run(() => tableHudManager.Dispose());
					TableHudManagers.Remove(tableHwnd);
				}

				// The player cache is cleared for the handle even when no overlay manager existed
				// for it.
				tablesPsdCache.HandleTableClosed(tableHwnd);
			}
			LogSessions.Hud.LeaveMethod("HudManager.OnTableClosed");
		}

		/// <summary>
		/// Обработчик сообщений. SHifting движение стат позиций по HUD.
		/// </summary>
		private void OnStatPageItemMovedInHud(StatPageItemMovedInHudEventArgs args)
		{
			// The offset is saved right after each move, so every drag step persists
			// independently.
			ConfigHudDeltas.I.ShiftDelta(args.StatPageItemViewLogical.HudDeltaParams, args.Delta);
			ConfigHudDeltas.I.Save();
		}


		private void OnHudMenuMoved(HudMenuMovedEventArgs args)
		{
			ConfigHudDeltas.I.ShiftDelta(args.HudMenuLogical.HudDeltaParams, args.Delta);
			ConfigHudDeltas.I.Save();
		}

		private void OnShowdownSeatViewMoved(ShowdownSeatViewMovedEventArgs args)
		{
			ConfigHudDeltas.I.ShiftDelta(args.ViewLogical.HudDeltaParams, args.Delta);
			ConfigHudDeltas.I.Save();
		}

		private void OnShowdownBoardViewMoved(ShowdownBoardViewMovedEventArgs args)
		{
			ConfigHudDeltas.I.ShiftDelta(args.ViewLogical.HudDeltaParams, args.Delta);
			ConfigHudDeltas.I.Save();
		}
		#endregion
	}
}
