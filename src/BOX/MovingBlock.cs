/*
 * A pushable block actor. It rests slightly lowered, registers with its cell, and accepts a move
 * when the destination is inside the grid and is either a pit or a passable, unoccupied cell. Pits
 * change its displacement through MoveDown and MoveUp, and the next animation picks that change
 * up.
 */
using UnityEngine;

namespace BOX {
    public class MovingBlock : Actor {
        public MovingBlock (Block[,] blocks, Board.Position pos, Transform container) : base (blocks) {
            displacement = new Vector3(0 ,-0.25f, 0);
            this.pos = pos;

            actorObj = GameObject.Instantiate (
                Resources.Load<GameObject>("Prefabs/Movable")
            );

            actorObj.transform.position = pos.ToVector() + displacement;
            actorObj.transform.SetParent(container);
            blocks[pos.x, pos.z].AddActor(this);

            actorType = Board.Actor.MOVABLE;
        }

        public MovingBlock(
            Board.Position pos,
            Transform container) : base(null) {

            displacement = new Vector3(0.25f, 0.25f, 0.25f);

            actorObj = GameObject.Instantiate (
                Resources.Load<GameObject>("Prefabs/Movable")
            );

            actorObj.transform.position = pos.ToVectorRaw(0) + displacement;
            actorObj.transform.SetParent(container);
        }

        protected override bool IsMoveValid (MoveCommand cmd, int stepCount) {
            bool outcome = false;
            var newX = pos.x + cmd.x;
            var newZ = pos.z + cmd.z;
            // Any PIT is accepted even when already filled, so a second block can rest on a filled
            // pit; other cells need IsPassable and no actor. The old cell is updated before the
            // new one, so a block leaving a pit is raised before it enters the next cell.
            var isValid = newX >= 0 && newZ >= 0 && newX < blocks.GetLength(0) && newZ < blocks.GetLength(1);

            if (isValid) {
                var block = blocks[newX, newZ];

                if (block.GetBlockType() == Board.Block.PIT) {
                    blocks[pos.x, pos.z].RemoveActor(this);
                    block.AddActor(this);
                    outcome = true;
                }
                else if (block.IsPassable() && !block.HasActor()) {
                    blocks[pos.x, pos.z].RemoveActor(this);
                    block.AddActor(this);
                    outcome = true;
                }
            }

            return outcome;
        }

        /// <summary>
        /// Lowers the resting offset by 0.5, for example from -0.25 to -0.75. Block.AddActor calls
        /// this before Actor.Move starts the animation, so the animation ends at the lowered
        /// height.
        /// </summary>
        public void MoveDown() {
            displacement += new Vector3(0, -0.5f);
        }

        public void MoveUp() {
            displacement += new Vector3(0, 0.5f);
        }
    }
}
