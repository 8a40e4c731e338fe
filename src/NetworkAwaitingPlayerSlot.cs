/*
 * Fills one player slot in the waiting lobby. A named player gets the name, clan and level with
 * the player colors. A null or unnamed player gets the localized awaiting text with the awaiting
 * colors, and the clan and level are hidden.
 */
using UnityEngine;

public class NetworkAwaitingPlayerSlot : MonoBehaviour
{
    public UILabel playerName;
    public UILabel clanName;
    public UILabel playerLVL;
    public UISprite gradient;

    public static Color AWAITING_NAME_COLOR = NGUIText.ParseColor("d85649");
    public static Color PLAYER_NAME_COLOR = NGUIText.ParseColor("ffffff");

    public static Color AWAITING_BG_COLOR = NGUIText.ParseColor("5c0201");
    public static Color PLAYER_BG_COLOR = NGUIText.ParseColor("9d1714");

    public void SetSlot(NetworkPlayer player)
    {
        bool awaitingPlayer = player == null || string.IsNullOrEmpty(player.name);
        // filter every second update, because slot does not change in reality
        if (player != null && playerName.text == player.name)
        {
            return;
        }

        playerName.text = !awaitingPlayer ? player.name : Localization.Get("AWAITING_PLAYER");
        playerName.color = !awaitingPlayer ? PLAYER_NAME_COLOR : AWAITING_NAME_COLOR;

        gradient.color = !awaitingPlayer ? PLAYER_BG_COLOR : AWAITING_BG_COLOR;

        clanName.text = !awaitingPlayer ? player.clanName : string.Empty;
        // Appending string.Empty turns the numeric level into text.
        playerLVL.text = !awaitingPlayer ? player.lvl + string.Empty : string.Empty;

        playerLVL.gameObject.SetActive(!awaitingPlayer);
        clanName.gameObject.SetActive(!awaitingPlayer);
    }
}
