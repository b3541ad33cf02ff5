using System.Collections.Generic;
using System.Windows;

namespace Common
{
    /// <summary> A tree node that can be expanded. </summary>
    public interface IExpandable
    {
        bool IsExpanded { get; }
    }

    /// <summary> Server and database name that ConnectionProvider opens connections to. </summary>
    public interface IConnectionProvider
    {
        ServerConnection ServerConnection { get; }

        string DatabaseName { get; }
    }

    public interface IConverter<TIn, TOut>
    {
        TOut Convert(TIn obj);
    }

    /// <summary> Told by DoubleClickHelper when its element is double clicked. </summary>
    public interface IDoubleClickObserver
    {
        void OnDoubleClick();
    }

    /// <summary> Where an expander's open state is kept (see ExpanderStateSaver). </summary>
    public interface IExpanderStateConfig
    {
        bool IsExpanded { get; set; }

        void Save();
    }

    public interface IFileDialogs
    {
        /// <returns> The chosen folder, or null. </returns>
        string ChooseDirectory(string initialDirectory = null);

        /// <returns> The chosen files; null on cancel. </returns>
        List<string> ChooseFiles(bool multiSelect = true, string filter = null);

        /// <returns> The chosen file name, or null. </returns>
        string ChooseFileToSave(string defDir, string extension = null);
    }

    /// <summary> Told by GCNotifier when a full garbage collection approaches and completes. </summary>
    public interface IGCNotifierObserver
    {
        void OnFullGCApproach();

        void OnFullGCCompleted();
    }

    /// <summary> Loads the value for a key of a KeyValueCache. </summary>
    public interface IItemLoader<TKey, TValue>
    {
        TValue LoadItem(TKey key);
    }

    /// <summary> The storage behind a KeyValueRepository. </summary>
    public interface IKeyValueRepositorySaveLoad<TKey, TValue>
    {
        void Save(TKey key, TValue value);

        List<TValue> LoadAll();
    }

    /// <summary> Decides from the memory figures (in MB) whether the limit is reached. </summary>
    public interface IMemoryLimitReachedPolicy
    {
        bool IsOutOfMemoryLimit(float availableMemoryMb, float usedMemoryMb);
    }

    public interface IMessageDialogService
    {
        MessageBoxResult ShowYesNoCancelDialog(string msg, bool isWarning = false);

        void ShowOkDialog(string msg);
    }

    /// <summary> A wrapper that may stand for no value. </summary>
    public interface INullable
    {
        bool IsNull { get; }
    }

    public interface IParentWindowClosingObserver
    {
        void OnParentWindowClosing();
    }

    public interface IParentWindowLoadedObserver
    {
        void OnParentWindowLoaded();
    }

    /// <summary> The events EventToCommand can turn into a command. </summary>
    public enum EventToCommandEventTypes
    {
        MouseEnter,
        MouseLeftButtonDown,
        MouseLeave,
        LostFocus
    }

    /// <summary> How MovingHelper keeps a moved element's margin in bounds. </summary>
    public enum MarginRestrictionTypes
    {
        None,
        // Left and top margins are kept from going below zero.
        LeftTop
    }
}
