/*
 * Turns mouse input into board edits. MouseMove raycasts to find the Cell under the cursor and
 * tints a highlighter green or red, depending on whether the current ClickMode may be placed
 * there. MouseClick then applies that mode to the remembered cell, grows the board when the edit
 * touches an edge, and triggers a redraw. hoveredCell is shared state, so MouseClick acts on
 * whatever the latest MouseMove found.
 */
using BOX;
using UnityEngine;

namespace LevelEditor
{
	public class InputHandler
	{
		public enum ClickMode
		{
			BASIC,
			HOLE,
			PIT,
			TARGET,
			BLOCK,
			BREAD,
			PLAYER,
			DELETE
		}

		Main main;
		ClickMode mode;

		static Color VALID = new Color(0.1f, 1f, 0.1f, 0.4f);
		static Color INVALID = new Color(1f, 0.1f, 0.1f, 0.4f);
		/// <summary>
		/// Parking position that hides the highlighter when no cell is hovered.
		/// </summary>
		static Vector2 OFF_SCREEN = new Vector2(100, 100);

		SpriteRenderer highlighterRnd;
		Cell hoveredCell;

		public InputHandler(Main main, GameObject highlighter)
		{
			this.main = main;
			GameObject newHighlighter = GameObject.Instantiate(highlighter);
			newHighlighter.name = "Highlighter";
			highlighterRnd = newHighlighter.GetComponent<SpriteRenderer>();
			highlighterRnd.gameObject.transform.position = OFF_SCREEN;
		}

		public void SetMode(ClickMode mode)
		{
			this.mode = mode;
		}

		public void MouseMove(Ray mouseRay)
		{
			// Casts a 2D ray up to 10 units; a hit on anything not tagged Cell counts as no hover.
			RaycastHit2D hit = Physics2D.Raycast(mouseRay.origin, mouseRay.direction, 10f);

			if (hit.collider == null || !hit.collider.gameObject.CompareTag("Cell"))
			{
				hoveredCell = null;
				highlighterRnd.gameObject.transform.position = OFF_SCREEN;
				return;
			}

			hoveredCell = hit.collider.GetComponent<Cell>();
			if(CanPlaceAt(hoveredCell))
			{
				highlighterRnd.color = VALID;
			}
			else
			{
				highlighterRnd.color = INVALID;
			}

			highlighterRnd.gameObject.transform.position = hit.collider.transform.position;
		}

		public void MouseClick()
		{
			if(hoveredCell == null)
			{
				return;
			}

			if(!CanPlaceAt(hoveredCell))
			{
				return;
			}

			switch(mode)
			{
			case ClickMode.BASIC: hoveredCell.SetBlock(Board.Block.BASIC); break;
				case ClickMode.HOLE: hoveredCell.SetBlock(Board.Block.HOLE); break;
				case ClickMode.PIT: hoveredCell.SetBlock(Board.Block.PIT); break;
				case ClickMode.TARGET: hoveredCell.SetBlock(Board.Block.TARGET); break;
				case ClickMode.BLOCK: hoveredCell.SetActor(Board.Actor.MOVABLE); break;
				case ClickMode.BREAD: hoveredCell.SetActor(Board.Actor.COLLECTIBLE); break;
				case ClickMode.PLAYER: hoveredCell.SetActor(Board.Actor.PLAYER); break;
				// Removes an existing actor first; only a cell without an actor loses its block,
				// so clearing a cell that holds both takes two clicks.
				case ClickMode.DELETE: if (hoveredCell.actor != Board.Actor.EMPTY) 
													hoveredCell.SetActor(Board.Actor.EMPTY); 
												else 
													hoveredCell.SetBlock(Board.Block.EMPTY); 
												break;
			}

			CheckForBoardExpand();
		}

		void CheckForBoardExpand()
		{
			// Position x holds the row and z the column. On a 5-row board, row 0 expands BOTTOM
			// and row 4 expands TOP; column 0 expands RIGHT, which matches the viewer drawing
			// column 0 furthest right. The redraw happens after every click, even when nothing
			// grew.
			Board.Position pos = hoveredCell.pos;
			int r = pos.x;
			int c = pos.z;
			int rows = main.GetBoard().GetHeight();
			int cols = main.GetBoard().GetWidth();
			if (r < 1)
				main.GetBoard().Expand(Board.Direction.BOTTOM);
			if (r > rows - 2)
				main.GetBoard().Expand(Board.Direction.TOP);
			if (c < 1)
				main.GetBoard().Expand(Board.Direction.RIGHT);
			if (c > cols - 2)
				main.GetBoard().Expand(Board.Direction.LEFT);
			main.GetBoardViewer().ReDrawBoard();
		}

		bool CanPlaceAt(Cell cell)
		{
			// Block modes and delete fit anywhere. Actors need a non-empty block; collectibles
			// also refuse pits, and the player refuses pits and targets.
			switch(mode)
			{
			case ClickMode.BASIC:
			case ClickMode.HOLE:
			case ClickMode.PIT:
			case ClickMode.TARGET:
			case ClickMode.DELETE:
				return true;
			case ClickMode.BLOCK:
				return cell.block != Board.Block.EMPTY;
			case ClickMode.BREAD:
				return cell.block != Board.Block.EMPTY && cell.block != Board.Block.PIT;
			case ClickMode.PLAYER:
				return cell.block != Board.Block.EMPTY && cell.block != Board.Block.PIT && cell.block != Board.Block.TARGET;
			default:
				return false;
			}
		}
	}
}
