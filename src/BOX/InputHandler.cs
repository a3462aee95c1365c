/*
 * Turns player input into one MoveCommand per frame, taking a swipe first, then the WASD keys, and
 * letting Q (while held) or E (on press) override both with UNDO. Any such direct command cancels
 * a pending click walk. Otherwise, when a block is set in the static clickedBlock, FindPath
 * computes a shortest route from the player over walkable cells, using a Dijkstra search with unit
 * step costs over the BoardManager's block grid. HandleInput then pops one step per frame, and
 * only once the player has stopped animating.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BOX {

    /// <summary>
    /// Oyundaki inputları(kullanıcı ne yapmak istiyor) okuyup, alınan inputu
    /// bir komüta dönüştüren sınıf. (Şuan sadece swipe ile komut alımı var)
    /// Örnek: Kullanıcı yukarı tuşuna basınca x=0 y=0 z=1 ve negative=false ile
    /// yukarı yönünede MoveCommand yollanır
    /// </summary>
    public class InputHandler {
        SwipeHandler swipeHandler;

        /// <summary>
        /// Cleared here when a walk finishes, fails or is cut off by a direct command.
        /// </summary>
        public static Block clickedBlock;

        /// <summary>
        /// Static and compared against clickedBlock, so a path is recomputed only when a different
        /// block is clicked.
        /// </summary>
        private static Block prevClickedBlock;  
        /// <summary>
        /// The cells still to walk, with the next move on top; null means no walk is in progress.
        /// </summary>
        private Stack<Board.Position> pathStack;


        public InputHandler() {
            Input.multiTouchEnabled = false;
            // Touches also raise mouse events, so OnMouseUp handlers such as BlockClick react to
            // taps.
            Input.simulateMouseWithTouches = true;
            swipeHandler = new SwipeHandler();
        }

        public MoveCommand HandleInput(float dTime) {
            MoveCommand cmd = swipeHandler.Update(dTime);
            if(cmd == null) {
                // Uses the same axis and rotation for each direction as the swipe directions in
                // SwipeHandler, e.g. W matches a north swipe: z -1, rot 180.
                if(Input.GetKeyDown(KeyCode.W)) cmd = new MoveCommand(CommandType.MOVE, 0, 0, -1, 180);
                else if(Input.GetKeyDown(KeyCode.A)) cmd = new MoveCommand(CommandType.MOVE, 1, 0, 0, 90);
                else if(Input.GetKeyDown(KeyCode.S)) cmd = new MoveCommand(CommandType.MOVE, 0, 0, 1, 0);
                else if(Input.GetKeyDown(KeyCode.D)) cmd = new MoveCommand(CommandType.MOVE, -1, 0, 0, 270);
            }

            // Q uses GetKey, so it produces UNDO on every frame it is held; E fires only on the
            // frame it is pressed.
            if(Input.GetKey(KeyCode.Q)) cmd = new MoveCommand(CommandType.UNDO, 0, 0, 0, 0);
            else if(Input.GetKeyDown(KeyCode.E)) cmd = new MoveCommand(CommandType.UNDO, 0, 0, 0, 0);

            if (clickedBlock == null)
                return cmd;

            if (cmd != null)
            {
                clickedBlock = null;
                pathStack = null;
                return cmd;
            }

            BoardManager mgr = Main.instance.GetGameManager().GetBoardManager();

            // Steps are handed out only after the previous move's animation ends, so the board
            // never gets a second step mid-move.
            if (mgr.PlayerIsAnimating())
                return cmd;

            Board.Position playerPos = mgr.GetPlayerPos();

            if (pathStack == null || clickedBlock != prevClickedBlock)
            {
                Board.Position clickedPos = clickedBlock.GetBoardPosition();
                pathStack = FindPath(playerPos, clickedPos);
                clickedBlock.PlayClickEffect();
                prevClickedBlock = clickedBlock;
            }

            // A null path means the target cannot be reached and plays the fail sound; an empty
            // stack means the player is already there or next to it, and the walk just ends
            // silently.
            if (pathStack == null || pathStack.Count < 1)
            {
                if (pathStack == null)
                    SoundManager.instance.PlayEffect(Effect.PUSH_FAIL);

                clickedBlock = null;
                pathStack = null;
            }
            else
            {
                // The popped cell is next to the player, so one axis comparison picks the
                // direction; the final else covers next.z greater.
                Board.Position next = pathStack.Pop();

                if (next.x < playerPos.x)
                    cmd = new MoveCommand(CommandType.MOVE, -1, 0, 0, 270);
                else if (next.x > playerPos.x)
                    cmd = new MoveCommand(CommandType.MOVE, 1, 0, 0, 90);
                else if (next.z < playerPos.z)
                    cmd = new MoveCommand(CommandType.MOVE, 0, 0, -1, 180);
                else
                    cmd = new MoveCommand(CommandType.MOVE, 0, 0, 1, 0);
            }

                
            return cmd;
        }

        /// <summary>
        /// Returns the steps from start to end, or null if end cannot be reached. The start cell
        /// itself is not included.
        /// </summary>
        private Stack<Board.Position> FindPath(Board.Position start, Board.Position end) {

            Board.Position? raw = null;

            // Distances from start
            int[] F = new int[Board.Position.MAX_INT];
            Board.Position?[] parents = new Board.Position?[Board.Position.MAX_INT];

            for (int i = 0; i < F.Length; i++)
                F[i] = int.MaxValue;

            F[start.ToInt()] = 0;

            var queue = new Priority_Queue.SimplePriorityQueue<Board.Position>();
            queue.Enqueue(start, F[start.ToInt()]);

            while (queue.Count > 0)
            {
                Board.Position node = queue.Dequeue();

                foreach (Board.Position pos in GetAdjacents(node, end))
                {
                    if (F[pos.ToInt()] > F[node.ToInt()] + 1)
                    {
                        F[pos.ToInt()] = F[node.ToInt()] + 1;
                        parents[pos.ToInt()] = node;

                        // Every edge costs 1, so the first time end is reached its distance is
                        // already the shortest, and both loops stop.
                        if(pos.x == end.x && pos.z == end.z) {
                            raw = pos;
                            break;
                        }

                        if (queue.Contains(pos))
                            queue.UpdatePriority(pos, F[pos.ToInt()]);
                        else
                            queue.Enqueue(pos, F[pos.ToInt()]);
                    }
                }

                if (raw.HasValue)
                    break;
            }

            if (raw == null)
                return null;

            Block[,] blocks = Main.instance.GetGameManager().GetBoardManager().GetBlocks();

            // An unwalkable target, such as a block to push, is swapped for its parent, so the
            // path ends beside it.
            if (blocks[raw.Value.x, raw.Value.z].IsWalkable() == false) {
                raw = parents[raw.Value.ToInt()];
            }
        
            if (raw == null)
                return null;

            Stack<Board.Position> stack = new Stack<Board.Position>();
            stack.Push(raw.Value);

            // Parents lead back to start, which has none because its distance 0 is never improved.
            // For start A and route A→B→C the stack gets C, B, A, and popping A leaves B on top.
            while (parents[stack.Peek().ToInt()].HasValue) {
                stack.Push(parents[stack.Peek().ToInt()].Value);
            }

            stack.Pop();

            return stack;
        }

        private List<Board.Position> GetAdjacents(Board.Position pos, Board.Position endPos) {

            List<Board.Position> adjacents = new List<Board.Position>();

            Block[,] blocks = Main.instance.GetGameManager().GetBoardManager().GetBlocks();

            AddPosToList(new Board.Position(pos.x - 1, pos.z), blocks, adjacents, endPos); // left
            AddPosToList(new Board.Position(pos.x + 1, pos.z), blocks, adjacents, endPos); // right
            AddPosToList(new Board.Position(pos.x, pos.z - 1), blocks, adjacents, endPos); // up
            AddPosToList(new Board.Position(pos.x, pos.z + 1), blocks, adjacents, endPos); // down

            return adjacents;
        }

        /// <summary>
        /// Cells outside the grid are dropped; an unwalkable cell is dropped unless it is the
        /// target, so the search can end on it.
        /// </summary>
        private void AddPosToList(Board.Position pos, Block[,] blocks, List<Board.Position> lst, Board.Position endPos)
        {
            if (pos.x < 0 || pos.x >= blocks.GetLength(0)
            || pos.z < 0 || pos.z >= blocks.GetLength(1))
                return;

            Block block = blocks[pos.x, pos.z];

            if (block.IsWalkable() == false)
            {
                if (endPos.x != pos.x || endPos.z != pos.z)
                    return;
            }

            lst.Add(pos);
        }
    }
}
