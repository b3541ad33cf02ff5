/*
 * Maps a stored content object to its editor view model by runtime type; T is only the static
 * type, so the switch casts the model to object before testing its type. Callers get a
 * ViewModelBase back and must know which view model type each content type produces.
 */
using System;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Builds the editor view model of a stored content (a stat page item's content or a stats
	/// table cell's content) by the content's type.
	/// </summary>
	public static class EditorFactory
	{
		public static ViewModelBase GetViewModel<T>(T model, UndoRedoManager undoRedoManager, object parent)
		{
			switch ((object)model)
			{
				case StatsTable statsTable:
					return new StatsTableViewModel(statsTable, undoRedoManager, parent);
				case Popup popup:
					return new PopupViewModel(popup, parent);
				case PreflopDiagramOptions preflopDiagram:
					return new PreflopDiagramViewModel(preflopDiagram, undoRedoManager, parent);
				case HandsContainer handsContainer:
					return new HandsContainerViewModel(handsContainer, undoRedoManager, parent);
				case NotesContainer notesContainer:
					return new NotesContainerViewModel(notesContainer, parent);
				case PostflopDiagramCellContent postflopDiagram:
					// The parent is cast with as, so a parent that is not a
					// StatsTableCellViewModel reaches this view model as null.
					return new PostflopDiagramCellContentViewModel(postflopDiagram, parent as StatsTableCellViewModel, undoRedoManager, true);
				case CashWinRateCellContent cashWinRate:
					// The trailing true makes the view model load the model in its constructor;
					// with false, StacksizeCellContentViewModel leaves its properties unset until
					// SetModel is called.
					return new CashWinRateContentViewModel(cashWinRate, undoRedoManager, parent, true);
				case TextCellContent text:
					return new TextCellContentViewModel(text, undoRedoManager, parent, true);
				case StatCellContent<Filter> filterStat:
					return new FilterCellContentViewModel(filterStat, undoRedoManager, parent);
				case StatCellContent<ExpressionStat> expressionStat:
					return new ExpressionStatCellContentViewModel(expressionStat, undoRedoManager, parent);
				case BadgeCellContent badge:
					// The badge view model takes its load flag before the parent and gets no undo
					// manager.
					return new BadgeCellContentViewModel(badge, true, parent);
				case HandsCounterCellContent handsCounter:
					return new HandsCounterCellContentViewModel(handsCounter, undoRedoManager, parent);
				case NotesIconCellContent notesIcon:
					return new NotesIconCellContentViewModel(notesIcon, parent);
				case NicknameCellContent nickname:
					return new NicknameCellContentViewModel(nickname, undoRedoManager, parent, true);
				// The effective stack cases must stay ahead of StacksizeCellContent: their content
				// types convert to StacksizeCellContent, so a type pattern for the base placed
				// first would also catch them.
				case EffStacksizeVsHeroCellContent effStacksizeVsHero:
					return new EffStacksizeVsHeroCellContentViewModel(effStacksizeVsHero, undoRedoManager, parent, true);
				case EffStacksizeCellContent effStacksize:
					return new EffStacksizeCellContentViewModel(effStacksize, undoRedoManager, parent, true);
				case StacksizeCellContent stacksize:
					return new StacksizeCellContentViewModel(stacksize, undoRedoManager, parent, true);
				default:
					// A null model also ends here, and the message then ends without a type name.
					throw new NotSupportedException("No editor view model for " + model?.GetType().Name);
			}
		}
	}
}
