/*
 * Runs the level editor scene. It owns the Board being edited plus the BoardViewer and
 * InputHandler that read it through GetBoard, wires toolbar buttons to click modes, and polls
 * mouse and keyboard each frame. Pressing P serializes the board into PlayerPrefs and loads scene
 * 0. Start checks those keys: when DebugMode is 1, it rebuilds the board from DebugLevelData and
 * re-pads it; otherwise it creates a new Board(1, 8).
 */
using UnityEngine;
using UnityEngine.UI;
using BOX;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

namespace LevelEditor
{
	public class Main : MonoBehaviour
	{
		[Header("UI Blocks")]
		public Button BasicBlockButton;
		public Button HoleBlockButton;
		public Button PitBlockButton;
		public Button TargetBlockButton;
		[Header("UI Moveables")]
		public Button BlockActorButton;
		public Button BreadActorButton;
		public Button PlayerActorButton;
		[Header("UI Delete")]
		public Button DeleteButton;
		[Header("UI Util")]
		public Button TrimButton;
		public Button CenterButton;
		[Header("Prefabs")]
		public GameObject BoardCell;
		public GameObject Highlighter;
		[Header("UI Other")]
		public Text CameraZoom;
		public Text HorzDisp;

		Board board;
		InputHandler inputHandler;
		BoardViewer boardViewer;

		void Start()
		{
			bool isDebug = false;
			//check if debug data
			if(PlayerPrefs.HasKey("DebugMode") && PlayerPrefs.GetInt("DebugMode") == 1)
			{
				//load from debug level
				board = JsonConvert.DeserializeObject<Board>(PlayerPrefs.GetString("DebugLevelData"));
				// Both keys are removed once read, so a later load of this scene starts a new
				// board instead of reloading the same level.
				PlayerPrefs.DeleteKey("DebugMode");
				PlayerPrefs.DeleteKey("DebugLevelData");
				isDebug = true;
			}
			else
			{
				board = new Board(1, 8);
			}
			// Order matters: the BoardViewer constructor draws immediately from GetBoard, so board
			// must already be assigned.
			boardViewer = new BoardViewer(this, BoardCell);
			inputHandler = new InputHandler(this, Highlighter);

			RegisterButtonListeners();
			UpdateCameraZoom();
			UpdateHorzDisp();

			if(isDebug)
			{
				// Board changes do not refresh the cell objects by themselves, so the redraw must
				// follow the trim and expansions; the Trim button repeats this sequence.
				board.Trim();
				board.Expand(Board.Direction.TOP);
				board.Expand(Board.Direction.BOTTOM);
				board.Expand(Board.Direction.RIGHT);
				board.Expand(Board.Direction.LEFT);
				boardViewer.ReDrawBoard();
				boardViewer.CenterBoard();
			}
		}

		void Update()
		{
			Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

			// Hover is updated before the click is read, so MouseClick acts on the cell under the
			// cursor in this frame.
			inputHandler.MouseMove(mouseRay);

			if(Input.GetMouseButtonDown(0))
			{
				inputHandler.MouseClick();
			}

			int dirX = 0;
			int dirY = 0;

			// Up lowers dirY, so holding Up moves the container down; Right raises dirX, so
			// holding Right moves it right.
			if(Input.GetKey(KeyCode.UpArrow))
				dirY -= 1;
			if(Input.GetKey(KeyCode.DownArrow))
				dirY += 1;
			if(Input.GetKey(KeyCode.RightArrow))
				dirX += 1;
			if(Input.GetKey(KeyCode.LeftArrow))
				dirX -= 1;

			boardViewer.MoveBoard(dirX, dirY, Time.deltaTime);

			if(Input.GetKeyDown(KeyCode.S))
			{
			}
			if(Input.GetKeyDown(KeyCode.P))//play
			{
				DebugCurrentLevel();
			}
			if(Input.GetKeyDown(KeyCode.L))
			{
			}
			if(Input.GetKeyDown (KeyCode.Q))
			{
				// Q lowers cameraSize by one and E raises it; no limit is applied before
				// UpdateCameraZoom copies the value to the camera.
				board.cameraSize--;
				UpdateCameraZoom ();
			}
			if(Input.GetKeyDown (KeyCode.E))
			{
				board.cameraSize++;
				UpdateCameraZoom ();
			}
			if(Input.GetKeyDown (KeyCode.N))
			{
				// Changes in steps of 0.25; within this scene the value is only shown in the label
				// and stored on the board.
				board.horzDisp -= 0.25f;
				UpdateHorzDisp ();
			}
			if(Input.GetKeyDown (KeyCode.M))
			{
				board.horzDisp += 0.25f;
				UpdateHorzDisp ();
			}
		}

		public Board GetBoard()
		{
			return board;
		}

		public BoardViewer GetBoardViewer()
		{
			return boardViewer;
		}

		public InputHandler GetInputHandler()
		{
			return inputHandler;
		}


		#region listeners
		void RegisterButtonListeners()
		{
			BasicBlockButton.onClick.AddListener(delegate () { inputHandler.SetMode(InputHandler.ClickMode.BASIC); SetSelected(BasicBlockButton); });
			// Basic starts highlighted to match InputHandler's initial mode, because an unset
			// ClickMode field holds BASIC, the enum's first value.
			BasicBlockButton.GetComponent<Image>().color = Color.gray;
			HoleBlockButton.onClick.AddListener(delegate () { inputHandler.SetMode(InputHandler.ClickMode.HOLE); SetSelected(HoleBlockButton); });
			PitBlockButton.onClick.AddListener(delegate () { inputHandler.SetMode(InputHandler.ClickMode.PIT); SetSelected(PitBlockButton); });
			TargetBlockButton.onClick.AddListener(delegate () { inputHandler.SetMode(InputHandler.ClickMode.TARGET); SetSelected(TargetBlockButton); });

			BlockActorButton.onClick.AddListener(delegate () { inputHandler.SetMode(InputHandler.ClickMode.BLOCK); SetSelected(BlockActorButton); });
			BreadActorButton.onClick.AddListener(delegate () { inputHandler.SetMode(InputHandler.ClickMode.BREAD); SetSelected(BreadActorButton); });
			PlayerActorButton.onClick.AddListener(delegate () { inputHandler.SetMode(InputHandler.ClickMode.PLAYER); SetSelected(PlayerActorButton); });

			DeleteButton.onClick.AddListener(delegate () { inputHandler.SetMode(InputHandler.ClickMode.DELETE); SetSelected(DeleteButton); });

			// Re-pads the board after a trim, then rebuilds and recenters the view.
			TrimButton.onClick.AddListener(delegate ()
			{
				board.Trim();
				board.Expand(Board.Direction.TOP);
				board.Expand(Board.Direction.BOTTOM);
				board.Expand(Board.Direction.RIGHT);
				board.Expand(Board.Direction.LEFT);
				boardViewer.ReDrawBoard();
				boardViewer.CenterBoard();
			});

			CenterButton.onClick.AddListener(delegate () { boardViewer.CenterBoard(); });
		}

		/// <summary>
		/// Sets the selected button and clears out all other buttons.
		/// </summary>
		/// <param name="button">Button.</param>
		void SetSelected(Button button)
		{
			// Resets every mode button to white before greying the chosen one; Trim and Center are
			// not included because they set no mode.
			BasicBlockButton.GetComponent<Image>().color = Color.white;
			HoleBlockButton.GetComponent<Image>().color = Color.white;
			PitBlockButton.GetComponent<Image>().color = Color.white;
			TargetBlockButton.GetComponent<Image>().color = Color.white;
			BlockActorButton.GetComponent<Image>().color = Color.white;
			BreadActorButton.GetComponent<Image>().color = Color.white;
			PlayerActorButton.GetComponent<Image>().color = Color.white;
			DeleteButton.GetComponent<Image>().color = Color.white;

			button.GetComponent<Image>().color = Color.gray;
		}

		/// <summary>
		/// Debugs the current level by sending it to the first scene.
		/// </summary>
		void DebugCurrentLevel ()
		{
			PlayerPrefs.SetInt("DebugMode", 1);
			// The board is sent through Newtonsoft JSON, so only what that serializer writes from
			// Board survives the trip back into Start.
			PlayerPrefs.SetString("DebugLevelData", JsonConvert.SerializeObject(board));
			// The scene change completes on a later frame, so the log line below still runs.
			SceneManager.LoadScene (0);
			Debug.Log ("Entering debug mode...");
		}

		#endregion

		#region util

		/// <summary>
		/// Updates the camera zoom.
		/// </summary>
		void UpdateCameraZoom ()
		{
			CameraZoom.text = "Camera Size: " + board.cameraSize + " (Q/E)";
			// The zoom is kept on the board, so a saved level carries its own camera size.
			Camera.main.orthographicSize = board.cameraSize;
		}

		/// <summary>
		/// Updates the horz disp.
		/// </summary>
		void UpdateHorzDisp ()
		{
			HorzDisp.text = "Horz Disp: " + board.horzDisp + " (N/M)";
		}
		#endregion
	}
}
