/*
 * Fills in the game-over popup. It hides every result title, shows one chosen from the two
 * players' chip counts, and writes both counts as the score. When both players are UserPlayer it
 * names the winning color; otherwise it shows win or lose from the user's side, and a tie shows
 * the tied title in both cases. Starting the popup plays the finish sound effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPopupController : MonoBehaviour {

    public GameObject YouWinTitle;
    public GameObject YouLoseTitle;
    public GameObject BlackWinTitle;
    public GameObject WhiteWinTitle;
    public GameObject TiedTitle;
    public GameObject Score;

    // Use this for initialization
    void Start () {
        SoundEffecter.Play(gameObject, "finish");
    }

    private void hideTitle()
    {
        YouWinTitle.SetActive(false);
        YouLoseTitle.SetActive(false);
        BlackWinTitle.SetActive(false);
        WhiteWinTitle.SetActive(false);
        TiedTitle.SetActive(false);
    }

    /// <summary>
    /// Titles are hidden first so only one stays active, and the score is written after the title
    /// whatever the outcome.
    /// </summary>
    public void ViewUpdateTitle(Player playerA, Player playerB)
    {
        this.hideTitle();

        if (playerA is UserPlayer && playerB is UserPlayer)
        {
            this.ViewUpdateColorWin(playerA, playerB);
        }
        else
        {
            this.ViewUpdateWinLose(playerA, playerB);
        }

        this.ViewUpdateScore(playerA, playerB);
    }

    private void ViewUpdateColorWin(Player playerA, Player playerB)
    {
        Player winPlayer = CheckWin(playerA, playerB);

        // A null winner means equal counts, so it falls through to the tied title.
        if (winPlayer != null && winPlayer.GetChipType() == Chip.TYPE.BLACK)
        {
            Debug.Log("Call BlackWinTitle");
            BlackWinTitle.SetActive(true);
        }
        else if (winPlayer != null && winPlayer.GetChipType() == Chip.TYPE.WHITE)
        {
            Debug.Log("Call WhiteWinTitle");
            WhiteWinTitle.SetActive(true);
        }
        else
        {
            Debug.Log("Call TiedTitle");
            TiedTitle.SetActive(true);
        }
    }

    public void ViewUpdateScore(Player playerA, Player playerB)
    {
        // Player A's count is always on the left, for example 36 : 28.
        Score.GetComponent<Text>().text = "" + playerA.GetBoardChipTypeLength() + " : " + playerB.GetBoardChipTypeLength();
    }

    public void ShowWin()
    {
        hideTitle();
        YouWinTitle.SetActive(true);
    }

    public void ShowLose()
    {
        hideTitle();
        YouLoseTitle.SetActive(true);
    }

    private void ViewUpdateWinLose(Player playerA, Player playerB)
    {
        Player winPlayer = CheckWin(playerA, playerB);

        // An is test is false for null, so a tie skips this branch and reaches the null check.
        if (winPlayer is UserPlayer)
        {
            this.ShowWin();
        }
        else if (winPlayer == null)
        {
            this.TiedTitle.SetActive(true);
        }
        else
        {
            this.ShowLose();
        }
    }
    /// <summary>
    /// Compares the two chip counts and returns the player with more, or null on a tie such as 32
    /// against 32. NetworkRuleController also uses it to score networked games.
    /// </summary>
    public Player CheckWin(Player playerA, Player playerB)
    {
        Player resultPlayer = null;
        int playerALength = playerA.GetBoardChipTypeLength();
        int playerBLength = playerB.GetBoardChipTypeLength();
        if (playerALength > playerBLength)
        {
            resultPlayer = playerA;
        }
        else if (playerALength < playerBLength)
        {
            resultPlayer = playerB;
        }
        return resultPlayer;
    }

    // Update is called once per frame
    void Update () {
	
	}
}
