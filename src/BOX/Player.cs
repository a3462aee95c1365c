/*
 * The player actor. Its move check chooses between walking, pushing the topmost actor, stepping
 * onto a filled pit and collecting, then plays sounds and animation triggers and notifies the
 * cells it left and entered. It never registers itself with a block, so blocks see only the actors
 * it pushes or collects. A second constructor builds a free-standing, clickable copy from raw
 * coordinates.
 */
using UnityEngine;

namespace BOX {
    public class Player : Actor {
        private Animator animator;
        /// <summary>
        /// Switches between the Walk1 and Walk2 triggers on plain steps.
        /// </summary>
        private bool rightStep = true;

        public Player (Block[,] blocks, Board.Position pos, Transform container) : base (blocks) {
            displacement = new Vector3(0, -0.5f, 0);

            actorObj = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/Player"));

            actorObj.transform.position = pos.ToVector() + displacement;
            actorObj.transform.SetParent(container);
            this.pos = pos;

            animator = actorObj.GetComponent<Animator>();
        }

        public Player(
            Board.Position pos,
            Transform container) : base(null) {

            displacement = new Vector3(0.35f, 0.25f, 0.35f);

            actorObj = GameObject.Instantiate (
                Resources.Load<GameObject>("Prefabs/Player")
            );

            actorObj.transform.position = pos.ToVectorRaw(0) + displacement;
            actorObj.transform.rotation = Quaternion.Euler(new Vector3(0, 45, 0));
            actorObj.transform.SetParent(container);
            animator = actorObj.GetComponent<Animator>();

            actorObj.GetComponent<SphereCollider>().enabled = true;
            actorObj.AddComponent<PlayerClick>();
        }

        protected override bool IsMoveValid(MoveCommand cmd, int stepCount) {
            bool outcome = false;
            bool isPushing = false;

            var newX = pos.x + cmd.x;
            var newZ = pos.z + cmd.z;
            // A target outside the grid fails without a sound. A move also fails when the target
            // has no actor and is not passable, such as an EMPTY cell or an empty pit.
            var isValid = newX >= 0 && newZ >= 0 && newX < blocks.GetLength(0) && newZ < blocks.GetLength(1);

            if (isValid) {
                var block = blocks[newX, newZ];

                if (block.HasActor()) {
                    // Two actors in a pit means a block rests on the filled pit. The top one is
                    // pushed with the same command and stepCount, so Undo reverses both moves
                    // together.
                    if (block.GetBlockType() == Board.Block.PIT && block.GetActorCount() == 2) {
                        outcome = block.GetLastActor().Move(cmd, stepCount);
                        if (outcome) {
                            isPushing = true;
                        }
                        else {
                            SoundManager.instance.PlayEffect(Effect.PUSH_FAIL);
                        }
                    }
                    else if (block.GetBlockType() == Board.Block.PIT && block.GetActorCount() == 1) {
                        // A pit with exactly one actor counts as filled floor, so the player can
                        // step onto it.
                        outcome = true;
                    }
                    else if (block.GetLastActor().GetActorType() == Board.Actor.COLLECTIBLE) {
                        // Integer Random.Range excludes its upper bound, so sound is 1, 2 or 3 and
                        // each case below is reachable.
                        var sound = UnityEngine.Random.Range(1, 4);

                        switch (sound) {
                            case 1:
                                SoundManager.instance.PlayEffect(Effect.COLLECT1);
                                break;
                            case 2:
                                SoundManager.instance.PlayEffect(Effect.COLLECT2);
                                break;
                            case 3:
                                SoundManager.instance.PlayEffect(Effect.COLLECT3);
                                break;
                        }

                        if (PersistenceUtil.currentLevel == 4 && !PersistenceUtil.collectTutorialComplete) {
                            UIManager.instance.TutorialPlayerCollected();
                        }

                        // The collectible's MOVE only removes it from this cell, so the large
                        // offset is never used as an index here. The command is still recorded
                        // under stepCount so that Undo can restore the collectible.
                        block.GetLastActor()
                            .Move(new MoveCommand(CommandType.MOVE, 10000, 0, 10000, 0), stepCount);
                        outcome = true;
                    }
                    else {
                        // Any other occupant is pushed, and the player's move succeeds only if the
                        // push does.
                        outcome = block.GetLastActor().Move(cmd, stepCount);
                        if (outcome) {
                            isPushing = true;
                        }
                        else {
                            SoundManager.instance.PlayEffect(Effect.PUSH_FAIL);
                        }
                    }
                }
                else
                    if (block.IsPassable())
                        outcome = true;
            }

            // Both cells are notified before Actor.Move updates pos, so Out still sees the cell
            // being left.
            if (outcome) {
                blocks[pos.x, pos.z].Out();
                blocks[newX, newZ].Over();

                if (isPushing) {
                    SoundManager.instance.PlayEffect(Effect.PUSH);
                    animator.SetTrigger("PushBox");

                    // Tutorial hook for level 0, reached through the cell entered.
                    if (PersistenceUtil.currentLevel == 0) {
                        blocks[newX, newZ].MovableMoved();
                    }
                }
                else {
                    if (rightStep) {
                        animator.SetTrigger("Walk1");
                    }
                    else {
                        animator.SetTrigger("Walk2");
                    }
                    rightStep = !rightStep;
                }
            }


            return outcome;
        }

        /**
         * Player object is animated with a rotation, in addition to displacement
         * animations.
         */
        protected override void AnimateMoveToNewPos(float? yAngle) {
            // The rotation changes at once, before the position animation starts; a null angle
            // keeps the current facing.
            if (yAngle != null) {
                actorObj.transform.rotation = Quaternion.Euler(new Vector3(0, (float) yAngle, 0));
            }
            base.AnimateMoveToNewPos(yAngle);
        }

        /// <summary>
        /// Turns to face 45 degrees over one second, then triggers the win animation.
        /// </summary>
        public void Celebrate() {
            LeanTween.rotate(actorObj, new Vector3(0, 45, 0), 1).setOnComplete (
                () => {
                    animator.SetTrigger("Stop");
                    animator.SetTrigger("WinGame");
                }
            );
        }
    }
}
