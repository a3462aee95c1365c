/*
 * Editor tile for one board position, with two sprites: the block on this object's SpriteRenderer
 * and the actor on a child renderer in the Actor sorting layer. Init only sets the visuals, while
 * SetBlock and SetActor also write the change back to the Board owned by LevelEditor.Main.
 */
using BOX;
using UnityEngine;

public class Cell : MonoBehaviour
{
	LevelEditor.Main main;
	public Board.Position pos { get; private set; }
	public Board.Block block { get; private set; }
	public Board.Actor actor { get; private set; }

	/// <summary>
	/// Expression-bodied, so every read performs a fresh Resources.Load call.
	/// </summary>
	static Sprite cell => Resources.Load<Sprite>("LevelEditor/cell");
	static Sprite collectible => Resources.Load<Sprite>("LevelEditor/collectible");
	static Sprite hole => Resources.Load<Sprite>("LevelEditor/hole");
	static Sprite movable => Resources.Load<Sprite>("LevelEditor/movable");
	static Sprite pit => Resources.Load<Sprite>("LevelEditor/pit");
	static Sprite player => Resources.Load<Sprite>("LevelEditor/player");
	static Sprite simple => Resources.Load<Sprite>("LevelEditor/simple");
	static Sprite target => Resources.Load<Sprite>("LevelEditor/target");

	SpriteRenderer blockRnd;
	SpriteRenderer actorRnd;

	void Awake()
	{
		// A SpriteRenderer must already be on the prefab; the actor renderer is added on a child
		// at local zero, so both sprites overlap.
		blockRnd = GetComponent<SpriteRenderer>();
		GameObject actor = new GameObject(name + "(Actor)");
		actor.transform.SetParent(transform);
		actor.transform.localPosition = Vector3.zero;
		actorRnd = actor.AddComponent<SpriteRenderer>();
		actorRnd.sortingLayerName = "Actor";
	}

	/// <summary>
	/// Does not write to the board, so BoardViewer can build cells from existing board data without
	/// writing that data back.
	/// </summary>
	public void Init(LevelEditor.Main main, Board.Position pos, Board.Block block = Board.Block.EMPTY, Board.Actor actor = Board.Actor.EMPTY)
	{
		this.main = main;
		this.pos = pos;
		this.block = block;
		BlockChanged();
		this.actor = actor;
		ActorChanged();
	}

	public void SetBlock(Board.Block block = Board.Block.EMPTY)
	{
		this.block = block;
		BlockChanged();

		// Relies on Init having run first, because main is only assigned there.
		main.GetBoard().SetBlock(pos, block);
	}

	public void SetActor(Board.Actor actor = Board.Actor.EMPTY)
	{
		this.actor = actor;
		ActorChanged();

		main.GetBoard().SetActor(pos, actor);
	}

	void BlockChanged()
	{
		switch (block)
		{
		// Any block value not listed here leaves the previous sprite in place.
		case Board.Block.EMPTY: blockRnd.sprite = cell; break;
		case Board.Block.BASIC: blockRnd.sprite = simple; break;
		case Board.Block.HOLE: blockRnd.sprite = hole; break;
		case Board.Block.PIT: blockRnd.sprite = pit; break;
		case Board.Block.TARGET: blockRnd.sprite = target; break;
		}
	}

	void ActorChanged()
	{
		switch (actor)
		{
		// A null sprite leaves only the block visible.
		case Board.Actor.EMPTY: actorRnd.sprite = null; break;
		case Board.Actor.MOVABLE: actorRnd.sprite = movable; break;
		case Board.Actor.COLLECTIBLE: actorRnd.sprite = collectible; break;
		case Board.Actor.PLAYER: actorRnd.sprite = player; break;
		}
	}

}
