/*
 * Calls Think, which here makes a random put, THINK_TIME seconds after its turn starts; StopTurn
 * cancels a call still pending, so a turn stopped early puts nothing.
 */
using UnityEngine;
using System.Collections;

public class EasyComputerPlayer : Player
{
	public const float THINK_TIME = 1.0f;

	IEnumerator DoThinkEnumerator = null;

	// Moves about a second after its turn starts.
	public override void ActionTurn()
	{
		base.ActionTurn();
		StartCoroutine(DoThinkEnumerator = CoroutineUtil.DoDelay(THINK_TIME, Think));
	}

	protected virtual void Think()
	{
		RandomPut();
	}

	public override void StopTurn()
	{
		base.StopTurn();
		if (DoThinkEnumerator != null)
		{
			StopCoroutine(DoThinkEnumerator);
			DoThinkEnumerator = null;
		}
	}
}
