/*
 * Holds level data as two plain enum grids, one for cell types and one for starting actors, both
 * indexed [x, z] with x over the height and z over the width. BoardManager reads them to build the
 * live scene. Expand and Trim resize both grids together so their indices stay aligned. Position
 * carries cell coordinates and converts them to world space through BoardManager's static offsets.
 */
using UnityEngine;

namespace BOX {
    public class Board {
        public int levelID;
        public int cameraSize;
        public float horzDisp;

        public Block[,] blocks;
        public Actor[,] actors;

        /// <summary>
        /// Inside Board these nested enums shadow the BOX.Block and BOX.Actor classes, so Block[,]
        /// here is an enum grid. EMPTY is the first value, and new array cells default to it.
        /// </summary>
        public enum Block { EMPTY, BASIC, HOLE, PIT, TARGET }
        public enum Actor { EMPTY, MOVABLE, COLLECTIBLE, PLAYER }
        public enum Direction { TOP, LEFT, RIGHT, BOTTOM }

        /**
         * BoardPosition is primarily used by the actors, and allows us to save
         * a little space in terms of the position of every icon.
         */
        public struct Position {
            public int x;
            public int y;
            public int z;

            const int MAX_VAL = 99;
            public const int MAX_INT = 980100;

            /// <summary>
            /// This constructor always sets y to 0; Actor.Move then shifts y by command offsets.
            /// </summary>
            public Position(int x, int z) {
                this.x = x;
                this.y = 0;
                this.z = z;
            }

            public Vector3 ToVector() { return ToVector(0); }

            /// <summary>
            /// The world position depends on BoardManager.XOffset and ZOffset, so it is meaningful
            /// only after a BoardManager has set them. The y argument is used as given.
            /// </summary>
            public Vector3 ToVector(float y) {
                return new Vector3(x + BoardManager.XOffset, y, z + BoardManager.ZOffset);
            }

            public Vector3 ToVectorRaw(float y) {
                return new Vector3(x, y, z);
            }

            /// <summary>
            /// Packs the cell into one int as x*100+z. Example: x=3, z=7 gives 307. Keys stay
            /// distinct only while z is below 100.
            /// </summary>
            public int ToInt() {
                return x * 100 + z;
            }
        }

        public Board(int level, int size) {
            this.levelID = level;
            cameraSize = 8;
            horzDisp = 0f;

            // The grid is square when created; Expand and Trim can make it rectangular.
            this.blocks = new Block[size, size];
            this.actors = new Actor[size, size];
        }

        public void SetBlock(Position pos, Block type) { blocks[pos.x, pos.z] = type; }
        public void SetActor(Position pos, Actor type) { actors[pos.x, pos.z] = type; }

        public int GetHeight() { return blocks.GetLength(0); }
        public int GetWidth() { return blocks.GetLength(1); }

        public Board.Block GetBlock(Position pos) { return blocks[pos.x, pos.z]; }
        public Board.Actor GetActor(Position pos) { return actors[pos.x, pos.z]; }

        bool IsValidIndex (int i, int j) { return i >= 0 && i < GetHeight() && j >= 0 && j < GetWidth(); }

        /**
         * Extends the game board in a particular direction, by preserving the
         * indentation and adding one row / column in the direction.
         */
        public void Expand(Direction dir) {
            // TOP and LEFT add the new row or column at the highest index. BOTTOM and RIGHT add it
            // at index 0 by shifting every copied cell one step. Example: a 3x3 board expanded
            // BOTTOM becomes 4x3, the old [0,0] moves to [1,0], and row 0 is all EMPTY.
            int rowOffset = 0;
            int colOffset = 0;

            int rows = GetHeight();
            int cols = GetWidth();

            switch (dir) {
                case Direction.TOP:
                    rows++;
                    break;
                case Direction.BOTTOM:
                    rowOffset++;
                    rows++;
                    break;
                case Direction.LEFT:
                    cols++;
                    break;
                case Direction.RIGHT:
                    colOffset++;
                    cols++;
                    break;
            }

            var newBlocks = new Board.Block[rows, cols];
            var newActors = new Board.Actor[rows, cols];

            // The loops read the old size because blocks still points to the old array until the
            // swap below.
            for (int i = 0; i < GetHeight(); i++) {
                for (int j = 0; j < GetWidth(); j++) {
                    newBlocks[i + rowOffset, j + colOffset] = blocks[i, j];
                    newActors[i + rowOffset, j + colOffset] = actors[i, j];
                }
            }

            blocks = newBlocks;
            actors = newActors;
        }

        /**
         * Remove rows and columsn that don't contain a board element.
         */
        public void Trim() {
            // The bounds start inverted, with top and left at the far end and bottom and right at
            // 0, so the first non-EMPTY cell sets all four.
            int top = GetHeight() - 1;
            int left = GetWidth() - 1;
            int bottom = 0;
            int right = 0;

            for (int i = 0; i < GetHeight(); i++)
                for (int j = 0; j < GetWidth(); j++)
                    if (blocks[i, j] != Block.EMPTY) {
                        if (i < top)
                            top = i;

                        if (i > bottom)
                            bottom = i;

                        if (j < left)
                            left = j;

                        if (j > right)
                            right = j;
                    }

            // With no non-EMPTY cell the inverted bounds are clamped, which leaves a 1x1 grid
            // holding the last cell. Example: an all-EMPTY 3x3 board becomes just its [2,2] cell.
            // Actors outside the bounding box of the blocks are dropped.
            if (bottom < top) bottom = top;
            if (right < left) right = left;

            var tBlocks = new Board.Block[bottom - top + 1, right - left + 1];
            var tActors = new Board.Actor[bottom - top + 1, right - left + 1];

            for (int i = 0; i < tBlocks.GetLength(0); i++) {
                for (int j = 0; j < tBlocks.GetLength(1); j++) {
                    tBlocks[i, j] = blocks[i + top, j + left];
                    tActors[i, j] = actors[i + top, j + left];
                }
            }

            blocks = tBlocks;
            actors = tActors;
        }
    }
}
