using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Helpers;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using Common;
using JalriVo;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;
using PacketDotNet;
using SharpPcap;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Live;
using ZenreVex.Poker;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Captures the TCP traffic of the PokerMaster client on every network device and carries it
    /// through the PokerMaster pipeline: captured payload -> PacketReceivedEventArgs -> concat
    /// service (whole SCPacket) -> body opened with the session's key -> table state ->
    /// LiveDataFlowManager (live hand actions) -> live actions hub (HUD over the emulator's table
    /// window, hand history, import).
    /// </summary>
    public class PokerMasterHub
    {
        private readonly PokerMasterSessionService sessionService;
        private readonly IPokerMasterBodyDecryptor bodyDecryptor;
        private readonly IPokerMasterConcatService concatService;
        private readonly LiveDataFlowManager<SCGameRoomStateChange> flowManager;
        private readonly PokerMasterLiveActionsHub liveActionsHub;

        /// <summary>
        /// One provider per emulator the client may run in.
        /// </summary>
        private readonly List<TableHwndProvider> tableHwndProviders = new List<TableHwndProvider>
        {
            new MemuTableHwndProvider { _LocalIpAdressHelper = new LocalIpAdressHelper() },
            new MomoTableHwndProvider()
        };

        /// <summary>
        /// Made by the live module after it has registered the PokerMaster session service.
        /// The hands' histories are also written to the room's LiveHandsSavingDirectory when one is set.
        /// </summary>
        public PokerMasterHub()
        {
            var logger = new PokerMasterLogger(LogSessions.PokerMaster);
            string liveHandsDirectory = ConfigRooms.I.GetLiveHandsSavingDirectory(Rooms.PokerMaster);
            this.sessionService = Workflow.Get<PokerMasterSessionService>();
            this.bodyDecryptor = new PokerMasterBodyDecryptor();
            this.concatService = new PokerMasterPacketConcatService(logger);
            this.flowManager = new LiveDataFlowManager<SCGameRoomStateChange>(new PMHandLiveActionConverterFactory(this.sessionService));
            this.liveActionsHub = new PokerMasterLiveActionsHub(
                new LiveActionsToHandConverter(),
                new PokerStarsLiveHhConverter(null),
                liveHandsDirectory == null ? null : new LiveHhSaver { Directory = liveHandsDirectory },
                new PMLiveActionsPostProcessor(),
                LogSessions.PokerMaster);
        }

        /// <summary>
        /// Opens every capture device and captures TCP on it. Without a capture library or device
        /// it logs and returns.
        /// </summary>
        public void Start()
        {
            CaptureDeviceList devices;
            try
            {
                devices = CaptureDeviceList.Instance;
            }
            catch (Exception ex)
            {
                LogSessions.PokerMaster.LogException("Packet capture is not available", ex);
                return;
            }

            if (devices.Count == 0)
            {
                LogSessions.PokerMaster.LogWarning("No capture device found; PokerMaster tables are not captured.");
                return;
            }

            foreach (var device in devices)
            {
                try
                {
                    device.OnPacketArrival += this.OnPacketArrival;
                    device.Open(DeviceModes.None, 1000);
                    device.Filter = "tcp";
                    device.StartCapture();
                    LogSessions.PokerMaster.LogMessage($"Capturing on {device.Name}");
                }
                catch (Exception ex)
                {
                    LogSessions.PokerMaster.LogException($"Failed to capture on {device.Name}", ex);
                }
            }
        }

        private void OnPacketArrival(object sender, PacketCapture capture)
        {
            try
            {
                RawCapture rawCapture = capture.GetPacket();
                var tcpPacket = Packet.ParsePacket(rawCapture.LinkLayerType, rawCapture.Data).Extract<TcpPacket>();
                var ipPacket = tcpPacket?.ParentPacket as IPPacket;
                if (ipPacket == null || tcpPacket.PayloadData == null || tcpPacket.PayloadData.Length == 0)
                {
                    return;
                }

                var now = DateTime.Now;
                this.HandlePacket(new PacketReceivedEventArgs
                {
                    Source = new IPEndPoint(ipPacket.SourceAddress, tcpPacket.SourcePort),
                    Destination = new IPEndPoint(ipPacket.DestinationAddress, tcpPacket.DestinationPort),
                    Header = tcpPacket.HeaderData,
                    Bytes = tcpPacket.PayloadData,
                    SequenceNumber = tcpPacket.SequenceNumber,
                    CreatedTimeStamp = rawCapture.Timeval.Date.ToLocalTime(),
                    PushedTimeStamp = now,
                    DateAddedToBuffer = now
                });
            }
            catch (Exception ex)
            {
                LogSessions.PokerMaster.LogException("Failed to handle captured packet", ex);
            }
        }

        private void HandlePacket(PacketReceivedEventArgs e)
        {
            SCPacket packet = this.concatService.TryParse(e);
            if (packet == null || packet.ECmd != TEXAS_CMD.Cmd_SCGameRoomStateChange)
            {
                return;
            }

            var log = LogSessions.GetPokerMasterSession(e);
            var key = this.sessionService.FindKey(packet.Uuid);
            if (key == null)
            {
                log.LogWarning($"No key for user {packet.Uuid}");
                Workflow.EventAggregator.GetEvent<PokerMasterKeyNotFound>().Publish(packet.Uuid);
                return;
            }

            byte[] body = this.bodyDecryptor.Decrypt(packet.Body, key.KeyBytes);
            var state = body == null ? null : ProtoHelperPM.TryDeserialize<SCGameRoomStateChange>(body);
            if (state == null)
            {
                log.LogWarning($"The key of user {packet.Uuid} does not open the table state");
                return;
            }

            LiveHandActions actions = this.flowManager.HandleLiveData(state, out bool actionsChanged);
            if (actions == null || !actionsChanged)
            {
                return;
            }

            try
            {
                this.liveActionsHub.HandleLiveHandActions(actions, this.FindTableHwnd(e, log));
            }
            finally
            {
                if (actions.IsEnded)
                {
                    this.flowManager.RemoveFromCache(state.GameNumber);
                }
            }
        }

        /// <summary>
        /// The window of the table whose traffic this is: the process that holds the connection is
        /// an emulator, and the first provider that knows it finds the table window it shows. Zero
        /// (no HUD for the hand) when no provider knows the process or its window is not found.
        /// </summary>
        private IntPtr FindTableHwnd(PacketReceivedEventArgs e, SessionAdvanced log)
        {
            try
            {
                var connection = new LocalConnectionsProvider().GetLocalConnectionsList().FirstOrDefault(x => x.Connects(e.Source, e.Destination));
                var provider = connection == null ? null : this.tableHwndProviders.FirstOrDefault(x => x.CanProvide(connection.ProcessId));
                return provider?.LoadItem(connection.ProcessId) ?? IntPtr.Zero;
            }
            catch (Exception ex)
            {
                log.LogException("Can't find the table window of the emulator", ex);
                return IntPtr.Zero;
            }
        }
    }
}
