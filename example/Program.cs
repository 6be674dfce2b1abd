// Starts the game on the stand-in engine in real time and reads one command a line (see Scene.Execute);
// the game's servers are the stand-in in stubs/GameServer, on this machine.
using System;
using System.Collections.Concurrent;
using System.Threading;

public class Program
{
	public const string API_URL = "http://127.0.0.1:8099/api/othello/";
	public const string HALL_IP = "127.0.0.1";
	public const int HALL_PORT = 9999;

	public static void Main()
	{
		Scene scene = new Scene(API_URL, HALL_IP, HALL_PORT);
		scene.RealTime = true;
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(delegate()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Add(line);
			}
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		scene.Wait(Scene.SETTLE_TIME);
		Console.Write(scene.Screen());
		while (!lines.IsCompleted)
		{
			string line;
			if (!lines.TryTake(out line))
			{
				scene.Frame();
			}
			else if (line.Trim() == "quit")
			{
				break;
			}
			else
			{
				scene.Execute(line);
				Console.Write(scene.Screen());
			}
		}
	}
}
