/*
 * Runs a callback once after the given seconds, when started as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class CoroutineUtil
{
	public delegate void Callback();

	public static IEnumerator DoDelay(float seconds, Callback callback)
	{
		yield return new WaitForSeconds(seconds);
		callback();
	}
}
