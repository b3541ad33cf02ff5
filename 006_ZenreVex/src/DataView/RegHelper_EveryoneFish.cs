/*
 * Implements IRegHelper with both IsReg overloads always returning false, whatever nickname, room,
 * alias id or game type is passed.
 */
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView;

public class RegHelper_EveryoneFish : IRegHelper {

    public bool IsReg(string nickname, Poker.Rooms room, GameTypeOption gameType) {
        return false;
    }

    public bool IsReg(int aliasId, GameTypeOption gameTypeOption) {
        return false;
    }
}
