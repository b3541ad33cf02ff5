/*
 * Keeps values in memory under a key derived from each value and persists them through an
 * IKeyValueRepositorySaveLoad. Save updates the dictionary, writes the value and then publishes
 * ObjectSaved; LoadAll replaces the whole dictionary with what the store returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Common.CompositeEvents;

namespace Common
{
  public class KeyValueRepository<TKey, TValue>
  {
    /// <summary>
    /// Use only if data is not updated by anyone else but service.
    /// </summary>
    public Dictionary<TKey, TValue> Values;
    private readonly IKeyValueRepositorySaveLoad<TKey, TValue> saveLoad;
    /// <summary> Used for Save and tells which key should be used for the value.</summary>
    private readonly System.Func<TValue, TKey> keyFromValueFunc;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public KeyValueRepository(IKeyValueRepositorySaveLoad<TKey,TValue> saveLoad, System.Func<TValue, TKey> keyFromValueFunc)
    {
      this.saveLoad     = saveLoad;
      this.keyFromValueFunc = keyFromValueFunc;
      Values            = new Dictionary<TKey, TValue>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(TKey key, TValue value)
    {
      Values.AddOrSet(key, value);
    }

    /// <summary> Quick get for specified key. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TValue Get(TKey key)
    {
      return Values.GetValue(key);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Save(TValue value)
    {
      // The key comes from the value itself, so saving a changed value with the same key replaces
      // the old entry.
      TKey key = keyFromValueFunc(value);
      if(!Values.ContainsKey(key))
        Values.Add(key, value);
      Values[key] = value;
      saveLoad.Save(key, value);
      // The event is published after the write, so subscribers see a value that is already stored.
      Workflow.EventAggregator.GetEvent<ObjectSaved<TValue>>().Publish(value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadAll()
    {
      Stopwatch timer = Stopwatch.StartNew();
      // Clearing first drops entries that are no longer stored; values from the store that share a
      // key go through AddIfNotExists.
      Values.Clear();
      saveLoad.LoadAll().ForEach(x => Values.AddIfNotExists(keyFromValueFunc(x), x));
      timer.Stop();
      Logger.Main.LogMessage("{0} repository loaded {1} entities for time = {2}ms", GetType(), Values.Count, timer.ElapsedMilliseconds);
    }
  }
}
