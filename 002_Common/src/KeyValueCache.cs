/*
 * Provides a lock-guarded in-memory cache that loads missing values on demand through a delegate
 * or an IItemLoader, plus a file-backed repository that saves each value to its own file and reads
 * back every file with the configured extension. GetItem is the loading path: it checks
 * CachedItems, calls LoadItem on a miss and stores only non-default results. The other cache
 * methods only read or change CachedItems, each under the same lock.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;

namespace Common
{
  public class KeyValueCache<TKey, TValue>
  {
    /// <summary> Value can be null and it will not be cached if null. </summary>
    private System.Func<TKey, TValue> loadItemFunc;

    private IItemLoader<TKey, TValue> itemsLoader;

    /// <summary>
    /// All access to the items should be locked.
    /// </summary>
    public Dictionary<TKey, TValue> CachedItems;

    /// <summary>
    /// Setting the loader also replaces loadItemFunc, so later loads go through the new loader.
    /// </summary>
    protected IItemLoader<TKey, TValue> ItemsLoader
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return itemsLoader;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        itemsLoader   = value;
        loadItemFunc = value.LoadItem;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public KeyValueCache(IItemLoader<TKey, TValue> itemsLoader)
    {
      CachedItems = new Dictionary<TKey, TValue>();
      ItemsLoader = itemsLoader;
      loadItemFunc = itemsLoader.LoadItem;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public KeyValueCache(System.Func<TKey, TValue> loadItemFunc)
    {
      CachedItems = new Dictionary<TKey, TValue>();
      this.loadItemFunc = loadItemFunc;
    }

    /// <summary>
    /// Looks only at what is already cached; a miss returns default and never triggers a load.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TValue FindItem(TKey key)
    {
      lock (CachedItems)
      {
        TValue value;
        CachedItems.TryGetValue(key, out value);
        return value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual TValue GetItem(TKey key)
    {
      // Loading runs inside the lock, so concurrent callers wait for one load and the same key is
      // not loaded twice at once.
      lock (CachedItems)
      {
        TValue value;
        if (CachedItems.TryGetValue(key, out value))
          return value;

        value = LoadItem(key);
        // A null or default result is not cached, so that key is loaded again on every call.
        if (!Equals(value, default(TValue)))
          CachedItems.Add(key, value);
        return value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual TValue LoadItem(TKey key)
    {
      return loadItemFunc(key);
    }

    /// <summary>
    /// Use only for cached objects which are not updated by anyone else but from the cache.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddToCache(TKey key, TValue value)
    {
      lock (CachedItems)
      {
        // Dictionary.Add throws if the key is already cached.
        CachedItems.Add(key, value);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveFromCache(TKey key)
    {
      lock (CachedItems)
      {
        CachedItems.RemoveIfExists(key);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsCached(TKey key)
    {
      lock (CachedItems)
      {
        return CachedItems.ContainsKey(key);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear()
    {
      lock (CachedItems)
      {
        CachedItems.Clear();
      }
    }
  }

  /// <summary>
  /// Use TryCatchReferenceHandler for all TValue fields which are or contain objects like Color. 
  /// </summary>
  public class KeyValueRepositorSaveLoad<TKey, TValue> : IKeyValueRepositorySaveLoad<TKey, TValue> where TValue : class
  {
    private readonly string dir;
    private          string extension;
    private readonly ISaveLoadObjectService saveLoad;

    /// <summary> Should evaluate filename parts like dates or ObjectType. Don't include extension here. </summary>
    private readonly System.Func<TKey, string> getFileName;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public KeyValueRepositorSaveLoad(string dir, string extension, ISaveLoadObjectService saveLoad, System.Func<TKey, string> getFileName)
    {
      this.dir         = dir;
      this.extension   = extension;
      this.saveLoad    = saveLoad;
      this.getFileName = getFileName;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Save(TKey key, TValue value)
    {
      // The directory is created first so saving into a new location works.
      DirectoryHelper.CreateIfNotExists(dir);
      saveLoad.SaveObject(this.GetPath(key, value), value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<TValue> LoadAll()
    {
      DirectoryHelper.CreateIfNotExists(dir);
      List<TValue> result = new List<TValue>();
      // Only files ending in the extension are read, e.g. "*.xml" for ".xml"; files that load as
      // null are skipped.
      foreach (string file in System.IO.Directory.GetFiles(dir, "*" + extension))
      {
        TValue def = saveLoad.LoadObject<TValue>(file);
        if (def != null)
          result.Add(def);
      }

      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetPath(TKey key, TValue value)
    {
      // Example: dir C:\Data, file name "a" and extension ".xml" give C:\Data\a.xml; the name from
      // getFileName passes through ReplaceRestrictedCharsInFileName first.
      return dir + '\\' + (getFileName(key)).ReplaceRestrictedCharsInFileName() + extension;
    }
  }
}
