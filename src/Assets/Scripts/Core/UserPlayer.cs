/*
 * A human-controlled player that shows hint cells and ends its turn when a touched-up board cell
 * is one of the hints.
 */
using UnityEngine;

public class UserPlayer : Player
{

	public const string NAME = "Player"; 
	
	public string userName;
	// Use this for initialization

	void Awake()
	{
		userName = NAME;
		shownHint = true;
	}

	protected override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	public override void ActionTurn ()
	{
		base.ActionTurn ();

		// Subscribed only for the turn; StopTurn, which TurnFinish also calls, removes it, so taps
		// between turns are ignored.
		boardController.TouchUpContainerDelegate += TouchUpContainer;
	}
	
	void TouchUpContainer(Container container, Vector3 touchPosition)
	{
		if (IsMyTurn() && ContainsHint(container))
		{
			TurnFinish(container);
		}
	}

	public override void StopTurn ()
	{
		base.StopTurn ();
		boardController.TouchUpContainerDelegate -= TouchUpContainer;
	}

	public override string GetName ()
	{
		return userName;
	}

	public void SetName(string name)
	{
		this.userName = name;
		UpdateUserInfo();
	}
}
