using CalsaLia.PokerMasterCore.Services;

using System.Collections.Generic;

namespace ZenreVex.PokerMaster
{
  /// <summary>
  ///   Класс. Проверка дубликатов столов PokerMaster.
  /// </summary>
  public class PokerMasterDuplicateTableChecker
  {
    #region Fields

    /// <summary>
    /// Keyed by a long; the field is public and starts out null.
    /// </summary>
    public Dictionary<long, SourceDestination> _cache;

    #endregion
  }
}
