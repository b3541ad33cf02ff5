using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using Common.CompositeEvents;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The user's offsets of overlay elements (HudUserDelta), as fractions of the table area,
    /// kept in Config\ConfigHudDeltas.cg. The file is JSON: an offset is a WPF Point, which has no
    /// protobuf contract.
    /// </summary>
    public class ConfigHudDeltas : SingleFileObject<ConfigHudDeltas>
    {
        public List<HudUserDelta> HudUserDeltas = new List<HudUserDelta>();

        private static ConfigHudDeltas _instance;

        public static ConfigHudDeltas I
        {
            get { return _instance ?? (_instance = new ConfigHudDeltas().Load()); }
        }

        /// <summary>
        /// The saved offset for these parameters; none is (0, 0).
        /// </summary>
        public Point GetDelta(HudDeltaParams pars)
        {
            return HudUserDeltas.FirstOrDefault(x => x.Hits(pars))?.Delta ?? new Point();
        }

        /// <summary>
        /// Adds one move to the saved offset for these parameters, starting one where there is none.
        /// </summary>
        public void ShiftDelta(HudDeltaParams pars, Point delta)
        {
            var userDelta = HudUserDeltas.FirstOrDefault(x => x.Hits(pars));
            if (userDelta != null)
            {
                userDelta.Delta = userDelta.Delta.Shift(delta);
                return;
            }

            HudUserDeltas.Add(new HudUserDelta
            {
                Room = pars.Room,
                GameType = pars.GameType,
                TableSize = pars.TableSize,
                SeatNmb = pars.SeatNmb,
                ElementGuid = pars.ElementGuid,
                IsReplayer = pars.IsReplayer,
                IsShownCards = pars.IsShownCards,
                Delta = delta
            });
        }

        public override ConfigHudDeltas Load()
        {
            if (!System.IO.File.Exists(Path))
                return this;
            return new SaveLoadObjectJson().TryLoadObject<ConfigHudDeltas>(Path) ?? this;
        }

        public override void Save()
        {
            DirectoryHelper.CreateIfNotExists(System.IO.Path.GetDirectoryName(Path));
            new SaveLoadObjectJson().SaveObject(Path, this);
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigHudDeltas>>().Publish(this);
        }
    }
}
