/*
 * Runs one side of a turn-based board game: it asks the BoardController for the cells where its
 * chip type may be placed, optionally shows them as hints, and ends the turn by handing a cell and
 * a pooled chip to the handler passed to Turn. A shared time bank, currentTime, counts down only
 * while a turn's coroutine runs, refills by TURN_TIME after each finished turn, and falls back to
 * a random legal cell when it runs out. SetChipPref and SetBoardController must be called before
 * Start and Turn, since both read those fields. Subclasses supply ActionTurn, GetName and input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class Player : CommandBehaviour
{
	public delegate void TurnFinishHandler(Container container, Chip chip);

	public static string MESSAGE_ON_PUT_CHIP = "OnPutChip";

	/// <summary>
	/// Holds the handler of the current turn only; StopTurn sets it to null, so a finish outside a
	/// turn reaches no handler.
	/// </summary>
	TurnFinishHandler TurnFinishDelegate =  delegate(Container container, Chip chip){};
	
	Chip.TYPE chipType = Chip.TYPE.WHITE;
	
	bool myTurn = false;
	
	GameObject chipPref = null;

	List<Container> hintList = null;
	
	protected BoardController boardController = null;
	
	protected bool shownHint = false;
	
	/// <summary>
	/// Seconds in the bank when play starts; the bank is not reset per turn, so time left over
	/// carries into the next turn.
	/// </summary>
	float START_TIME = 15.0f;

	float TURN_TIME = 5.0f;
	
	float TIME_MAX = 25.0f;
	
	/// <summary>
	/// Below this many whole seconds the countdown plays a tick once per second; see
	/// DoCheckTimeout.
	/// </summary>
	float PLAY_SOUND_TIME = 6.0f;
	
	float timeoutTime = 30.0f;
	
	Text scoreText = null;

	Image scoreBg = null;

	Progress progress = null;
	
	float currentTime = 0;
	
	Text NumCountText = null;
	
	IEnumerator DoCheckTimeoutEnumerator = null;

	protected Player()
	{
		currentTime = START_TIME;
	}

	void GameReady()
	{
	}

	void GameStart()
	{
		currentTime = START_TIME;
	}

	// Use this for initialization
	protected virtual void Start ()
	{
		Transform scoreTextTr = transform.Find("Score");
		if (scoreTextTr != null)
		{
			scoreText = scoreTextTr.GetComponent<Text>();
		}
		Transform progressTr = transform.Find("Progress");
		if (progressTr != null)
		{
			progress = progressTr.GetComponent<Progress>();
		}
		Transform NumCountTr = transform.Find("NumCount");
		if (NumCountTr != null)
		{
			NumCountText = NumCountTr.GetComponent<Text>();
		}
		Transform scoreBgTr = transform.Find("ScoreBg");
		if (scoreBgTr != null)
		{
			scoreBg = scoreBgTr.GetComponent<Image>();
		}
		// The pool gets chipPref here, so SetChipPref has to run before Start. Unlike the optional
		// lookups above, progress and NumCountText are used unchecked below, so the Progress and
		// NumCount children are required.
		ChipObjectPool.GetInstance().SetPref(chipPref);
		// Shows the bar value as whole seconds, clamped at 0 because the countdown can step just
		// below zero on its last frame.
		progress.Delegate += delegate(float value) { 
			if (value < 0)
			{
				value = 0;
			}
			NumCountText.text = string.Format("{0}", (int)value);
		};
		progress.SetMax(TIME_MAX);
		timeoutTime = TIME_MAX;
		currentTime = START_TIME;
		progress.SetProgress (currentTime);
		SetChipType(chipType);
		UpdateUserInfo();
	}

	protected void UpdateUserInfo()
	{
		Transform playerNameTr = transform.Find("PlayerName");
		if (playerNameTr != null)
		{
			Text playerNameText = playerNameTr.GetComponent<Text>();
			playerNameText.text = GetName();
		}
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		// The expression reduces to currentTime, so the bar simply mirrors the time bank every
		// frame.
		progress.SetProgress(progress.GetProgress() + (currentTime - progress.GetProgress()));
	}


	public virtual void Turn(TurnFinishHandler TurnFinishDelegate)
	{
		this.TurnFinishDelegate = TurnFinishDelegate;
		myTurn = true;
		// With no legal cell, CheckHint has already finished the turn with a null container, so
		// neither ActionTurn nor the timer starts.
		int count = CheckHint(shownHint);
		if (count > 0)
		{
			ActionTurn();
			
			// Stops any countdown left from an earlier turn before starting a new one, so two
			// coroutines never drain the bank at once.
			StopDoCheckTimeoutEnumerator();
			StartCoroutine(DoCheckTimeoutEnumerator = DoCheckTimeout());
		}
	}

	void StopDoCheckTimeoutEnumerator()
	{
		if (DoCheckTimeoutEnumerator != null)
		{
			StopCoroutine(DoCheckTimeoutEnumerator);
			DoCheckTimeoutEnumerator = null;
		}

	}

	protected virtual void Timeout()
	{
		RandomPut();
	}

	protected void RandomPut()
	{
		// Uses the list from the last CheckHint; Random.Range with ints excludes the upper bound,
		// so any index from 0 to Count-1 can be picked.
		List<Container> hintList = GetHintList();
		if (hintList.Count > 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, hintList.Count);
			TurnFinish(hintList[randomIndex]);
		}
		else
		{
			TurnFinish(null);
		}
	}

	IEnumerator DoCheckTimeout()
	{
		int playSoundTime = (int) PLAY_SOUND_TIME;
		// Subtracts each frame's delta until the bank reaches zero or below; StopTurn stops this
		// coroutine when the player moves first.
		while (currentTime > 0)
		{
			int time = (int) currentTime;
			// playSoundTime falls with the whole seconds: starting at 6, a bank of 5.9 gives 5 and
			// plays, then 4.9 gives 4 and plays again, so the tick sounds once per second below
			// six.
			if (time < playSoundTime)
			{
				SoundEffecter.Play(gameObject, "stopwatch_running");
				playSoundTime = time;
			}
			currentTime -= Time.deltaTime;
			yield return null;
		}
		Timeout();

		yield return null;
	}

	
	protected int CheckHint(bool shownHint)
	{
		// Refreshes hintList, which ContainsHint and RandomPut read afterwards.
		hintList = boardController.GetChipHint(chipType);
		if (hintList.Count == 0)
		{
			TurnFinish(null);
		}
		else if (shownHint)
		{
			foreach(Container container in hintList)
			{
				// Each hint is drawn with a freshly borrowed chip of this player's type;
				// removeAllHint in StopTurn clears them.
				boardController.AddHint(InstantiateChip(), container.GetBoardPositionX(), container.GetBoardPositionY());
			}
		}
		return hintList.Count;
	}
	
	public virtual void ActionTurn()
	{

	}

	public bool ContainsHint(Container container)
	{
		bool contains = false;
		if (hintList != null)
		{
			contains = hintList.Contains(container);
		}
		return contains;
	}
	
	protected void TurnFinish(Container container)
	{
		TurnFinish (container, InstantiateChip());
	}

	void TurnFinish(Container container, Chip chip)
	{
		// Copies the handler and turn flag before StopTurn clears them; the flag check makes only
		// the first finish of a turn count, so a touch and a timeout in the same turn cannot both
		// move.
		TurnFinishHandler TurnFinishDelegate = this.TurnFinishDelegate;
		bool myTurn = this.myTurn;
		StopTurn();
		if (TurnFinishDelegate != null && myTurn)
		{
			TurnFinishDelegate.Invoke(container, chip);
			// The bonus is added after the move and capped: 11 seconds left plus 5 gives 16, while
			// 23 plus 5 is cut to 25.
			currentTime += TURN_TIME;
			if (currentTime > TIME_MAX)
			{
				currentTime = TIME_MAX;
			}
		}
	}

	
	/// <summary>
	/// Also reached from TurnFinish and OnDestroy; being virtual, it lets subclasses undo input
	/// hooks on every path by which a turn ends.
	/// </summary>
	public virtual void StopTurn()
	{
		myTurn = false;
		TurnFinishDelegate = null;
		boardController.removeAllHint ();
		
		StopDoCheckTimeoutEnumerator();
	}
	
	public int GetBoardChipTypeLength()
	{
		return boardController.GetBoardChipTypeLength(GetChipType());
	}
	
	public void UpdateScore()
	{
		SetScore(GetBoardChipTypeLength());
	}
	
	public void SetChipType(Chip.TYPE chipType)
	{
		this.chipType = chipType;
		if (scoreText != null)
		{
			// Score text and background take opposite colours to match the chip; scoreBg is
			// assumed present whenever scoreText is.
			switch (this.chipType)
			{
			case Chip.TYPE.BLACK:
				scoreText.color = Color.white;
				scoreBg.color = Color.black;
				break;
			case Chip.TYPE.WHITE:
				scoreText.color = Color.black;
				scoreBg.color = Color.white;
				break;
			}
		}
	}
	
	public void HideScore()
	{
		scoreText.gameObject.SetActive(false);
		scoreBg.gameObject.SetActive(false);
	}

	public void ShowScore()
	{
		scoreText.gameObject.SetActive(true);
		scoreBg.gameObject.SetActive(true);
	}
	
	public void SetChipPref(GameObject chipPref)
	{
		this.chipPref = chipPref;
	}

	public Chip InstantiateChip()
	{
		GameObject chipObject = ChipObjectPool.GetInstance().borrowObject();
		Chip chip = chipObject.GetComponent<Chip>();
		chip.ChangeType(chipType);
		// Pooled objects take the scale of chipPref, so the prefab must be set before any chip is
		// drawn.
		chipObject.transform.localScale = chipPref.transform.localScale;
		chipObject.SetActive(true);
		return chip;
	}
	
	public void SetBoardController(BoardController boardController)
	{
		this.boardController = boardController;
	}

	public virtual void OnPutChip(Chip.TYPE chipType, int x, int y)
	{

	}

	public bool IsMyTurn()
	{
		return myTurn;
	}
	
	public List<Container> GetHintList()
	{
		return hintList;
	}
	
	public Chip.TYPE GetChipType()
	{
		return chipType;
	}

	public void SetScore(int score)
	{
		scoreText.text = score + string.Empty;
	}

	void OnDestroy()
	{
		StopTurn();
	}

	public virtual string GetName()
	{
		return string.Empty;
	}
}
