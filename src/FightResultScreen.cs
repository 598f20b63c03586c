/*
 * Settles a finished fight and shows its outcome. CalculateResults takes the loss from the
 * winner's level and surviving entries, applies it to the loser, moves both win streaks and pays
 * streak money. When animating, it then fills the result panel through ShowUI. The loss is signed:
 * a positive value means the right player lost health, a negative one means the left did.
 */
using UnityEngine;
using UnityEngine.UI;

public class FightResultScreen : MonoBehaviour
{
    [Header("Sprites")]
    public Sprite winStreakIcon;
    public Sprite loseStreakIcon;

    [Header("General")]
    public GameObject winScreen;
    public Text resLeftName;
    public Text resLeftHealth;
    [Header("Health")]
    public Image resLeftHealthIcon;
    public Image resRightHealthIcon;
    public Text resRightName;
    public Text resRightHealth;
    [Header("Streak")]
    public Text resLeftStreakCount;
    public Image resLeftStreakIcon;
    public Text resLeftStreakMoney;
    public Text resRightStreakCount;
    public Image resRightStreakIcon;
    public Text resRightStreakMoney;

    public void Hide()
    {
        winScreen.SetActive(false);
    }

    public void CalculateResults(Player playerLeft, Player playerRight, bool leftWon, Deck<IShuffleable> survivors, bool animate)
    {
        int loss = leftWon ? CalculateLoss(survivors, playerLeft) : -CalculateLoss(survivors, playerRight);
        if (leftWon)
        {
            playerRight.ChangeHealth(-loss);
            playerLeft.ChangeWinStreak(1);
            playerRight.ChangeWinStreak(-1);
        }
        else
        {
            playerLeft.ChangeHealth(loss);
            playerLeft.ChangeWinStreak(-1);
            playerRight.ChangeWinStreak(1);
        }

        // Money is paid after the streak changes above, so the payout reads the updated streak.
        playerLeft.ChangeMoney(GetStreakMoney(playerLeft));
        playerRight.ChangeMoney(GetStreakMoney(playerRight));

        if (animate)
        {
            ShowUI(playerLeft, playerRight, loss);
        }
    }
    /// <summary>
    /// Adds the winner's level minus one to (cost + 2 × level) / 2, in integer division, for each
    /// entry whose exact type is Card, and halves the total when the winner has no health left.
    /// Example: a level 3 winner with one cost 3, level 2 card gives 2 + 7/2 = 5, or 2 if its
    /// health is at or below zero.
    /// </summary>
    int CalculateLoss(Deck<IShuffleable> winnerShuffle, Player winner)
    {
        int loss = 0;
        loss += winner.level - 1;
        for (int i = 0; i < winnerShuffle.cards.Count; i++)
        {
            if (winnerShuffle.cards[i].GetType() == typeof(Card))
            {
                Card card = (Card)winnerShuffle.cards[i];
                loss += (card.data.cost + card.level * 2) / 2;
            }
        }
        if (winner.health <= 0)
        {
            loss /= 2;
        }
        return loss;
    }

    /// <summary>
    /// A positive streak pays 1, and a streak of -n pays n - 1. So -1 pays 0, -4 pays 3, and zero
    /// pays 0 through the Max.
    /// </summary>
    int GetStreakMoney(Player player)
    {
        if (player.winStreak > 0)
        {
            return 1;
        }
        return Mathf.Max(0, -(player.winStreak) - 1);
    }

    void ShowUI(Player playerLeft, Player playerRight, int damage)
    {
        resLeftName.text = playerLeft.playerName;
        resRightName.text = playerRight.playerName;

        resLeftHealth.text = "";
        resLeftHealthIcon.enabled = false;
        resRightHealth.text = "";
        resRightHealthIcon.enabled = false;
        

        resLeftStreakCount.text = Mathf.Abs(playerLeft.winStreak).ToString();
        resLeftStreakIcon.sprite = playerLeft.winStreak > 0 ? winStreakIcon : loseStreakIcon;
        resLeftStreakMoney.text = "+ " + GetStreakMoney(playerLeft);

        resRightStreakCount.text = Mathf.Abs(playerRight.winStreak).ToString();
        resRightStreakIcon.sprite = playerRight.winStreak > 0 ? winStreakIcon : loseStreakIcon;
        resRightStreakMoney.text = "+ " + GetStreakMoney(playerRight);

        // A positive value means the right player lost; otherwise the value is negated and shown
        // against the left.
        if (damage > 0)
        {
            Debug.Log("Right lost " + damage);
            resRightHealth.text = "- " + damage;
            resRightHealthIcon.enabled = true;
        }
        else
        {
            damage = -damage;
            Debug.Log("Left lost " + damage);
            resLeftHealth.text = "- " + damage;
            resLeftHealthIcon.enabled = true;
        }
        winScreen.SetActive(true);
    }
}
