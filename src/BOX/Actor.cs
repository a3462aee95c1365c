using UnityEngine;
using System.Collections.Generic;

namespace BOX {
    /**
     * An actor is an element that exists in the game in a particular position.
     * They directly reference the block on the game board they occupy, and can
     * perform simple actions such as moving around.
     */
    public class Actor {

        protected const float ANIMATION_DURATION = 0.25f;

        protected Block[,] blocks;
        protected Board.Actor actorType = Board.Actor.PLAYER;
        protected readonly Dictionary<int, MoveCommand> moveCommands = new Dictionary<int, MoveCommand>();
        protected GameObject actorObj;
        protected Board.Position pos;

        // Actors use a displacement vector to change their position on the
        // game board. This is used to make actors "snap into place" into the
        // center of the block they are occupying.

        protected Vector3 displacement;

        public bool isAnimating { get; private set; }

        public Actor (Block[,] blocks) {
            this.blocks = blocks;
            pos = new Board.Position();
        }

        public bool Move(MoveCommand cmd, int stepCount) {
            if (IsMoveValid(cmd, stepCount)) {
                pos.x += cmd.x;
                pos.y += cmd.y;
                pos.z += cmd.z;

                if (cmd.type == CommandType.MOVE)
                    moveCommands.Add(stepCount, cmd);

                AnimateMoveToNewPos(cmd.rot);
                return true;
            }
            InputHandler.clickedBlock = null;
            return false;
        }

        /**
         * Actors interpolate their position between any move command they
         * request. This method deals with the animations and the timing
         * between particular moves.
         *
         * All moves are treated equally by default. This action can be
         * overriden in inheriting classes.
         */
        protected virtual void AnimateMoveToNewPos(float? yAngle) {
            isAnimating = true;
            Vector3 moveTo = pos.ToVector() + displacement;
            Vector3 dir = moveTo - actorObj.transform.position;

            if (dir.y > float.Epsilon) {
                // On going up, we want the actor to first be lifted, and then
                // moved over to the new position.

                LeanTween.moveY(actorObj, actorObj.transform.position.y + dir.y, ANIMATION_DURATION).setOnComplete (
                    () => LeanTween.move(actorObj, moveTo, ANIMATION_DURATION).setOnComplete (
                        () => {
                            isAnimating = false;
                        }
                    )
                );
            } else {
                moveTo.y = actorObj.transform.position.y;

                LeanTween.move(actorObj, moveTo, ANIMATION_DURATION).setOnComplete (
                    () => {
                        if (Mathf.Abs(dir.y) > float.Epsilon)
                            LeanTween.moveY(actorObj, actorObj.transform.position.y + dir.y, ANIMATION_DURATION).setOnComplete (
                                () => { isAnimating = false; }
                            );
                        else
                            isAnimating = false;
                    }
                );
            }
        }

        public void Undo(int stepCount) {
            if (moveCommands.ContainsKey(stepCount)) {
                var cmd = moveCommands[stepCount];
                moveCommands.Remove(stepCount);

                cmd = new MoveCommand(CommandType.UNDO, cmd.x * -1, cmd.y * -1, cmd.z * -1, cmd.rot);
                Move(cmd, stepCount);
            }
        }

        protected virtual bool IsMoveValid(MoveCommand cmd, int stepCount) { return false; }

        public Board.Actor GetActorType() { return actorType; }
        public Board.Position GetBoardPosition() { return pos; }
    }
}
