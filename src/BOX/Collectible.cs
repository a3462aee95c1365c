/*
 * A collectible actor that the player takes by stepping onto its cell. The board constructor
 * registers it with its block. Its moves only detach it from a block or reattach it, so the player
 * controls collection and Undo restores it. A second constructor builds a free-standing, scaled
 * copy from raw coordinates, without a block grid.
 */
using UnityEngine;

namespace BOX {
    public class Collectible : Actor {
        const float ANIM_SPEED_MIN = 0.8f;
        const float ANIM_SPEED_MAX = 1.2f;

        public Collectible(
            Block[,] blocks,
            Board.Position pos,
            Transform container) : base (blocks) {

            displacement = new Vector3(0.25f, 0f, 0.25f);

            actorObj = GameObject.Instantiate (
                Resources.Load<GameObject>("Prefabs/Collectible")
            );

            actorObj.transform.position = pos.ToVector() + displacement;
            actorObj.transform.SetParent(container);

            this.pos = pos;
            // Registered before actorType is set, so this placement leaves the collected count
            // unchanged.
            blocks[pos.x, pos.z].AddActor(this);

            actorType = Board.Actor.COLLECTIBLE;
            RandomizeAnimationSpeed();
        }

        public Collectible(
            Board.Position pos,
            Transform container) : base(null) {

            displacement = new Vector3(0.25f, 0.25f, 0.25f);

            actorObj = GameObject.Instantiate (
                Resources.Load<GameObject>("Prefabs/Collectible")
            );

            actorObj.transform.position = pos.ToVectorRaw(0) + displacement;
            actorObj.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
            actorObj.transform.SetParent(container);
            RandomizeAnimationSpeed();
        }

        void RandomizeAnimationSpeed() {
            // Gives each instance its own animator playback speed, between 0.8 and 1.2.
            actorObj.GetComponent<Animator>().speed = Random.Range(ANIM_SPEED_MIN, ANIM_SPEED_MAX);
        }

        protected override bool IsMoveValid(MoveCommand cmd, int stepCount) {
            bool outcome = false;

            var newX = pos.x + cmd.x;
            var newZ = pos.z + cmd.z;

            // A MOVE always succeeds and only detaches the collectible from its current cell, so
            // the destination is never checked here. An UNDO reattaches it at pos plus the
            // reversed offsets, which is the cell it was collected from.
            if (cmd.type == CommandType.MOVE) {
                blocks[pos.x, pos.z].RemoveActor(this);
                outcome = true;
            }
            else if (cmd.type == CommandType.UNDO) {
                blocks[newX, newZ].AddActor(this);
                outcome = true;
            }

            return outcome;
        }
    }

}
