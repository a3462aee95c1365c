/*
 * The scene's entry component. Awake registers the singleton, starts the services only once per
 * process through the static FirstInit flag, which survives scene reloads, and creates the
 * GameManager. Start either plays a debug level stored in PlayerPrefs, or loads saved progress,
 * sets up analytics, builds the level map and goes to level 0 or to the map. Update passes frame
 * time to the GameManager, and progress is saved on pause and on quit.
 */
using Assets.Scripts.Framework.Services.UserService;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BOX {
    /// <summary>
    /// Oyunun main classı oyuna ilk başlandığında ilk çağrılan
    /// level selectiona giden leveli açan leveli restart eden 
    /// fonksiyonların tutulduğu fonksiyon (LoadLevel fonksiyonu
    /// id parametresiyle çağrıldığında ilgili leveli açar)
    /// </summary>
    public class Main : MonoBehaviour {
        public static Main instance;

        public static bool DebugMode;

        LevelSelect levelSelect;
        GameManager gameManager;

        private static bool FirstInit = true; // sured to prevent firing Awake method then sceneload

        void Awake() {

            if (instance == null) {
                instance = this;
            }
            else if (instance != this) {
                // Destroy(this) removes only this component from its object.
                Destroy(this);
            }

            if(FirstInit) {
                GameServices.Initialize();
                AdjustAdapter.Start();
                FirstInit = false;
            }

            gameManager = new GameManager();
        }

        void Start() {
            QualitySettings.antiAliasing = 4;

            // The debug path skips LoadGame, analytics and building the LevelSelect, so
            // GetLevelSelect returns null in debug mode.
            if (PlayerPrefs.HasKey("DebugMode") && PlayerPrefs.GetInt("DebugMode") == 1) {
                DebugMode = true;
                gameManager.LoadLevel(JsonConvert.DeserializeObject<Board>(PlayerPrefs.GetString("DebugLevelData")));
                UIManager.instance.GameStarted();
                return;
            }

            PersistenceUtil.LoadGame();

            InitAnalytics();

            levelSelect = new LevelSelect();

            GameInit();
        }

        public void GameInit() {
            // An unlockedLevel of 0 means there is no progress yet, so the tutorial level opens
            // instead of the map.
            if (PersistenceUtil.unlockedLevel == 0) {
                LoadLevel(0);            // Start New Game and Load level 0 
            }
            else {
                instance.GetLevelSelect().Show();
            }
        }

        public LevelSelect GetLevelSelect() {
            return levelSelect;
        }

        public GameManager GetGameManager() {
            return gameManager;
        }

        private void InitAnalytics() {
            UserProvider up = new UserProvider();
            // The provider's Awake and Start are called by hand so its user and advertising IDs
            // can be read right away.
            up.Awake();
            up.Start();

            GAConfig config = new GAConfig();
            config.SetApplicationId("YOUR_APP_ID");
            config.SetUserId(up.GetUserID());
            config.SetIDFA(up.GetIDFA());
            config.SetApplicationVersion(Application.version);
            config.SetMode(BrasaBex.Mode.PROD);
            GA.Init(config);
        }

        public void LoadLevel(int id) {
            // Ids above MaxLevel are ignored; currentLevel is set before GameManager.LoadLevel
            // because its start tracker reads it.
            if(id > LevelDictionary.MaxLevel) {
                return;
            }

            PersistenceUtil.currentLevel = id;
            UIManager.instance.GameStarted();
            gameManager.LoadLevel(LevelDictionary.ReadBoardData(id));
        }

        void Update() {
            gameManager.Update(Time.deltaTime);
        }

        void OnApplicationPause(bool isPaused) {
            if (isPaused) {
                PersistenceUtil.SaveGame();
            }
        }

        void OnApplicationQuit() {
            PersistenceUtil.SaveGame();
        }

        public void EndDebug() {
            Debug.Log("Debug mode ended.");
            // Reloads the scene with build index 1.
            SceneManager.LoadScene(1);
        }
    }
}
