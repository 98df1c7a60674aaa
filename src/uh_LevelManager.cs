/*
 * Runs one level as a sequence of enemy waves. On Awake it reads the saved level index and places
 * the player object at that level's start point. When the gun selection event fires, it counts the
 * waves and enemies, then shows the level and its first wave. Each death reported to EnemyDie
 * lowers the counters: an empty wave starts the next wave half a second later, and the last death
 * tells the gameplay controller the level is complete. The grenade count is set from the level
 * index and written to the UI every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class uh_LevelManager : MonoBehaviour
{

    /// <summary>
    /// Only the first Awake assigns this; later instances leave it unchanged.
    /// </summary>
    public static uh_LevelManager Instance;
    
    public DemoScript offScreenIndicatorDemo;	


    public GameObject playerObject;
    public int currentLevel;
    private GameObject emptyPosition;

    public bool isToActiveThis;

    public PlayerWeapons playerWeapons;
    [System.Serializable]
    public class Levels
    {
        public string LevelName;
        public LevelSteps Level;
    }
    [System.Serializable]
    public class LevelSteps
    {
        public GameObject CurrentLevel;
        public Transform PlayerStartingPoint;//Get Empty Game Object
        /// <summary>
        /// Each entry is one wave group, and its child count is that wave's number of enemies.
        /// </summary>
        public GameObject[] Enemies;
        [Header("Player Can Move in Give Wave or not..!! Zero for Stay 1 for Move to Next Point")]

        public int[] PlayerCanMove;
        public Transform[] PlayerPosition;//Get Empty Game Object
    }    

    public Levels[] TotalLevel;


    public GameObject Player;


    public InputControl ref_InputControl;
    public int CurrentStep;
    public int totalLevelStep;
    /// <summary>
    /// Enemies still alive in the active wave. StartNextStep adds the next wave's count to this
    /// value instead of replacing it.
    /// </summary>
    public int TotalEnemyForCurrentStep;
    public int totalEnemy;
    public int totalEnemyDie;
    private int enemyLeft;

    public GamePlayController ref_GamePlayController;
    public GunSelectionScript ref_GunSelectionScript;

    /// <summary>
    /// Static, so every instance shares the value and it outlives this object.
    /// </summary>
    public static int gernades;
    public Text gernade_text;

    void Awake()
    {
        
        // This is the same object, not a copy, so positioning emptyPosition moves playerObject.
        emptyPosition = playerObject;

        if (!Instance)
        {
            Instance = this;
        }

        if (ref_GamePlayController == null)
        {
            ref_GamePlayController = FindObjectOfType<GamePlayController>();
        }

        if (ref_GunSelectionScript == null)
        {
            ref_GunSelectionScript = FindObjectOfType<GunSelectionScript>();
        }

        isToActiveThis = false;

        // The saved value is one-based and keyed by the season and series strings; a stored 3
        // selects TotalLevel[2].
        currentLevel = PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") - 1;
        print("Level Number"+currentLevel);
        emptyPosition.transform.position = TotalLevel[currentLevel].Level.PlayerStartingPoint.position;
        emptyPosition.transform.localRotation = TotalLevel[currentLevel].Level.PlayerStartingPoint.localRotation;
    }

    void OnEnable()
    {
        SetGernaedesValues();
        // Level setup runs on this event rather than in Start, and OnDisable removes the same
        // handler.
        ref_GunSelectionScript.GunSelectionClicked += SetInitialReference;
    }
    void OnDisable()
    {
        ref_GunSelectionScript.GunSelectionClicked -= SetInitialReference;
    }

    void SetGernaedesValues()
    {
        // Indices 0 to 4 give 2 grenades and 5 to 9 give 4; any other index leaves the static
        // value as it was.
        if(currentLevel >= 0 && currentLevel <= 4)
        {
            gernades = 2;
        }
        else if(currentLevel >= 5 && currentLevel <= 9)
        {
            gernades = 4;
        }
    }
    public void GernadesValues()
    {
        gernade_text.text = gernades.ToString();
    }

    /// <summary>
    /// The counters are reset first, so running this again recounts the level from zero.
    /// </summary>
    void SetInitialReference()
    {

        FPSPlayer.Instance.emp = emptyPosition;

        totalEnemyDie = 0;
        totalLevelStep = 0;
        totalEnemy = 0;
        CurrentStep = 0;
        GameUp.cur_level = currentLevel;
        print("Cureent level="+currentLevel);
        foreach (GameObject enemy in TotalLevel[currentLevel].Level.Enemies)
        {
            enemy.SetActive(false);//Disable All Enemies
            // After the loop, totalLevelStep equals the number of wave groups.
            totalLevelStep++;
        }

        for (int i = 0; i < TotalLevel[currentLevel].Level.Enemies.Length; i++)
        {           
            // For example, wave groups with 3, 4 and 2 children give a totalEnemy of 9.
            totalEnemy += TotalLevel[currentLevel].Level.Enemies[i].transform.childCount;           
        }

        print("total Enemies"+totalEnemy);

        TotalEnemyForCurrentStep = TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.childCount;

        TotalLevel[currentLevel].Level.CurrentLevel.SetActive(true);

        TotalLevel[currentLevel].Level.Enemies[CurrentStep].SetActive(true);

        print("total Steps"+TotalLevel[currentLevel].Level.CurrentLevel);

        if (TotalLevel[currentLevel].Level.PlayerCanMove[CurrentStep] == 1)
        {
            // The agent is enabled at once, but the destination is only set three seconds later,
            // in WaitForWeaponToLoad.
            Player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        }
        enemyLeft = totalEnemy;
        ref_GamePlayController.UpdatePressText(enemyLeft);

        Invoke("WaitForWeaponToLoad", 3);

        // FindObjectsOfType skips inactive objects, so only enemies in the first wave and other
        // active enemies are registered here.
        TerroristController[] EnemyArray = FindObjectsOfType(typeof(TerroristController)) as TerroristController[];
        if (EnemyArray != null)
        {
            foreach (TerroristController enemyScript in EnemyArray)
            {
                offScreenIndicatorDemo.AddTargetEnemy(enemyScript.gameObject);
            }
        }
    }

    public void WaitForWeaponToLoad()
    {
        if (TotalLevel[currentLevel].Level.PlayerCanMove[CurrentStep] == 1)
        {
            ref_InputControl.SetPlayerDest(TotalLevel[currentLevel].Level.PlayerPosition[CurrentStep]);
        }
    }
    public void AlertEnemeies()
    {
        TerroristController[] EnemyArray = FindObjectsOfType(typeof(TerroristController)) as TerroristController[];
        foreach (TerroristController enemyScript in EnemyArray)
        {
            enemyScript.getAlert();
        }
    }




    public void EnemyDie()
    {
        totalEnemyDie += 1;
        enemyLeft -= 1;
        ref_GamePlayController.UpdatePressText(enemyLeft);

        // This check runs before the wave counter, so the final death completes the level without
        // starting another wave.
        if (totalEnemyDie >= totalEnemy)
        {
            ref_GamePlayController.UpdatePressText(0);
            ref_GamePlayController.LevelCompleted();
        }
        else
        {
            TotalEnemyForCurrentStep -= 1;
            if (TotalEnemyForCurrentStep == 0)
            {
                // Cancelling first keeps at most one StartNextStep pending.
                CancelInvoke("StartNextStep");
                Invoke("StartNextStep", 0.5f);
            }
        }
    }
    public void RemoveEnemy(GameObject enemy)
    {
        offScreenIndicatorDemo.RemoveTargetEnemy(enemy);
    }

    void Update()
    {
        GernadesValues();

        // The N key advances the wave without touching the counters, so enemies left in the
        // skipped wave stay in TotalEnemyForCurrentStep.
        if (Input.GetKeyDown(KeyCode.N))
        {
            print("StartNext");
            StartNextStep();
        }
    }
    public void StartNextStep()
    {
        CurrentStep += 1;

        // Once past the last wave, only the indicator registration below runs.
        if (CurrentStep < totalLevelStep)
        {


            // After a normal clear the counter is 0, so it becomes the new wave's count, for
            // example 4.
            TotalEnemyForCurrentStep += TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.childCount;
            TotalLevel[currentLevel].Level.Enemies[CurrentStep].SetActive(true);
            if(TotalLevel[currentLevel].Level.PlayerCanMove[CurrentStep]==1)
            {
                Player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled=true;
                ref_InputControl.SetPlayerDest(TotalLevel[currentLevel].Level.PlayerPosition[CurrentStep]);
            }



            // Enemies in the new wave are alerted two seconds after they appear.
            Invoke("AlertEnemeies", 2);
        }
        // Every active enemy is passed again, including ones registered earlier.
        TerroristController[] EnemyArray = FindObjectsOfType(typeof(TerroristController)) as TerroristController[];
        if (EnemyArray != null)
        {
            foreach (TerroristController enemyScript in EnemyArray)
            {
                offScreenIndicatorDemo.AddTargetEnemy(enemyScript.gameObject);
            }
        }
    }

}
