/*
 * Holds a friend's player name, title and saved item, all set at once by the constructor.
 */
using UnityEngine;


public struct TFriendHelpData
{
    public string PlayerName;
    public string PlayerTitle;
    public TSaveItem mItem;

    public TFriendHelpData(string iPlayerName, string iPlayerTilte, TSaveItem iItem)
    {
        PlayerName = iPlayerName;
        PlayerTitle = iPlayerTilte;
        mItem = iItem;
    }
}
