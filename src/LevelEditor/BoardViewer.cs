/*
 * Builds the editor's grid of Cell objects under a "Board" container, one cell per board position,
 * and pans or recenters that container. ReDrawBoard discards the whole container, so cells are
 * rebuilt from board data after each edit.
 */
using BOX;
using UnityEngine;

namespace LevelEditor
{
	public class BoardViewer
	{
		Main main;
		Transform container;
		GameObject cellPrefab;

		private const float CELL_SIZE = 1f;

		public BoardViewer(Main main, GameObject cellPrefab)
		{
			this.main = main;
			this.container = new GameObject("Board").transform;
			this.cellPrefab = cellPrefab;
			DrawBoard();
		}

		public void ReDrawBoard()
		{
			GameObject.Destroy(container.gameObject);
			container = new GameObject("Board").transform;
			DrawBoard();
		}

		void DrawBoard()
		{
			CenterBoard();

			// Starts at the top-right corner; for width 8, x = 4.5, and columns step left one unit
			// to -2.5, so the column index grows leftward and the row index grows downward.
			float i = 0.5f + CELL_SIZE * main.GetBoard().GetWidth() / 2.0f;
			float j = 0.5f + CELL_SIZE * main.GetBoard().GetHeight() / 2.0f;

			float xStart = i;

			for(int r = 0; r < main.GetBoard().GetHeight(); r++)
			{
				for(int c = 0; c < main.GetBoard().GetWidth(); c++)
				{
					GameObject newCell = GameObject.Instantiate(cellPrefab);
					newCell.transform.SetParent(container);
					newCell.transform.localPosition = new Vector3(i, j, 0);
					i -= 1.0f;

					Board.Position newPos = new Board.Position(r, c);
					newCell.GetComponent<Cell>().Init(
						main, 
						newPos, 
						main.GetBoard().GetBlock(newPos), 
						main.GetBoard().GetActor(newPos)
					);
				}
				i = xStart;
				j -= 1;
			}
		}

		public void MoveBoard(int x, int y, float dTime)
		{
			// Pans at 4 units per second in each direction that is held.
			container.Translate(new Vector3(x * dTime * 4.0f, y * dTime * 4.0f, 0));
		}

		public void CenterBoard()
		{
			container.position = Vector3.zero;
		}
	}
}
