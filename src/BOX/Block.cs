/*
 * Represents one board cell: it builds the cell's visuals, keeps the list of actors standing on
 * it, and reports arrivals and departures to the BoardManager, which tracks the win conditions.
 * Movers call AddActor and RemoveActor from inside their move checks, and they ask IsPassable and
 * HasActor whether a cell can be entered. A pit lowers the first movable that enters it and raises
 * it again when it leaves. Clicking a non-empty cell records it in InputHandler.clickedBlock.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BOX {
    /**
     * Blocks are possibly the simplest unit of the game, holding no logic.
     */
    public class Block {

        private BoardManager manager;
        private Board.Block blockType;
        /// <summary>
        /// Actors on this cell in arrival order, so the last one is the topmost: GetLastActor
        /// returns it and pushes act on it. The player's own code never adds the player here; only
        /// movables and collectibles register.
        /// </summary>
        private List<Actor> actors = new List<Actor>();

        /// <summary>
        /// Loaded once for the class. The BASIC, TARGET and map constructors each pick an index
        /// with integer Random.Range(0, Length), whose upper bound is exclusive, so every one of
        /// the seven textures can be chosen.
        /// </summary>
        private static Texture[] boxTextures = {
            Resources.Load<Texture>("Textures/box_tex1"),
            Resources.Load<Texture>("Textures/box_tex2"),
            Resources.Load<Texture>("Textures/box_tex3"),
            Resources.Load<Texture>("Textures/box_tex4"),
            Resources.Load<Texture>("Textures/box_tex5"),
            Resources.Load<Texture>("Textures/box_tex6"),
            Resources.Load<Texture>("Textures/box_tex7"),
        };

        /// <summary>
        /// Board cell constructor. An EMPTY type creates no visual object, so go stays null and the
        /// shadow and click step below is skipped for it.
        /// </summary>
        public Block(
            // If the block is used in the game board, then we need a manager,
            // a position etc.
            BoardManager manager,
            Board.Block blockType,
            Board.Position pos,
            Transform container) {

            this.manager = manager;
            this.blockType = blockType;
            this.pos = pos;

            GameObject go = null;

            if (blockType == Board.Block.BASIC) {
                go = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/SimpleBlock"));
                var rnd = Random.Range(0, boxTextures.Length);
                go.GetComponent<MeshRenderer>().material.mainTexture = boxTextures[rnd];
                go.transform.position = pos.ToVector(-0.75f);
                go.transform.SetParent(container);

            }
            else if (blockType == Board.Block.HOLE) {
                go = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/HoleBlock"));
                go.transform.position = pos.ToVector(-0.75f);
                go.transform.SetParent(container);
            }
            else if (blockType == Board.Block.PIT) {
                go = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/PitBlock"));
                go.transform.position = pos.ToVector(-0.75f);
                go.transform.SetParent(container);
            }
            else if (blockType == Board.Block.TARGET) {
                go = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/SimpleBlock"));
                var rnd = Random.Range(0, boxTextures.Length);
                go.GetComponent<MeshRenderer>().material.mainTexture = boxTextures[rnd];
                go.transform.position = pos.ToVector(-0.75f);
                go.transform.SetParent(container);

                // A TARGET looks like a BASIC block plus a separate marker object, placed relative
                // to the unlowered cell position.
                var target = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/Target"));
                target.transform.position = pos.ToVector() + new Vector3(0.1f, -0.2f, 0.1f);
                target.transform.SetParent(container);
            }

            if (blockType != Board.Block.EMPTY) {
                var shadow = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/BlockShadow"));
                shadow.transform.position = pos.ToVector(-1.5f) + new Vector3(0.75f, 0);
                shadow.transform.SetParent(container);
                // Clicking any non-empty block stores it in InputHandler.clickedBlock. Actor.Move
                // clears that field again when a move is rejected.
                var click = go.AddComponent<BlockClick>();
                click.SetOnClick(() => {
                    InputHandler.clickedBlock = this;
                });
            }
        }

        /// <summary>
        /// Map constructor. It sets only the visual object, at raw coordinates without the
        /// BoardManager offsets. The manager, the type and the position keep their default values.
        /// </summary>
        public Block (Board.Position pos, Transform container) {
            var go = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/MapBlock"));
            var rnd = Random.Range(0, boxTextures.Length);
            go.GetComponent<MeshRenderer>().material.mainTexture = boxTextures[rnd];
            go.transform.position = pos.ToVectorRaw(-0.75f);
            go.transform.SetParent(container);
        }

        public Board.Position pos { get; private set; }

        public bool HasActor() { return !(actors.Count == 0); }

        public int GetActorCount() { return actors.Count; }

        public Actor GetLastActor() {
            if (HasActor())
                return actors[actors.Count - 1];

            return null;
        }

        /**
         * Example of the observer design pattern. When an actor arrives onto this
         * block, we update the target, if any present.
         */
        public void AddActor(Actor actor) {
            // Called from a mover's IsMoveValid, before Actor.Move updates the actor's pos and
            // starts the animation. Any displacement change made here, such as MoveDown, is
            // therefore already in effect when the animation target is computed. Every arrival on
            // a HOLE counts, whatever the actor's type.
            actors.Add(actor);

            if (blockType == Board.Block.HOLE)
                manager.IncreaseHole();

            // The type is read at call time. The Collectible and MovingBlock constructors add
            // themselves before they assign actorType, so the initial placement is seen as the
            // base PLAYER type and changes neither the collectible count nor the pit offset. A
            // collectible arrives here later only through Undo, which lowers the collected count
            // again.
            if (actor.GetActorType() == Board.Actor.COLLECTIBLE)
                manager.DecreaseCollectible();

            // Pulldown if stepping onto pit
            if (blockType == Board.Block.PIT && actor.GetActorType() == Board.Actor.MOVABLE && GetActorCount() == 1) {
                (actor as MovingBlock).MoveDown();
            }
        }

        /// <summary>
        /// Over and Out are called by the player on each successful move, for the cell entered and
        /// the cell left. Only TARGET cells react, which makes standing on a target one of the win
        /// conditions.
        /// </summary>
        public void Over() {
            if (blockType == Board.Block.TARGET)
                manager.SetIsOnTarget(true);
        }

        public void Out() {
            if (blockType == Board.Block.TARGET)
                manager.SetIsOnTarget(false);
        }

        /**
         * As with adding an actor, we update game state with the change.
         */
        public void RemoveActor(Actor actor) {
            // Mirror of AddActor. When a collectible is removed because it was collected, the
            // collected count rises, and GoalSuccess compares that count with the total.
            actors.Remove(actor);

            if (blockType == Board.Block.HOLE)
                manager.DecreaseHole();

            if (actor.GetActorType() == Board.Actor.COLLECTIBLE)
                manager.IncreaseCollectible();

            // Lift back up if leaving the pit
            if (blockType == Board.Block.PIT && actor.GetActorType() == Board.Actor.MOVABLE && GetActorCount() == 0) {
                (actor as MovingBlock).MoveUp();
            }
        }

        public Board.Block GetBlockType() { return blockType; }

        /// <summary>
        /// A cell can be entered when it is not EMPTY. A PIT is the exception: it is passable only
        /// while exactly one actor fills it. Example: an empty pit gives false, a pit holding one
        /// block gives true, and a pit with a second block on top gives false again.
        /// </summary>
        public bool IsPassable() {
            bool passable = blockType != Board.Block.EMPTY;

            if (blockType == Board.Block.PIT) {
                passable = (actors.Count == 1);
            }

            return passable;
        }

        /// <summary>
        /// Walkable means the cell is not EMPTY and not an unfilled pit, and its topmost actor is
        /// none or a collectible. A single actor in a pit counts as floor, so a filled pit with
        /// nothing on top is walkable.
        /// </summary>
        public bool IsWalkable() {
            if (blockType == Board.Block.EMPTY)
                return false;

            if (blockType == Board.Block.PIT && !HasActor())
                return false;

            var last = HasActor() ? GetLastActor().GetActorType() : Board.Actor.EMPTY;

            if (blockType == Board.Block.PIT && actors.Count == 1)
                last = Board.Actor.EMPTY;

            return last == Board.Actor.EMPTY || last == Board.Actor.COLLECTIBLE;
        }

        /// <summary>
        /// Reached only from Player, on a push in level 0, so the tutorial can hide its push hints.
        /// </summary>
        public void MovableMoved() {
            manager.TutorialPlayerPushed();
        }

        public Board.Position GetBoardPosition() { return pos; }

        /// <summary>
        /// Creates a new effect object at this cell, not parented to the board container.
        /// </summary>
        public void PlayClickEffect() {
            var clickEffect = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/ClickEffect"));
            clickEffect.transform.position = pos.ToVector(-0.49f);
        }
    }
}
