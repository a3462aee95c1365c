/*
 * Runs one level at a time. LoadLevel tears down any previous BoardManager, builds a fresh
 * BoardManager and InputHandler, takes a snapshot of the undo counter, resets the timer, sends the
 * start event and rebinds the undo button. Main calls Update every frame, which feeds each command
 * from InputHandler to the board as an Undo or a Step, and also repeats Undo while the undo button
 * is held. The restart, end and exit trackers read boardManager, so they need a LoadLevel to have
 * run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Uygulamadaki tüm oyunların tüm logic'ini yöneten sınıf.
/// Örnek olarak atılan komutların(command) nasıl işleme alınacağı,
/// hangi komutun oyun state'ine nasıl aktarılacağı, oyunun kurallara
/// uymak gerektiği vs. buradan yönetilir
/// 
/// Buradaki kodlar kesinlikle oyundaki tüm kurallara mantıklarını
/// ayrıntılı bir şekilde tartışıp anlaşmadan değiştirilmemelidir
/// </summary>
namespace BOX
{
    public class GameManager
    {
        /// <summary>
        /// Both objects are rebuilt on every LoadLevel, so no input or board state carries over
        /// from one level to the next.
        /// </summary>
        InputHandler inputHandler;
        BoardManager boardManager;

        bool isGameStarted;
        /// <summary>
        /// Seconds counted from the per-frame dTime since the last LoadLevel, and reported as
        /// "duration" by the trackers.
        /// </summary>
        float duration;
        /// <summary>
        /// PersistenceUtil.undoesUsed as it was at load time; the trackers report the difference,
        /// so 12 at load and 15 now gives undo "3".
        /// </summary>
        int prevUndoesUsed;

        /// <summary>
        /// Yeni oyunu başlatır
        /// </summary>
        public void LoadLevel(Board boardData)
        {
            // The old board is destroyed first, so its objects do not stay in the scene next to
            // the new level.
            if(boardManager != null)
            {
                boardManager.Destroy();
                boardManager = null;
            }

            boardManager = new BoardManager(this, boardData);
            inputHandler = new InputHandler();
            prevUndoesUsed = PersistenceUtil.undoesUsed;

            isGameStarted = true;
            duration = 0;
            
            // Reads PersistenceUtil.currentLevel, which Main.LoadLevel sets before calling this
            // method.
            TrackStartEvent();


            // Each UndoHelper holds the BoardManager it was given, so the old helper is removed
            // and a new one is bound to the new board.
            if (UIManager.instance.UndoButton.gameObject.GetComponent<UndoHelper>() != null)
                Object.Destroy(UIManager.instance.UndoButton.gameObject.GetComponent<UndoHelper>());

            UIManager.instance.UndoButton.gameObject.AddComponent<UndoHelper>().Initialize(boardManager);

            // Level 0 opens the main tutorial; level 4 opens the collect tutorial only until
            // PersistenceUtil.collectTutorialComplete is set.
            if (boardData.levelID == 0)
                UIManager.instance.TutorialEntered();
            else if(boardData.levelID == 4 && !PersistenceUtil.collectTutorialComplete)
                UIManager.instance.CollectTutorialEntered();
        }

        /// <summary>
        /// Her frame çağrılan fonksiyon.
        /// Oyunda ilerlemeyi(flow) sağlayan komutlar burada verilir
        /// Örneğin BoardManager new komutu yollandığında yeni komutu
        /// işler.
        /// </summary>
        /// <param name="dTime">
        /// Son frameden geçen süre
        /// </param>
        public void Update(float dTime)
        {
            // Nothing happens before the first LoadLevel has set this flag.
            if(isGameStarted == true)
            {
                duration += dTime;

                MoveCommand cmd = inputHandler.HandleInput(dTime);

                if (cmd != null)
                {
                    if(cmd.type == CommandType.UNDO)
                        boardManager.Undo();
                    else
                        boardManager.Step(cmd);
                }
                else if(UIManager.instance.UndoButton.GetComponent<UndoHelper>().repeat == true) {
                    boardManager.Undo();
                }
            }
        }

        #region Analytics
        /// <summary>
        /// Every tracker returns early in DebugMode, so levels played in debug mode are not
        /// reported.
        /// </summary>
        public void TrackStartEvent()
        {
            if (Main.DebugMode == true)
                return;

            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields.Add("level", PersistenceUtil.currentLevel.ToString());
            GA.TrackEvent("start", fields);
        }

        public void TrackRestartEvent()
        {
            if (Main.DebugMode == true)
                return;

            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields.Add("level", PersistenceUtil.currentLevel.ToString());
            fields.Add("duration", duration.ToString());
            fields.Add("stepcount", boardManager.stepCount.ToString());
            // Counts only the undoes made during this run of the level, e.g. snapshot 12 and
            // current 15 gives 3.
            fields.Add("undo", (PersistenceUtil.undoesUsed - prevUndoesUsed).ToString());
            GA.TrackEvent("restart", fields);
        }

        public void TrackEndEvent()
        {
            if (Main.DebugMode == true)
                return;

            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields.Add("level", PersistenceUtil.currentLevel.ToString());
            fields.Add("duration", duration.ToString());
            fields.Add("stepcount", boardManager.stepCount.ToString());
            fields.Add("undo", (PersistenceUtil.undoesUsed - prevUndoesUsed).ToString());
            GA.TrackEvent("endgame", fields);
        }

        public void TrackUndoRefreshEvent()
        {
            if (Main.DebugMode == true)
                return;

            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields.Add("type", "refresh");
            GA.TrackEvent("undo", fields);
        }

        public void TrackExitEvent()
        {
            if (Main.DebugMode == true)
                return;

            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields.Add("level", PersistenceUtil.currentLevel.ToString());
            fields.Add("duration", duration.ToString());
            fields.Add("stepcount", boardManager.stepCount.ToString());
            fields.Add("undo", (PersistenceUtil.undoesUsed - prevUndoesUsed).ToString());
            GA.TrackEvent("exitgame", fields);
        }
        #endregion Analytics

        /// <summary>
        /// Removes every onClick listener from the undo button, but the UndoHelper component stays
        /// on it until the next LoadLevel replaces it.
        /// </summary>
        public void Destroy()
        {
            if(boardManager != null)
                boardManager.Destroy();

            UIManager.instance.UndoButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Returns null before the first LoadLevel.
        /// </summary>
        public BoardManager GetBoardManager()
        {
            return boardManager;
        }

        /// <summary>
        /// Pressing undoes one step at once; holding keeps the button down, and after 0.5 s the
        /// repeat flag turns true about every 0.1 s for GameManager.Update to act on.
        /// </summary>
        class UndoHelper : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

            float downTimer;
            bool isPointerDown;

            /// <summary>
            /// Read by GameManager.Update and true for one frame per repeat tick.
            /// </summary>
            public bool repeat;

            BoardManager manager;
            
            public void Initialize(BoardManager manager) {
                this.manager = manager;
            }

            void Update() {
                if (isPointerDown == true) {

                    downTimer += Time.deltaTime;
                    // Trace: the timer passes 0.5, so repeat is true and the timer drops to 0.4;
                    // the next frame it is about 0.416, so repeat is false; after about 0.1 s more
                    // it fires again.
                    repeat = downTimer > 0.5f;

                    if (repeat) {
                        downTimer = 0.4f;
                    }
                }
            }

            public void OnPointerDown(PointerEventData eventData) {
                SoundManager.instance.PlayEffect(Effect.CLICK);
                manager.Undo();
                isPointerDown = true;
            }

            /// <summary>
            /// Resetting the timer means the next press again waits the full 0.5 s before it
            /// repeats.
            /// </summary>
            public void OnPointerUp(PointerEventData eventData) {
                isPointerDown = false;
                repeat = false;
                downTimer = 0;
            }
        }

    }
}
