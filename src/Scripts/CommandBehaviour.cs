using UnityEngine;
using System.Collections.Generic;

public class CommandBehaviour : MonoBehaviour
{
	public delegate void Command(GameObject gameObject);

	Queue<Command> commandQueue = new Queue<Command>();

	// Any thread may add a command; Update runs them on the main thread, one a frame.
	public void AddMainThreadCommand(Command command)
	{
		lock (commandQueue)
		{
			commandQueue.Enqueue(command);
		}
	}

	protected virtual void Update()
	{
		Command command = null;
		lock (commandQueue)
		{
			if (commandQueue.Count > 0)
			{
				command = commandQueue.Dequeue();
			}
		}
		if (command != null)
		{
			command(gameObject);
		}
	}
}
