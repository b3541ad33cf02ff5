/*
 * Exposes a ConfigNotes settings object as bindable properties for editing the note and date font
 * sizes and the notes colours. SetModel copies the two sizes and wraps each of the five stored
 * colours in a fresh ColorPickerViewModel. GetModel writes the sizes and each picker's
 * SelectedColor back onto the supplied ConfigNotes and returns it. The pickers are the state
 * shared between the two calls, so SetModel must have run before GetModel.
 */
using ZenreVex.Common;
using ZenreVex.DataView;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Config
{
    public class ConfigNotesViewModel : ConfigViewModelBase<ConfigNotes>
    {
        #region FieldVeriables

        /// <summary>
        /// Sizes offered to the font-size choosers; nothing in this class fills it. Unlike the
        /// other properties, its setter raises no change notification, so a view that has already
        /// read the list does not see a replacement.
        /// </summary>
        private List<double> _dAvailableFontSizes;
        private double _dNotesFontSize;
        private ColorPickerViewModel _clrpNotesForeground;
        private double _dDateFontSize;
        private ColorPickerViewModel _clrpDateForeground;
        ColorPickerViewModel _clrpBackground;
        ColorPickerViewModel _clrpSeparatorBrush;
        ColorPickerViewModel _clrpStatNoteMarkerBrush;
        /// <summary>
        /// Element shown as a preview; this class only stores it and notifies on change.
        /// </summary>
        FrameworkElement _elPreview;

        #endregion

        /// <summary>
        /// All arguments pass straight to the base class and no field is assigned here, so in this
        /// class the pickers are only created by SetModel.
        /// </summary>
        public ConfigNotesViewModel(ConfigNotes model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(ConfigNotes model)
        {
            // Sizes are copied as plain values, while each colour becomes a new picker. Every call
            // therefore replaces all five picker instances and raises a change for each, which
            // makes bound controls rebind to the fresh pickers.
            NotesFontSize = model.NotesFontSize;
            NotesForeground = new ColorPickerViewModel(model.NotesForeground);
            DateFontSize = model.DateFontSize;
            DateForeground = new ColorPickerViewModel(model.DateForeground);

            Background = new ColorPickerViewModel(model.Background);

            SeparatorBrush = new ColorPickerViewModel(model.SeparatorBrush);
            StatNoteMarkerBrush = new ColorPickerViewModel(model.StatNoteMarkerBrush);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ConfigNotes GetModel(ConfigNotes model)
        {
            // Mutates and returns the same ConfigNotes that was passed in. Each colour is read
            // from the picker's current SelectedColor, so any edits made in the pickers since
            // SetModel are what get saved. A null picker here throws.
            model.NotesFontSize = NotesFontSize;
            model.NotesForeground = NotesForeground.SelectedColor;
            model.DateFontSize = DateFontSize;
            model.DateForeground = DateForeground.SelectedColor;

            model.Background = Background.SelectedColor;

            model.SeparatorBrush = SeparatorBrush.SelectedColor;
            model.StatNoteMarkerBrush = StatNoteMarkerBrush.SelectedColor;

            return model;
        }


        #region PropertyBindings

        public List<double> AvailableFontSizes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dAvailableFontSizes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dAvailableFontSizes = value; }
        }

        public double NotesFontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dNotesFontSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dNotesFontSize = value; RaisePropertyChanged("NotesFontSize"); }
        }

        public ColorPickerViewModel NotesForeground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _clrpNotesForeground; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _clrpNotesForeground = value; RaisePropertyChanged("NotesForeground"); }
        }

        public double DateFontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dDateFontSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dDateFontSize = value; RaisePropertyChanged("DateFontSize"); }
        }

        public ColorPickerViewModel DateForeground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _clrpDateForeground; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _clrpDateForeground = value; RaisePropertyChanged("DateForeground"); }
        }

        public ColorPickerViewModel Background
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _clrpBackground; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _clrpBackground = value; RaisePropertyChanged("Background"); }
        }

        public ColorPickerViewModel SeparatorBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _clrpSeparatorBrush; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _clrpSeparatorBrush = value; RaisePropertyChanged("SeparatorBrush"); }
        }

        public ColorPickerViewModel StatNoteMarkerBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _clrpStatNoteMarkerBrush; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _clrpStatNoteMarkerBrush = value; RaisePropertyChanged("StatNoteMarkerBrush"); }
        }

        public FrameworkElement Preview
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _elPreview; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _elPreview = value; RaisePropertyChanged("Preview"); }
        }
        #endregion
    }
}
