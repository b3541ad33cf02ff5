/*
 * Mirrors the two ints of a PreferedSeatOption, TableSize and PreferedSeat, as notifying
 * properties. SetModel reads them and GetModel writes them into the given instance.
 */
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits one PreferedSeatOption: the seat the hero is shown on at tables of a given size.
    /// </summary>
    public class PreferedSeatOptionViewModel : ViewModelBase<PreferedSeatOption>
    {
        private int _tableSize;
        private int _preferedSeat;

        /// <summary>
        /// Sets TableSize before PreferedSeat. Each setter raises its own PropertyChanged.
        /// </summary>
        public override void SetModel(PreferedSeatOption model)
        {
            TableSize = model.TableSize;
            PreferedSeat = model.PreferedSeat;
        }

        /// <summary>
        /// Returns the same instance it was given, with both values overwritten.
        /// </summary>
        public override PreferedSeatOption GetModel(PreferedSeatOption model)
        {
            model.TableSize = TableSize;
            model.PreferedSeat = PreferedSeat;
            return model;
        }

        public int TableSize
        {
            get { return _tableSize; }
            set { _tableSize = value; RaisePropertyChanged("TableSize"); }
        }

        /// <summary>
        /// Nothing here checks that the seat falls within TableSize.
        /// </summary>
        public int PreferedSeat
        {
            get { return _preferedSeat; }
            set { _preferedSeat = value; RaisePropertyChanged("PreferedSeat"); }
        }
    }
}
