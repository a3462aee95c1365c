/*
 * Builds the level map once, at construction, under a hidden container. It lays down a grid of
 * Blocks BOARD_WIDTH wide and lastRow long with one shadow per row, then one marker per level in a
 * snake pattern of three levels per band, with bands two rows apart. Completed levels get a
 * clickable complete block; the level equal to unlockedLevel gets a pulsing block and the Player;
 * later levels get a MovingBlock or a Collectible. Show and Hide switch the container and the
 * camera, and clicks load levels through Main. The markers reflect PersistenceUtil.unlockedLevel
 * as it was when the map was built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BOX {
    /// <summary>
    /// LevelSelect screen init ve open close fonksiyonları burdan
    /// kontrol edilir
    /// </summary>
    public class LevelSelect {

        /// <summary>
        /// Columns 0 to 6; level markers use only the odd columns 1, 3 and 5.
        /// </summary>
        private const int BOARD_WIDTH = 7;
        /// <summary>
        /// Extra rows added at each end of the map, beyond the rows the levels need.
        /// </summary>
        const int EXTRA_LENGTH = 8;  // make board longer
        Transform container;
        /// <summary>
        /// The current level's cell, used by Show to aim the camera; it keeps its default value if
        /// no level equals unlockedLevel.
        /// </summary>
        Board.Position playerPos;

        /// <summary>
        /// Locked levels in this list show a MovingBlock; other locked levels show a Collectible.
        /// </summary>
        List<int> BLOCK_LOGO_LEVELS = new List<int>() {         // levels in which blocks should move
            1,2,3,6,8,9,10,11,12,13,17,18,19,20,21,22,23,24,25,27,32,36,38,42,43,45,48,50
        };

        public LevelSelect() {

            if (container != null) {
                GameObject.DestroyImmediate(container.gameObject);
                container = null;
            }

            container = new GameObject("LevelSelectContainer").transform;
            container.gameObject.SetActive(false);

            // Two rows per band of three levels, plus margins. For MaxLevel 50: ceil(16.67)=17,
            // 17*2-1=33, +16 = 49 rows.
            int lastRow = (int)((Mathf.Ceil(LevelDictionary.MaxLevel / 3.0f)*2) -1 + EXTRA_LENGTH*2);  // last row of  map

            // for each row
            for (int i = 0; i < lastRow; i++) {
                // for each column in that row
                for (int j = 0; j < BOARD_WIDTH; j++) {
                    // x is the row along the map and z is the column across it.
                    Board.Position pos = new Board.Position(i, j);
                    new Block(pos, container);
                }
                AddShadow(i, BOARD_WIDTH-1);
            }

            for (int i = 1; i <= LevelDictionary.MaxLevel; i++) {

                // Level 1 gets row 8, which is 41 from the end when lastRow is 49; level 50 gets
                // 16*2+8 = 40, so row 9. Higher levels sit at lower x.
                int row = (int)Mathf.Floor((i - 1) / 3f) * 2 + 8;      // every group of three levels moves two rows on
                row = lastRow - row;                                   // counted from the last row
                // (i-1)%3 gives columns 1, 3, 5, and even bands flip them to 5, 3, 1. So levels 1,
                // 2, 3 take columns 5, 3, 1 and level 4 starts again at 1, which makes the snake.
                int col = ((i - 1) % 3) * 2 + 1; // col odd
                if(( (int)Mathf.Floor((i - 1) / 3) )%2 == 0) {  // every even row, change direction
                    col = BOARD_WIDTH - 1 - col;
                }
                
                Board.Position pos = new Board.Position(row, col);

                // Below unlockedLevel means completed, equal means current, above means locked.
                if (i < PersistenceUtil.unlockedLevel) {
                    // Level has completed.
                    AddCompleteBlock(pos, i);
                    AddTextOnBlock(pos, i, 0.1f);
                }
                else if (i == PersistenceUtil.unlockedLevel) {
                    // Level is unlocked for the first time but not completed yet.
                    AddUnlockedBlock(pos, i);
                    AddTextOnBlock(pos, i, 0f, animate: true);
                    playerPos = pos;
                    new Player(pos, container);
                }
                else {
                    if(BLOCK_LOGO_LEVELS.Contains(i)) {              // if collecible Block logo
                        new MovingBlock(pos, container);
                        AddTextOnBlock(pos, i, 0.5f);
                    } else {                                                            // else add collectible tiles
                        new Collectible(pos, container);
                        AddTextOnBlock(pos, i, 0.3f);
                    }
                }
            }
        }

        /// <summary>
        /// The camera is shifted along x by the current level's column. Column 5 gets offset 0,
        /// column 3 gets 1.75 and column 1 gets 3.5, so the camera ends at playerPos.x + 5 +
        /// offset.
        /// </summary>
        public void Show() {

            Camera.main.orthographicSize = 5.5f;

            float offset = 3.5f;
            if (playerPos.z >= 4.5f)
                offset = 0f;
            else if (playerPos.z >= 2.5f)
                offset = 1.75f;


            Camera.main.transform.position = new Vector3(playerPos.x + 5 +offset, 9.7f, 10);
            container.gameObject.SetActive(true);
            Camera.main.GetComponent<CameraMove>().AdjustCamera();

            UIManager.instance.LevelSelectShown();
            SoundManager.instance.MapShown();
        }

        /// <summary>
        /// Puts back the camera size and position used during play.
        /// </summary>
        public void Hide() {
            Camera.main.orthographicSize = 8;
            Camera.main.transform.position = new Vector3(10, 12, 10);
            container.gameObject.SetActive(false);

            UIManager.instance.LevelSelectHidden();
            SoundManager.instance.MapHidden();
        }

        public bool IsVisible() {
            return container.gameObject.activeSelf;
        }

        public void PlayerClicked() {
            if (!IsVisible()) {
                return;
            }

            SoundManager.instance.PlayEffect(Effect.CLICK);

            // When every level is already unlocked there is nothing to start, so only the click
            // sound plays.
            if(PersistenceUtil.unlockedLevel > LevelDictionary.MaxLevel) {
                return;
            }
                
            Main.instance.LoadLevel(PersistenceUtil.unlockedLevel);
        }

        #region Map objects
        void AddCompleteBlock(Board.Position pos, int levelID) {
            AddBlock(pos, Resources.Load<Texture>("Textures/Map/complete_level"), levelID);
        }

        void AddUnlockedBlock(Board.Position pos, int levelID) {
            AddBlock(pos, Resources.Load<Texture>("Textures/Map/unlocked_level"), levelID);
        }

        void AddBlock(Board.Position pos, Texture texture, int levelID, bool animate = false) {

            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MapBlock"));
            obj.GetComponent<MeshRenderer>().material.mainTexture = texture;
            obj.transform.position = pos.ToVectorRaw(-0.74f);
            obj.transform.SetParent(container);

            obj.AddComponent<BlockClick>().SetOnClick(() => {
                SoundManager.instance.PlayEffect(Effect.CLICK);
                // Only levels 1 to unlockedLevel, meaning completed or current ones, can be
                // started from the map.
                if (levelID > 0 && levelID <= PersistenceUtil.unlockedLevel) {
                    Main.instance.LoadLevel(levelID);
                }
            });

            if(animate)
                Main.instance.StartCoroutine(ScaleObject(obj, 1.5f, 0.4f));
        }

        void AddTextOnBlock(Board.Position pos, int levelID, float yLoc = 0.3f, bool animate = false) {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/LevelText"));
            obj.transform.position = new Vector3(pos.x + 0.2f, yLoc, pos.z + 0.2f);
            obj.transform.SetParent(container);
            obj.GetComponent<TextMesh>().text = levelID.ToString();

            if(animate)
                Main.instance.StartCoroutine(ScaleObject(obj, 1.5f, 0.4f));

        }

        /// <summary>
        /// x is the row and z is the column; the 0.6 offset pushes the shadow past the edge column.
        /// </summary>
        void AddShadow(float x, float z) {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/BlockShadow"));
            obj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            obj.transform.position = new Vector3(x, -0.76f, z +0.6f);
            obj.transform.SetParent(container);
        }
        #endregion Map objects

        /// <summary>
        /// Repeats grow-then-shrink forever, each half taking iterTime (e.g. to 1.5x over 0.4 s,
        /// then back over 0.4 s). It stops once obj is destroyed, and it runs on Main because this
        /// class is not a MonoBehaviour.
        /// </summary>
        IEnumerator ScaleObject(GameObject obj, float scaleMultip, float iterTime) {

            Vector3 s1 = obj.transform.localScale;
            Vector3 s2 = obj.transform.localScale * scaleMultip;

            while(obj != null) {
                LeanTween.scale(obj, s2, iterTime);
                yield return new WaitForSeconds(iterTime);

                if (obj == null)
                    yield break;

                LeanTween.scale(obj, s1, iterTime);
                yield return new WaitForSeconds(iterTime);
            }
        }
    }
}
