using UnityEngine;

/// <summary>
/// Keeps the player's saved totals: cash, gold, score and XP, and the player level that the XP reaches.
/// </summary>
public class GameController : MonoBehaviour
{
    public GameObject popup;
    public int currentLvl;
    public int nextTargetXp;
    public int xpStep = 100;

    void Awake()
    {
        currentLvl = PlayerPrefs.GetInt("PlayerLevel", 1);
        nextTargetXp = currentLvl * xpStep;
    }

    public void UpdateCash(int amount)
    {
        Add("Cash", amount);
    }

    public void UpdateGold(int amount)
    {
        Add("Gold", amount);
    }

    public void UpdateScore(int amount)
    {
        Add("Score", amount);
    }

    /// <summary>
    /// The player level goes up each time the total XP reaches the target, which then rises by a step.
    /// </summary>
    public void UpdateXP(int amount)
    {
        Add("XP", amount);
        while (PlayerPrefs.GetInt("XP") >= nextTargetXp)
        {
            currentLvl++;
            nextTargetXp += xpStep;
        }
        PlayerPrefs.SetInt("PlayerLevel", currentLvl);
    }

    void Add(string key, int amount)
    {
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amount);
    }
}
