/*
 * Drives the on-screen panels: in-game controls, the level map, the success screen and the
 * tutorial overlays. Game code calls the public event methods such as GameStarted and GameWon,
 * which switch panels and tell SoundManager to start or stop music. The button listeners added in
 * Start send clicks to scene reloads, to level loads through Main.instance, or to the settings
 * expand animation. That animation is guarded by expandAnimating, and ignoreNextGameStart carries
 * a restart across to the next GameStarted call. A set of coroutine loops built on LeanTween
 * shakes, dissolves or pulses a given object until that object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

namespace BOX
{

    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first UIManager to wake. Later copies remove themselves in Awake.
        /// </summary>
        public static UIManager instance = null;

        //** UI iningame
        [Header("UI - In Game")]
        public GameObject InGamePanel;
        public Button UndoButton;
        public Text UndoCounterText;
        public Button RestartButton;
        public Button ExitButton;
        public Button ExpandButton;
        public Button HintButton;
        public GameObject DotHolder;
        public GameObject HintComingSoon;

        //** Panel map
        [Header("UI - Map")]
        public GameObject MapPanel;
        public Button SoundButton;
        public Sprite SoundOnSprite;
        public Sprite SoundOffSprite;

        //** UI Success
        [Header("UI - Success")]
        public GameObject SuccessPanel;
        public Button MenuButton;
        public Button MenuButton2;
        public Button NextLevelButton;
        public Text FeedbackText;

        //** UI Tutorial
        [Header("UI - Tutorial")]
        public GameObject TutorialStep1;
        public GameObject TutorialStep2;
        public GameObject TutorialStep3;
        public Text TutorialSuccessText;

        public GameObject CollectTutorialStep1;

        public GameObject RewindTutorial;
        public GameObject PortalTutorial;

        /// <summary>
        /// True while ShowSettings or HideSettings runs. ClickExpand ignores input during that time
        /// so the two tween sequences never overlap.
        /// </summary>
        bool expandAnimating = false;

        /// <summary>
        /// Set by the restart button before it reloads the level. The next GameStarted then skips
        /// SoundManager.LevelStarted, which would otherwise replay the level music from its start,
        /// and clears the flag again.
        /// </summary>
        bool ignoreNextGameStart = false;

        /// <summary>
        /// Count PlayerMoved calls on levels 1 and 10 while their tutorials are open. The second
        /// move closes the overlay.
        /// </summary>
        int rewindCounter = 0;
        int portalCounter = 0;

        /// <summary>
        /// GameWon shows one of these at random on the success panel.
        /// </summary>
        static string[] FeedbackTextList = { "NICE!", "GREAT!", "GOOD!" };

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                // Only this duplicate component is removed, not its GameObject.
                Destroy(this);
            }
        }

        void Start()
        {
            // Listeners must be added only once. Calling this again would give each button a
            // second handler.
            RegisterButtonListeners();
            //**Calls sound manager script that equates sound to Bool
            UpdateSoundButton();
        }

        void Update()
        {
            // On Android the back button arrives as Escape. On the level select, or when
            // currentLevel is 0, the app is sent to the background. Otherwise the key acts as exit
            // on the success screen, or as the settings toggle during play.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (Main.instance.GetLevelSelect().IsVisible() || PersistenceUtil.currentLevel == 0)
                {
                    // Reaches the current Android activity through the Unity player class and
                    // calls moveTaskToBack(true), which hides the app without quitting it.
                    AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    activity.Call<bool>("moveTaskToBack", true);
                }
                else
                {
                    if (SuccessPanel.activeSelf)
                    {
                        ClickExit();
                    }
                    else
                    {
                        ClickExpand();
                    }
                }
            }
        }

        //
        // Services
        //

        public void GameStarted()
        {
            // In debug mode the level select is left as it is.
            if (!Main.DebugMode && Main.instance.GetLevelSelect().IsVisible())
            {
                Main.instance.GetLevelSelect().Hide();
            }

            SuccessPanel.SetActive(false);
            InGamePanel.SetActive(true);

            // A restart sets this flag and keeps the music already playing. Any other start begins
            // the level music.
            if (ignoreNextGameStart)
            {
                ignoreNextGameStart = false;
            }
            else
            {
                SoundManager.instance.LevelStarted();
            }

            // The rewind overlay belongs to level 1 and the portal overlay to level 10. Each shows
            // only until PlayerMoved marks it complete.
            if (PersistenceUtil.currentLevel == 1 && !PersistenceUtil.rewindTutorialComplete)
            {
                RewindTutorial.SetActive(true);
            }
            else if (PersistenceUtil.currentLevel == 10 && !PersistenceUtil.portalTutorialComplete)
            {
                PortalTutorial.SetActive(true);
            }
        }

        public void GameWon()
        {
            InGamePanel.SetActive(false);
            // The int overload of Random.Range excludes its upper bound, so the index is 0, 1 or
            // 2.
            FeedbackText.text = FeedbackTextList[UnityEngine.Random.Range(0, FeedbackTextList.Length)];
            SuccessPanel.SetActive(true);

            SoundManager.instance.LevelEnded();
        }

        public void TutorialEntered()
        {
            InGamePanel.SetActive(false);
            // The main tutorial runs in order: TutorialEntered shows step 1, the first move shows
            // step 2, the checkpoint shows step 3, and completion shows the success text.
            TutorialStep1.SetActive(true);
        }

        public void TutorialPlayerMoved()
        {
            // The guard stops moves made after step 1 from reopening step 2.
            if (TutorialStep1.activeSelf)
            {
                TutorialStep1.SetActive(false);
                TutorialStep2.SetActive(true);
            }
        }

        public void TutorialPlayerCheckpoint()
        {
            TutorialStep2.SetActive(false);
            TutorialStep3.SetActive(true);
        }

        public void TutorialComplete()
        {
            TutorialStep3.SetActive(false);
            TutorialSuccessText.gameObject.SetActive(true);

            // The success text stays up for the 3 seconds that ShowLevelSelect waits before it
            // loads scene 0.
            StartCoroutine(ShowLevelSelect());
        }

        public void CollectTutorialEntered()
        {
            InGamePanel.SetActive(false);
            CollectTutorialStep1.SetActive(true);
        }

        public void TutorialPlayerCollected()
        {
            // Restores the in-game controls hidden by CollectTutorialEntered and saves the collect
            // tutorial as done.
            InGamePanel.SetActive(true);
            CollectTutorialStep1.SetActive(false);

            PersistenceUtil.CollectTutorialComplete();
        }

        IEnumerator ShowLevelSelect()
        {
            yield return new WaitForSeconds(3f);

            // Loads the scene at build index 0.
            SceneManager.LoadScene(0);
        }

        //
        // Util
        //

        void RegisterButtonListeners()
        {
            MenuButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayEffect(Effect.CLICK);

                SceneManager.LoadScene(0);
            });

            MenuButton2.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayEffect(Effect.CLICK);

                SceneManager.LoadScene(0);
            });

            NextLevelButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayEffect(Effect.CLICK);

                // Loads the highest unlocked level rather than currentLevel + 1. After winning
                // level 2 with unlockedLevel at 5, this goes to level 5.
                Main.instance.LoadLevel(PersistenceUtil.unlockedLevel);
            });

            ExitButton.onClick.AddListener(() =>
            {
                ClickExit();
            });

            RestartButton.onClick.AddListener(() =>
            {
                // In debug mode, restart ends the debug session instead of reloading.
                if (Main.DebugMode)
                {
                    Main.instance.EndDebug();
                    return;
                }

                // Must be set before LoadLevel so the GameStarted call that follows sees it.
                ignoreNextGameStart = true;
                SoundManager.instance.PlayEffect(Effect.CLICK);
                Main.instance.GetGameManager().TrackRestartEvent();

                Main.instance.LoadLevel(PersistenceUtil.currentLevel);
            });

            ExpandButton.onClick.AddListener(() =>
            {
                ClickExpand();
            });

            SoundButton.onClick.AddListener(() =>
            {
                // Sound is toggled before the click plays. PlayEffect returns when sound is off,
                // so the click is heard only when sound has just been turned on.
                SoundManager.instance.ToggleSound();
                SoundManager.instance.PlayEffect(Effect.CLICK);
                UpdateSoundButton();
            });

            HintButton.onClick.AddListener(() =>
            {
                // Each tap starts its own 2-second hide timer. After several taps, the first timer
                // to finish hides the text.
                HintComingSoon.SetActive(true);
                StartCoroutine(HideHintText());
            });
        }

        IEnumerator HideHintText()
        {
            yield return new WaitForSeconds(2.0f);
            HintComingSoon.SetActive(false);
        }

        //
        // Events
        //

        public void LevelSelectShown()
        {
            // Called when the level select appears or disappears, to match the map panel to it.
            MapPanel.SetActive(true);
        }

        public void LevelSelectHidden()
        {
            MapPanel.SetActive(false);
        }

      //**changes button depending on boolean value
      void UpdateSoundButton()
        {
           // The sprite is read from the Image on the button's GameObject.
           if (SoundManager.instance.isSoundEnabled() == true)
           {
                SoundButton.gameObject.GetComponent<Image>().sprite = SoundOnSprite;
            }
            else
            {
                SoundButton.gameObject.GetComponent<Image>().sprite = SoundOffSprite;
            }
        }

        //
        // UI
        //

    void ClickExit()
        {
            // Plays the click before either branch. In debug mode it ends the debug session and
            // skips the exit tracking and scene load.
            SoundManager.instance.PlayEffect(Effect.CLICK);

            if (Main.DebugMode)
            {
                Main.instance.EndDebug();
                return;
            }

            Main.instance.GetGameManager().TrackExitEvent();

            SceneManager.LoadScene(0);
        }

        void ClickExpand()
        {
            // Does nothing on the success screen or during a tutorial, when the in-game panel is
            // hidden.
            if (!InGamePanel.activeSelf)
            {
                return;
            }

            if (expandAnimating)
            {
                return;
            }

            SoundManager.instance.PlayEffect(Effect.CLICK);

            // ExitButton being active is the expanded state. ShowSettings turns it on only when
            // its animation ends, and HideSettings turns it off first.
            if (!ExitButton.gameObject.activeSelf)
            {
                StartCoroutine(ShowSettings());
            }
            else
            {
                StartCoroutine(HideSettings());
            }
        }

        IEnumerator HideSettings()
        {
            // Collapses in two 0.1 s phases. First the buttons vanish, dots 1 and 3 come back from
            // 220 to 190 and the undo button slides to x 220. Then all four dots close to 150.
            // DotHolder needs at least four children: 0 and 1 move in x, 2 and 3 in y.
            expandAnimating = true;

            RestartButton.gameObject.SetActive(false);
            ExitButton.gameObject.SetActive(false);

            //hide

            LeanTween.moveX(DotHolder.transform.GetChild(1).gameObject.GetComponent<RectTransform>(), 190, 0.1f).setEase(LeanTweenType.easeInQuart);
            LeanTween.moveY(DotHolder.transform.GetChild(3).gameObject.GetComponent<RectTransform>(), 190, 0.1f).setEase(LeanTweenType.easeInQuart);
            LeanTween.moveX(UndoButton.gameObject.GetComponent<RectTransform>(), 220, 0.2f).setEase(LeanTweenType.easeOutQuart);

            yield return new WaitForSeconds(0.1f);

            LeanTween.moveX(DotHolder.transform.GetChild(0).gameObject.GetComponent<RectTransform>(), 150, 0.1f).setEase(LeanTweenType.easeOutQuart);
            LeanTween.moveX(DotHolder.transform.GetChild(1).gameObject.GetComponent<RectTransform>(), 150, 0.1f).setEase(LeanTweenType.easeOutQuart);
            LeanTween.moveY(DotHolder.transform.GetChild(2).gameObject.GetComponent<RectTransform>(), 150, 0.1f).setEase(LeanTweenType.easeOutQuart);
            LeanTween.moveY(DotHolder.transform.GetChild(3).gameObject.GetComponent<RectTransform>(), 150, 0.1f).setEase(LeanTweenType.easeOutQuart);

            yield return new WaitForSeconds(0.1f);
            expandAnimating = false;
        }

        IEnumerator ShowSettings()
        {
            // The reverse of HideSettings. The undo button slides out to x 400 and all dots spread
            // to 190, then dots 1 and 3 go on to 220. The buttons appear only after both 0.1 s
            // phases.
            expandAnimating = true;

            LeanTween.moveX(UndoButton.gameObject.GetComponent<RectTransform>(), 400, 0.2f).setEase(LeanTweenType.easeOutQuart);
            LeanTween.moveX(DotHolder.transform.GetChild(0).gameObject.GetComponent<RectTransform>(), 190, 0.1f).setEase(LeanTweenType.easeInQuart);
            LeanTween.moveX(DotHolder.transform.GetChild(1).gameObject.GetComponent<RectTransform>(), 190, 0.1f).setEase(LeanTweenType.easeInQuart);
            LeanTween.moveY(DotHolder.transform.GetChild(2).gameObject.GetComponent<RectTransform>(), 190, 0.1f).setEase(LeanTweenType.easeInQuart);
            LeanTween.moveY(DotHolder.transform.GetChild(3).gameObject.GetComponent<RectTransform>(), 190, 0.1f).setEase(LeanTweenType.easeInQuart);

            yield return new WaitForSeconds(0.1f);

            LeanTween.moveX(DotHolder.transform.GetChild(1).gameObject.GetComponent<RectTransform>(), 220, 0.1f).setEase(LeanTweenType.easeOutQuart);
            LeanTween.moveY(DotHolder.transform.GetChild(3).gameObject.GetComponent<RectTransform>(), 220, 0.1f).setEase(LeanTweenType.easeOutQuart);

            yield return new WaitForSeconds(0.1f);

            RestartButton.gameObject.SetActive(true);
            ExitButton.gameObject.SetActive(true);
            expandAnimating = false;
        }

        public void StartShakeObect(GameObject obj, Vector3 disp, float iterTime)
        {
            // The coroutine runs until obj is destroyed. There is no handle to stop it earlier.
            StartCoroutine(ShakeObject(obj, disp, iterTime));
        }

        IEnumerator ShakeObject(GameObject obj, Vector3 shake, float iterTime)
        {
            // The two end points are taken once. With the object at (0,0,0) and shake (0.1,0,0),
            // it jumps to x -0.1, tweens to 0.1 over iterTime, and returns in 0.05 s.
            Vector3 p1 = obj.transform.position - shake;
            Vector3 p2 = obj.transform.position + shake;

            obj.transform.position = p1;
            while (obj != null)
            {
                LeanTween.move(obj, p2, iterTime);
                yield return new WaitForSeconds(iterTime);
                // Destroyed Unity objects compare equal to null, which is what ends these loops
                // after each wait.
                if (obj == null)
                    yield break;

                LeanTween.move(obj, p1, 0.05f);
                yield return new WaitForSeconds(0.05f);
            }
        }

        public void StartDissolveObject(GameObject obj, Vector3 disp, float iterTime)
        {
            StartCoroutine(DissolveObject(obj, disp, iterTime));
        }

        IEnumerator DissolveObject(GameObject obj, Vector3 disp, float iterTime)
        {
            // Each cycle moves the object by disp while fading it to 0.3 alpha over iterTime. It
            // then snaps back to the start at full alpha and pauses 0.01 s.
            Vector3 p1 = obj.transform.position;
            Vector3 p2 = obj.transform.position + disp;
            while (obj != null)
            {
                LeanTween.move(obj, p2, iterTime);
                LeanTween.alpha(obj, 0.3f, iterTime).setEase(LeanTweenType.easeInCubic);
                yield return new WaitForSeconds(iterTime);
                
                if (obj == null)
                    yield break;

                LeanTween.move(obj, p1, 0f);
                LeanTween.alpha(obj, 1f, 0.0f);
                yield return new WaitForSeconds(0.01f);
            }
        }

        public void StartClickObject(GameObject obj)
        {
            StartCoroutine(ClickObject(obj));
        }

        IEnumerator ClickObject(GameObject obj)
        {
            // Each 1.2 s cycle snaps to scale 1.5 at alpha 0.3 and fades in over 0.4 s. After 0.2
            // s it shrinks to 1.2 over 0.3 s, then waits out 0.6 s and 0.4 s.
            Vector3 s1 = Vector3.one * 1.5f;
            Vector3 s2 = Vector3.one * 1.2f;
            while (obj != null)
            {
                LeanTween.scale(obj, s1, 0f);
                LeanTween.alpha(obj, .3f, 0f);
                if (obj == null)
                    yield break;

                LeanTween.alpha(obj, 1f, 0.4f);
                yield return new WaitForSeconds(0.2f);
                if (obj == null)
                    yield break;
                LeanTween.scale(obj, s2, 0.3f);
                yield return new WaitForSeconds(0.6f);
                
                if (obj == null)
                    yield break;

                yield return new WaitForSeconds(.4f);
                
                if (obj == null)
                    yield break;
            }
        }

        //
        // Tutorials
        //

        public void PlayerMoved()
        {
            // On level 1 the first move gives a count of 1 and the second gives 2, which hides the
            // overlay and saves. Once the flag is saved, later moves skip the block.
            if (PersistenceUtil.currentLevel == 1 && !PersistenceUtil.rewindTutorialComplete)
            {
                rewindCounter++;

                if (rewindCounter >= 2)
                {
                    RewindTutorial.SetActive(false);
                    PersistenceUtil.RewindTutorialComplete();
                }
            }

            if (PersistenceUtil.currentLevel == 10 && !PersistenceUtil.portalTutorialComplete)
            {
                portalCounter++;
                
                if (portalCounter >= 2)
                {
                    PortalTutorial.SetActive(false);
                    PersistenceUtil.PortalTutorialComplete();
                }
            }
        }

        public void UpdateUndoCounter(int stepCount)
        {
            // Concatenating with an empty string turns the count into its decimal text.
            UndoCounterText.text = stepCount+"";
        }
    }
}
