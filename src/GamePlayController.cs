using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay HUD: shows the enemies left and, when the level is complete, saves what the results
/// screen reads and opens it.
/// </summary>
public class GamePlayController : MonoBehaviour
{
    public static bool isOver;

    public Text enemyLeftText;
    public GameObject gameUp;
    public int pointsPerEnemy = 100;
    public int levelBonus = 200;
    public int cashReward = 300;
    public int goldReward = 20;
    public int xpReward = 50;

    public void UpdatePressText(int enemyLeft)
    {
        enemyLeftText.text = enemyLeft.ToString();
    }

    public void LevelCompleted()
    {
        isOver = true;
        PlayerPrefs.SetString("GameStatus", "GameUp");
        PlayerPrefs.SetInt("PlayerGameScore", uh_LevelManager.Instance.totalEnemyDie * pointsPerEnemy);
        PlayerPrefs.SetInt("LevelBonus", levelBonus);
        PlayerPrefs.SetInt("CashReward", cashReward);
        PlayerPrefs.SetInt("GoldReward", goldReward);
        PlayerPrefs.SetInt("XpReward", xpReward);
        gameUp.SetActive(true);
    }
}
