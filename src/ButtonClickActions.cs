using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonClickActions : MonoBehaviour
{
    /// <summary>
    /// Saves the next level under the key that uh_LevelManager reads and loads the gameplay scene.
    /// </summary>
    public void PlaGame()
    {
        PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level", GameUp.cur_level + 1);
        SceneManager.LoadScene("GamePlay");
    }
}
