/*
 * Edits one BetSizingOption through bindable properties, and each setter raises a change
 * notification under its own property name. SetModel copies the model's fields in, and GetModel
 * writes them back into a supplied instance, so edits reach the model only when GetModel is
 * called. ToPot, InM, InBB and ToPrevAction act as exclusive choices: turning one on during normal
 * editing turns the other three off. The deserialized flag suspends that rule while SetModel loads
 * values, so a model is shown exactly as stored.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex.FilterEditor
{
    public class BetSizingOptionViewModel : ViewModelBase<BetSizingOption>
    {
        /// <summary>
        /// True only while SetModel runs; while it is set, the four unit setters skip clearing
        /// their siblings.
        /// </summary>
        private bool deserialized;

        private string description;
        private ActionTypes actionType;
        private HandStage handState;
        private RangeViewModel amountToXRange;
        private RangeViewModel effStacksizeToXRange;
        private bool isAllin;
        private bool notAllin;
        private bool toPot;
        private bool inM;
        private bool inBB;
        private bool toPrevAction;

        /// <summary>
        /// Choice lists for the action type and hand stage; this class never assigns them itself.
        /// </summary>
        public List<ActionTypes> AvailableActionTypes { get; set; }

        public List<HandStage> AvailableHandStages { get; set; }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                this.description = value;
                RaisePropertyChanged("Description");
            }
        }

        public ActionTypes ActionType
        {
            get
            {
                return actionType;
            }
            set
            {
                this.actionType = value;
                RaisePropertyChanged("ActionType");
            }
        }

        public HandStage HandStage
        {
            get
            {
                return handState;
            }
            set
            {
                this.handState = value;
                RaisePropertyChanged("HandStage");
            }
        }

        public RangeViewModel AmountToXRange
        {
            get
            {
                return amountToXRange;
            }
            set
            {
                this.amountToXRange = value;
                RaisePropertyChanged("AmountToXRange");
            }
        }

        public RangeViewModel EffStacksizeToXRange
        {
            get
            {
                return effStacksizeToXRange;
            }
            set
            {
                this.effStacksizeToXRange = value;
                RaisePropertyChanged("EffStacksizeToXRange");
            }
        }

        public bool IsAllin
        {
            get
            {
                return isAllin;
            }
            set
            {
                this.isAllin = value;
                RaisePropertyChanged("IsAllin");
            }
        }

        /// <summary>
        /// Set independently of IsAllin: neither setter changes the other, so both can be true at
        /// once.
        /// </summary>
        public bool IsNotAllin
        {
            get
            {
                return notAllin;
            }
            set
            {
                this.notAllin = value;
                RaisePropertyChanged("IsNotAllin");
            }
        }

        public bool ToPot
        {
            get
            {
                return toPot;
            }
            set
            {
                this.toPot = value;

                RaisePropertyChanged("ToPot");

                // Example: with InM true, setting ToPot to true stores it, notifies, then sets
                // InBB, InM and ToPrevAction to false; those false assignments do not cascade
                // further because this branch runs only for true.
                if (deserialized == false && value == true)
                {
                    InBB = false;
                    InM = false;
                    ToPrevAction = false;
                }
            }
        }

        public bool InM
        {
            get
            {
                return inM;
            }
            set
            {
                this.inM = value;

                RaisePropertyChanged("InM");

                if (deserialized == false && value == true)
                {
                    InBB = false;
                    ToPot = false;
                    ToPrevAction = false;
                }
            }
        }

        public bool InBB
        {
            get
            {
                return inBB;
            }
            set
            {
                this.inBB = value;

                RaisePropertyChanged("InBB");

                if (deserialized == false && value == true)
                {
                    InM = false;
                    ToPot = false;
                    ToPrevAction = false;
                }
            }
        }

        public bool ToPrevAction
        {
            get
            {
                return toPrevAction;
            }
            set
            {
                this.toPrevAction = value;

                RaisePropertyChanged("ToPrevAction");

                if (deserialized == false && value == true)
                {
                    InBB = false;
                    ToPot = false;
                    InM = false;
                }
            }
        }

        /// <summary>
        /// Passes no model to the base; all fields keep their defaults until SetModel copies a
        /// BetSizingOption in.
        /// </summary>
        public BetSizingOptionViewModel() : base(null)
        {

        }

        #region 重写方法

        /// <summary>
        /// The flag is raised first, so a model with more than one of ToPot, InM, InBB and
        /// ToPrevAction true keeps them all, instead of each later assignment wiping the earlier
        /// ones.
        /// </summary>
        public override void SetModel(BetSizingOption model)
        {
            // В данном методе не должно производиться сохранение изменений вовнутрь модели. Т.е. model.Description не должно быть.
            this.deserialized = true;
            this.Description = model.Description;
            this.ActionType = model.ActionType;
            this.HandStage = model.HandStage;

            // Fresh RangeViewModel wrappers are built on every call, replacing any from a previous
            // load; their edits reach the model only through GetModel.
            this.AmountToXRange = new RangeViewModel(model.AmountRange);
            this.EffStacksizeToXRange = new RangeViewModel(model.StacksizeToXRange);

            this.IsAllin = model.IsAllin;
            this.IsNotAllin = model.NotAllin;
            this.InBB = model.InBB;
            this.InM = model.InM;
            this.ToPot = model.ToPot;
            this.ToPrevAction = model.ToPrevAction;
            // Restores the exclusive-choice behaviour for the edits that follow.
            this.deserialized = false;
        }

        /// <summary>
        /// Copies every property into the given model and returns that same instance. Both range
        /// wrappers must be set, normally by SetModel, or the GetModel calls on them throw.
        /// </summary>
        public override BetSizingOption GetModel(BetSizingOption model)
        {
            model.Description = this.Description;
            model.ActionType = this.ActionType;
            model.HandStage = this.HandStage;

            model.AmountRange = this.AmountToXRange.GetModel();
            model.StacksizeToXRange = this.EffStacksizeToXRange.GetModel();
            model.IsAllin = this.IsAllin;
            model.NotAllin = this.IsNotAllin;
            model.InBB = this.InBB;
            model.InM = this.InM;
            model.ToPot = this.ToPot;
            model.ToPrevAction = this.ToPrevAction;
            return model;
        }

        #endregion
    }
}
