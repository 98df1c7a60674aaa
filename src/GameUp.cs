/*
 * Runs the end-of-level results screen. On Start it reads the saved "GameStatus" from PlayerPrefs
 * and starts either the mission-complete or the game-over coroutine; each pops panels in with a
 * scale tween and counts numbers up on screen. While isBoost is set, Update fills the XP bar. A
 * completed rewarded video raises the counter multiplier through OnRewardedVideoCallBack and
 * doubleReward, and collectReward or Continue then credit GameController with the saved results.
 * Both end in reset, which clears the per-level PlayerPrefs keys, may show a review popup and
 * destroys this object, so each results screen is used once.
 */
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TapjoyUnity;

public class GameUp : MonoBehaviour
{
    public GameObject Title;
    public GameObject ScoreObject;
    public GameObject BonusObject;
    public GameObject RewardPanel;
    public GameObject ContinueBtn;
    public GameObject DoubleRewardBtn;
    public GameController GameC;
    public Text LevelRewardCash; //For reward cash
    public Text LevelRewardGold;
    public Text BonusRewardCash; //For bonus
    public Text XPReward;
    public Text XPNeededTxt;
    public Text LvLTxt;
    public Text ScoreTxt;
    public int cashreward = 0;
    public int goldreward = 0;
    public int bonus = 0;
    public int xp = 0;
    public int score = 0;
    private string series;
    public Image xpBar;
    public GameObject CollectButtton;
    public ParticleSystem LvLParticles;
    public int xpBoost;
    public int targetXp;
    bool isBoost = false;
    public GameObject messageBox;
    public AudioSource audioSource;
    public AudioSource audioSource2;
    public AudioClip LevelTitle;
    public AudioClip hitSound;
    public AudioClip TypeWriteSound;

    /// <summary>
    /// Static, so it is shared by every instance, and each enable adds one to it.
    /// </summary>
    static public int cur_level;
    ButtonClickActions ref_ButtonClickActions;
    void OnEnable()
    {
        cur_level++;
        if (LvLParticles != null)
        {
            LvLParticles.Stop(true);
        }
        if (AdsManager.Instance)
        {
            AdsManager.Instance.SetCanvas();

        }
        // This subscription pairs with the removal in OnDisable, so a screen that is disabled and
        // enabled again does not handle each reward twice.
        if (AdsManager.Instance)
            AdsManager.Instance.OnRewardedVideoCallBack += OnRewardedVideoCallBack;
        // Cached for collectReward, which uses it to start the next level.
        ref_ButtonClickActions = FindObjectOfType<ButtonClickActions>();
        print("sfdsjvgdsfjkgvdf" + cur_level);
    }

    void OnDisable()
    {
        if (AdsManager.Instance)
            AdsManager.Instance.OnRewardedVideoCallBack -= OnRewardedVideoCallBack;
    }

    /// <summary>
    /// Running values shown by the count-up loops. They start at 0, and tempVal is set back to 0
    /// only where the coroutines assign it.
    /// </summary>
    int totalScore = 0, totalBonus = 0, TotalCashReward = 0;
    float tempVal = 0;

    /// <summary>
    /// Hides every panel, then reveals the title, score, bonus, cash reward and the two buttons in
    /// turn. Each starts at double size and tweens to normal scale with easeOutBack. Each count-up
    /// loop takes one step per frame and ends only when the truncated value equals its target.
    /// </summary>
    public IEnumerator ShowMissionComplete(int score, int bonus, int RewardCash)
    {
        Title.SetActive(false);
        ScoreObject.SetActive(false);
        BonusObject.SetActive(false);
        RewardPanel.SetActive(false);
        ContinueBtn.SetActive(false);
        DoubleRewardBtn.SetActive(false);
        yield return new WaitForSeconds(1f);
        audioSource.PlayOneShot(LevelTitle);
        Title.transform.localScale = Vector3.one * 2;
        Title.SetActive(true);
        LeanTween.scale(Title, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);


        audioSource.PlayOneShot(hitSound);
        yield return new WaitForSeconds(0.5f);
        ScoreObject.transform.localScale = Vector3.one * 2;
        ScoreObject.SetActive(true);
        LeanTween.scale(ScoreObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        while (totalScore != score)
        {
            // The typewriter tick plays on the second source and only while the first is idle, so
            // it does not stack on the title and hit sounds.
            if (!audioSource.isPlaying)
            {
                audioSource2.PlayOneShot(TypeWriteSound);
            }
            // Counts up at 700 units per second, so a score of 1400 takes about two seconds.
            tempVal = Mathf.MoveTowards(tempVal, score, 700 * Time.deltaTime);
            totalScore = (int)tempVal;
            ScoreTxt.text = "" + totalScore;
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);

        audioSource.PlayOneShot(hitSound);
        BonusObject.transform.localScale = Vector3.one * 2;
        BonusObject.SetActive(true);
        LeanTween.scale(BonusObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        // Resets the shared accumulator so the bonus counts up from zero instead of from the
        // score.
        tempVal = 0;
        while (totalBonus != bonus)
        {
            if (!audioSource.isPlaying)
            {
                audioSource2.PlayOneShot(TypeWriteSound);
            }
            tempVal = Mathf.MoveTowards(tempVal, bonus, 700 * Time.deltaTime);
            totalBonus = (int)tempVal;
            BonusRewardCash.text = "" + totalBonus;
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);

        audioSource.PlayOneShot(hitSound);
        RewardPanel.transform.localScale = Vector3.one * 2;
        RewardPanel.SetActive(true);
        LeanTween.scale(RewardPanel, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        tempVal = 0;
        while (TotalCashReward != RewardCash)
        {
            if (!audioSource.isPlaying)
            {
                audioSource2.PlayOneShot(TypeWriteSound);
            }
            tempVal = Mathf.MoveTowards(tempVal, RewardCash, 700 * Time.deltaTime);
            TotalCashReward = (int)tempVal;
            LevelRewardCash.text = "" + TotalCashReward;
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        audioSource.PlayOneShot(hitSound);
        ContinueBtn.transform.localScale = Vector3.one * 2;
        ContinueBtn.SetActive(true);
        LeanTween.scale(ContinueBtn, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.5f);
        audioSource.PlayOneShot(hitSound);
        DoubleRewardBtn.transform.localScale = Vector3.one * 2;
        DoubleRewardBtn.SetActive(true);
        LeanTween.scale(DoubleRewardBtn, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(1f);
        // Paces the OnGameComplete call. The first completion stores 1 and calls it; each later
        // completion adds one, and reaching 3 stores 1 again without the call. Traced: 1 (call), 2
        // (call), 3→1 (skip), 2 (call), 3→1 (skip).
        if (!PlayerPrefs.HasKey("RemoveAdsPopUp"))
        {
            PlayerPrefs.SetInt("RemoveAdsPopUp", 1);
            if (AdsManager.Instance)
                AdsManager.Instance.OnGameComplete();
        }
        else
        {
            int num = PlayerPrefs.GetInt("RemoveAdsPopUp");
            num = num + 1;
            PlayerPrefs.SetInt("RemoveAdsPopUp", num);
            if (num >= 3)
            {
                PlayerPrefs.SetInt("RemoveAdsPopUp", 1);
            }
            else
            {
                if (AdsManager.Instance)
                    AdsManager.Instance.OnGameComplete();
            }
        }


        yield return null;
    }

    /// <summary>
    /// Runs the same reveal as ShowMissionComplete but without the reward panel or the
    /// double-reward button. The bonus appears right after the score, with no pause or hit sound,
    /// and OnGameFail is called at the end.
    /// </summary>
    public IEnumerator GameOver(int score, int bonus)
    {

        Title.SetActive(false);
        ScoreObject.SetActive(false);
        BonusObject.SetActive(false);
        ContinueBtn.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        audioSource.PlayOneShot(LevelTitle);
        Title.transform.localScale = Vector3.one * 2;
        Title.SetActive(true);
        LeanTween.scale(Title, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.5f);

        audioSource.PlayOneShot(hitSound);
        ScoreObject.transform.localScale = Vector3.one * 2;
        ScoreObject.SetActive(true);
        LeanTween.scale(ScoreObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        // tempVal is not set to 0 before this loop, so the count starts from the field's current
        // value.
        while (totalScore != score)
        {
            if (!audioSource.isPlaying)
            {
                audioSource2.PlayOneShot(TypeWriteSound);
            }
            tempVal = Mathf.MoveTowards(tempVal, score, 700 * Time.deltaTime);
            totalScore = (int)tempVal;
            ScoreTxt.text = "" + totalScore;
            yield return null;
        }


        BonusObject.transform.localScale = Vector3.one * 2;
        BonusObject.SetActive(true);
        LeanTween.scale(BonusObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        tempVal = 0;
        while (totalBonus != bonus)
        {
            if (!audioSource.isPlaying)
            {
                audioSource2.PlayOneShot(TypeWriteSound);
            }
            tempVal = Mathf.MoveTowards(tempVal, bonus, 700 * Time.deltaTime);
            totalBonus = (int)tempVal;
            BonusRewardCash.text = "" + totalBonus;
            yield return null;
        }
        yield return new WaitForSeconds(0.2f);
        audioSource.PlayOneShot(hitSound);
        ContinueBtn.transform.localScale = Vector3.one * 2;
        ContinueBtn.SetActive(true);
        LeanTween.scale(ContinueBtn, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(1f);
        if (AdsManager.Instance)
            AdsManager.Instance.OnGameFail();

        yield return null;
    }

    void Start()
    {
        // Seeds the review keys once so that reset can compare them on later screens.
        if (!PlayerPrefs.HasKey("Review"))
        {
            PlayerPrefs.SetString("Review", "NotDone");
        }
        if (!PlayerPrefs.HasKey("ReviewCount"))
        {
            PlayerPrefs.SetInt("ReviewCount", 0);
        }
        GameC = FindObjectOfType<GameController>();
        // GameStatus picks the flow. With any other value, or with none, no coroutine starts and
        // only ReviewCount changes.
        if (PlayerPrefs.GetString("GameStatus").Equals("GameUp"))
        {
            StartCoroutine(ShowMissionComplete(PlayerPrefs.GetInt("PlayerGameScore"), PlayerPrefs.GetInt("LevelBonus"), PlayerPrefs.GetInt("CashReward")));
            // XP is credited to GameController right away. The bar animation in Update only
            // displays it and stops at targetXp or at the level target.
            GameC.UpdateXP(PlayerPrefs.GetInt("XpReward"));
            isBoost = true;
            targetXp = PlayerPrefs.GetInt("XpReward");
            XPNeededTxt.text = PlayerPrefs.GetInt("XpReward") + "/" + GameC.nextTargetXp;
            CollectButtton.SetActive(false);
        }
        else if (PlayerPrefs.GetString("GameStatus").Equals("GameOver"))
        {
            // Fills in the final values first; the coroutine then counts them up again while the
            // panels are revealed.
            BonusRewardCash.text = "" + PlayerPrefs.GetInt("LevelBonus");
            ScoreTxt.text = "" + PlayerPrefs.GetInt("PlayerGameScore");
            StartCoroutine(GameOver(PlayerPrefs.GetInt("PlayerGameScore"), PlayerPrefs.GetInt("LevelBonus")));
        }
        // Counts every results screen. Once the count passes 2, reset shows the review popup.
        PlayerPrefs.SetInt("ReviewCount", PlayerPrefs.GetInt("ReviewCount") + 1);
    }

    void Update()
    {
        // timer is never set back, so after the first half second xpBoost rises by one every
        // frame. Example: with nextTargetXp 100, an xpBoost of 50 fills the bar to 0.5.
        if (isBoost)
        {
            timer += Time.deltaTime;
            if (timer >= 0.5f)
            {
                xpBoost++;
                xpBar.fillAmount = (xpBoost * 1f) / GameC.nextTargetXp;
                XPReward.text = "LvL " + GameC.currentLvl;
                XPNeededTxt.text = xpBoost + "/" + GameC.nextTargetXp;
                // Reaching the level target stops the fill, plays the particles and shows the
                // collect button.
                if (xpBoost >= GameC.nextTargetXp)
                {
                    xpBar.fillAmount = 1f;
                    isBoost = false;
                    LvLParticles.Play(true);
                    XPReward.text = "LvL " + GameC.currentLvl;
                    CollectButtton.SetActive(true);
                }
                // Clamps to the earned XP and shows the collect button.
                if (xpBoost >= targetXp)
                {
                    xpBoost = targetXp;
                    isBoost = false;
                    CollectButtton.SetActive(true);
                }
            }
        }
    }
    float timer = 0;
    /// <summary>
    /// Reward multiplier. It is 1 by default, and each completed rewarded video raises it by one in
    /// doubleReward.
    /// </summary>
    int counter = 1;
    /// <summary>
    /// Credits cash, gold and score multiplied by counter; for example, a CashReward of 200 after
    /// one completed video credits 400. The scene choice runs after reset, and because Unity's
    /// Destroy takes effect at the end of the frame, the rest of this method still runs.
    /// </summary>
    public void collectReward()
    {
        GameC.UpdateCash(PlayerPrefs.GetInt("CashReward") * counter);
        GameC.UpdateGold(PlayerPrefs.GetInt("GoldReward") * counter);
        GameC.UpdateScore(PlayerPrefs.GetInt("PlayerGameScore") * counter);
        GamePlayController.isOver = false;
        reset();
        // At currentLevel 9 the main menu loads instead of the next level.
        if (uh_LevelManager.Instance.currentLevel == 9)
        {
            SceneManager.LoadScene("MainMenuNew");
            print("MainMenuNew");
        }
        else
        {
			ref_ButtonClickActions.PlaGame();
        }
    }


    /// <summary>
    /// Handles the three ad outcomes by their message text. Only "completed" raises counter and
    /// rewrites the four reward texts with the new multiple.
    /// </summary>
    public void doubleReward(string msg)
    {
        messageBox.SetActive(true);
        if (msg.Equals("failed"))
        {
            messageBox.GetComponent<MessageBoxSady>().UpdateMessage("failed! Video is not avilable.");
        }
        else if (msg.Equals("completed"))
        {
            messageBox.GetComponent<MessageBoxSady>().UpdateMessage("congrats! reward has been doubled.");
            counter += 1;
            LevelRewardCash.text = (PlayerPrefs.GetInt("CashReward") * counter).ToString();
            LevelRewardGold.text = (PlayerPrefs.GetInt("GoldReward") * counter).ToString();
            BonusRewardCash.text = (PlayerPrefs.GetInt("LevelBonus") * counter).ToString();
            ScoreTxt.text = (PlayerPrefs.GetInt("PlayerGameScore") * counter).ToString();
        }
        else if (msg.Equals("incomplete"))
        {
            messageBox.GetComponent<MessageBoxSady>().UpdateMessage("Interupted! reward can't be doubled");
        }
    }

    public void doublerewardBtn()
    {
        // Shows the ad only when AdsManager exists and Appodeal reports a loaded rewarded video;
        // otherwise it reports failure at once.
        if (AdsManager.Instance && Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            // OnRewardedVideoCallBack matches the "doubleReward" tag, so rewards carrying other
            // tags are ignored here.
            AdsManager.Instance.ShowRewardedVideo(100, "doubleReward");
        }
        else
        {
            doubleReward("failed");
        }

    }

    void OnRewardedVideoCallBack(int _valueOfReward, string _rewardAmountType)
    {
        if (_rewardAmountType.Equals("doubleReward"))
        {
            doubleReward("completed");
        }
    }

    /// <summary>
    /// Game-over exit: credits the level bonus as cash, plus the score, with no multiplier.
    /// </summary>
    public void Continue()
    {
        GameC.UpdateCash(PlayerPrefs.GetInt("LevelBonus"));
        GameC.UpdateScore(PlayerPrefs.GetInt("PlayerGameScore"));
        GamePlayController.isOver = false;
        reset();

    }

    /// <summary>
    /// Ends the screen. It broadcasts UpdateRecords while the result keys still exist, then deletes
    /// them so a later Start finds no GameStatus, then destroys the object. Example: with Review
    /// still "NotDone" and ReviewCount at 3, it instantiates the popup and sets the count back to
    /// 0.
    /// </summary>
    void reset()
    {

        updateAchAndTasks();
        PlayerPrefs.DeleteKey("CashReward");
        PlayerPrefs.DeleteKey("GoldReward");
        PlayerPrefs.DeleteKey("LevelBonus");
        PlayerPrefs.DeleteKey("GameStatus");
        PlayerPrefs.DeleteKey("XpReward");
        PlayerPrefs.DeleteKey("PlayerGameScore");
        if (PlayerPrefs.GetString("Review") == "NotDone" && PlayerPrefs.GetInt("ReviewCount") > 2)
        {
            Instantiate(GameC.popup);
            PlayerPrefs.SetInt("ReviewCount", 0);
        }
        Destroy(this.gameObject);
    }

    void updateAchAndTasks()
    {
        // BroadcastMessage calls UpdateRecords on the components of GameController's object and
        // all its children.
        GameC.gameObject.BroadcastMessage("UpdateRecords");
    }



}
