/*
 * Builds and runs one playable level from Board data. It creates a Block for every cell under a
 * shared container, spawns the player, movables and collectibles, and counts the holes to fill and
 * the collectibles to take. Step passes input to the player and advances a step counter that keys
 * every actor's recorded moves; Undo walks that counter back. Blocks report actor arrivals and
 * departures through the Increase, Decrease and SetIsOnTarget callbacks, and each callback
 * re-evaluates the win condition. In level 0 the class also drives a sequence of tutorial hints.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BOX {
    public class BoardManager {
        private GameObject boardObj;
        private GameObject boardContainer;

        private Player player;
        private Block[,] blocks;
        private List<MovingBlock> movables;
        private List<Collectible> collectibles;

        /// <summary>
        /// Number of HOLE cells, counted at load. currentHole counts arrivals into holes, and the
        /// two must match to win.
        /// </summary>
        private int targetHole;
        private int currentHole;

        /// <summary>
        /// Total number of collectibles. currentCollectible counts those collected: it rises when
        /// one is removed from a block and falls on Undo.
        /// </summary>
        private int targetCollectible;
        private int currentCollectible;

        private readonly GameManager game;
        private bool success = false;

        /// <summary>
        /// Key under which each actor records the move it made during that step; the undo counter
        /// also displays it.
        /// </summary>
        public int stepCount { get; private set; }

        /// <summary>
        /// Static and shared. Board.Position.ToVector reads these, so they must be set before any
        /// Block or actor is built, and each new BoardManager overwrites them.
        /// </summary>
        public static float XOffset { get; private set; }
        public static float ZOffset { get; private set; }

        // Tutorial stuff

        private GameObject Hand1;
        private GameObject Hand2;
        private GameObject Hand3;
        private GameObject Arrow1;

        /// <summary>
        /// Starts true so that levels without a TARGET cell do not need one. It is set false at
        /// load if any target exists, and Block.Over and Block.Out track it after that.
        /// </summary>
        bool isOnTarget = true;

        public BoardManager(GameManager game, Board boardData) {
            this.game = game;

            Camera.main.orthographicSize = boardData.cameraSize;

            boardContainer = new GameObject("BoardContainer");

            blocks = new Block[boardData.GetHeight(), boardData.GetWidth()];
            movables = new List<MovingBlock>();
            collectibles = new List<Collectible>();

            // Centres the grid on the origin, then shifts it along the diagonal by horzDisp
            // divided by the square root of 2. Example: height 5, width 7 and horzDisp 0 give
            // XOffset -2 and ZOffset -3, so cell (2,3) lands at x 0, z 0.
            XOffset = -(boardData.GetHeight() - 1) / 2.0f - boardData.horzDisp / Mathf.Sqrt(2.0f);
            ZOffset = -(boardData.GetWidth() - 1) / 2.0f + boardData.horzDisp / Mathf.Sqrt(2.0f);

            for (int i = 0; i < boardData.GetHeight(); i++) {
                for (int j = 0; j < boardData.GetWidth(); j++) {
                    var pos = new Board.Position(i, j);
                    var b = boardData.GetBlock(pos);
                    var a = boardData.GetActor(pos);

                    // Blocks are created as the loop goes, and each actor is created right after
                    // its own cell. An actor's constructor indexes blocks only at its own
                    // position, which already exists by then.
                    blocks[i, j] = new Block (
                        this,
                        boardData.GetBlock(pos),
                        pos,
                        boardContainer.transform
                    );

                    if (b == Board.Block.HOLE) targetHole += 1;
                    else if (b == Board.Block.TARGET) isOnTarget = false;


                    if (a == Board.Actor.PLAYER) {
                        // The player is not added to its block's actor list, unlike movables and
                        // collectibles.
                        player = new Player (blocks, pos, boardContainer.transform);
                    }
                    else if (a == Board.Actor.MOVABLE) {
                        movables.Add(new MovingBlock (blocks, pos, boardContainer.transform));
                    }
                    else if (a == Board.Actor.COLLECTIBLE) {
                        collectibles.Add(new Collectible (blocks, pos, boardContainer.transform));
                    }
                }
            }

            // The collected count starts at 0 because constructors register collectibles before
            // their type is set; the target is the total number created.
            targetCollectible = collectibles.Count;

            if (PersistenceUtil.currentLevel == 0 && !Main.DebugMode) {
                SetupTutorialArrows();
            }

            // Initialize the undo counter after actor init to ensure the right
            // UI behavior.
            UIManager.instance.UpdateUndoCounter(stepCount);
        }

        /// <summary>
        /// Ignored while the player is still moving or after a win. The player's move, and any push
        /// or collection it causes, is recorded under the current stepCount before the counter
        /// advances. A rejected move leaves the counter unchanged.
        /// </summary>
        public void Step(MoveCommand cmd) {
            if (!player.isAnimating && !success) {
                if (player.Move(cmd, stepCount)) {
                    if (PersistenceUtil.currentLevel == 0) {
                        TutorialPlayerMoved();
                        UIManager.instance.TutorialPlayerMoved();
                    }
                    UIManager.instance.PlayerMoved();

                    stepCount++;
                    UIManager.instance.UpdateUndoCounter(stepCount);
                }
            }
        }

        /// <summary>
        /// Decrements first so the lookup hits the key the last Step recorded. Example: after moves
        /// 0 to 3 the counter is 4; Undo sets it to 3, and each actor reverses only a command
        /// stored at key 3. Actors with no entry at that key stay where they are.
        /// </summary>
        public void Undo() {
            if (!player.isAnimating && !success && stepCount > 0) {
                stepCount--;
                UIManager.instance.UpdateUndoCounter(stepCount);

                player.Undo(stepCount);
                foreach (var movable in movables) movable.Undo(stepCount);
                foreach (var collectible in collectibles) collectible.Undo(stepCount);

                PersistenceUtil.undoesUsed++;
                PersistenceUtil.SaveGame();
            }
        }

        /// <summary>
        /// Deactivating first hides the board at once, because Unity's Destroy takes effect later
        /// in the frame. Child objects are destroyed with the container.
        /// </summary>
        public void Destroy() {
            boardContainer.gameObject.SetActive(false);
            GameObject.Destroy(boardContainer);
        }

        public Block[,] GetBlocks() {
            return blocks;
        }

        /**
         * The following set of functions implement the conditions under which
         * the game is completed.
         */

        public void IncreaseHole() {
            currentHole++;
            GoalSuccess();
        }
        public void DecreaseHole() {
            currentHole--;
            GoalSuccess();
        }

        public void IncreaseCollectible() {
            currentCollectible++;
            GoalSuccess();
        }
        public void DecreaseCollectible() {
            currentCollectible--;
            GoalSuccess();
        }

        public void SetIsOnTarget(bool value) {
            isOnTarget = value;
            GoalSuccess();
        }

        /// <summary>
        /// Called after every counter change, so the win is detected on the exact move that
        /// completes all three conditions. Once success is true, Step and Undo stop accepting
        /// input.
        /// </summary>
        public void GoalSuccess() {
            success = currentHole == targetHole && currentCollectible == targetCollectible && isOnTarget;

            if (success) {
                if (Main.DebugMode)
                    Main.instance.EndDebug();
                else {
                    game.TrackEndEvent();
                    PersistenceUtil.CheckUnlockedLevel();
                    // BoardManager is not a MonoBehaviour, so the coroutine runs on Main.instance.
                    Main.instance.StartCoroutine(GameWon());
                }
            }
        }

        /// <summary>
        /// Waits 0.2 s, then plays the win sound, starts the celebration and shows the win screen.
        /// Level 0 shows the tutorial completion instead of the win screen.
        /// </summary>
        IEnumerator GameWon() {
            yield return new WaitForSeconds(0.2f);
            SoundManager.instance.PlayEffect(Effect.WIN);
            player.Celebrate();
            if (PersistenceUtil.currentLevel == 0) {
                UIManager.instance.TutorialComplete();
            } else {
                UIManager.instance.GameWon();
            }
        }

        /// <summary>
        /// The tutorial hints are parented to the board container, so Destroy removes them with the
        /// board. Only Hand1 starts visible; TutorialPlayerMoved switches the others on.
        /// </summary>
        void SetupTutorialArrows() {
            Hand1 = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Hand"));
            Hand1.transform.position = new Vector3(1.3f, 2, 2.2f);
            Hand1.transform.SetParent(boardContainer.transform);
            UIManager.instance.StartDissolveObject(Hand1, new Vector3(0, 0, 2.0f), 1.5f);

            Hand2 = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Hand"));
            Hand2.transform.position = new Vector3(4.6f, 2, 1.2f);
            Hand2.transform.rotation = Quaternion.Euler(new Vector3(45, 225, 0));
            Hand2.transform.SetParent(boardContainer.transform);
            Hand2.SetActive(false);

            Hand3 = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Hand"));
            Hand3.transform.position = new Vector3(2.1f, 2, 1.2f);
            Hand3.transform.rotation = Quaternion.Euler(new Vector3(45, 225, 45));
            Hand3.transform.SetParent(boardContainer.transform);
            Hand3.SetActive(false);

            Arrow1 = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Arrow"));
            Arrow1.transform.position = new Vector3(2.5f, -0.49f, -2f);
            Arrow1.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            Arrow1.transform.SetParent(boardContainer.transform);
            Arrow1.SetActive(false);
            UIManager.instance.StartShakeObect(Arrow1, new Vector3(-0.3f, 0, 0), 0.5f);
        }

        /// <summary>
        /// Advances the hints. The first move swaps Hand1 for Hand2. After that, the move that
        /// lands on cell (4, 0) swaps Hand2 for Arrow1 and Hand3. The null checks cover level 0 in
        /// debug mode, where the hints are never created.
        /// </summary>
        void TutorialPlayerMoved() {
            if (Hand1 != null && Hand1.activeSelf) {
                Hand1.SetActive(false);
                Hand2.SetActive(true);
                UIManager.instance.StartClickObject(Hand2);
            } else if (Hand2 != null && Hand2.activeSelf) {
                if (player.GetBoardPosition().x == 4 && player.GetBoardPosition().z == 0) {
                    Hand2.SetActive(false);
                    Arrow1.SetActive(true);
                    Hand3.SetActive(true);
                    UIManager.instance.StartDissolveObject(Hand3, new Vector3(-2, 0, 0), 1.5f);
                    UIManager.instance.TutorialPlayerCheckpoint();
                }
            }
        }

        /// <summary>
        /// Reached through Block.MovableMoved on any push in level 0. It hides the push hints only
        /// while Arrow1 is showing.
        /// </summary>
        public void TutorialPlayerPushed() {
            if (Arrow1 == null || !Arrow1.activeSelf) {
                return;
            }

            Arrow1.SetActive(false);
            Hand3.SetActive(false);
        }

        public Board.Position GetPlayerPos() { return player.GetBoardPosition(); }
        public bool PlayerIsAnimating() { return player.isAnimating; }
    }
}
