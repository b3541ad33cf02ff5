/*
 * Event data naming a poker table connection that was found.
 */
using System;

namespace JalriVo
{
public class TableConnectionFoundEventArgs :EventArgs
{
    public PokerTableConnection PokerTableConnection;
}
}
