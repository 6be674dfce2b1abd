using UnityEngine;

public class NetworkPlayer : Player
{
	FightData fightData = null;

	NetworkPlayerClient networkPlayerClient = null;

	int[] putPosition = null;

	public void SetFightData(FightData fightData)
	{
		this.fightData = fightData;
	}

	// Plays the squares that arrive, on the main thread, when it is its turn.
	public void SetTcpClient(NetworkPlayerClient networkPlayerClient)
	{
		this.networkPlayerClient = networkPlayerClient;
		networkPlayerClient.PutChipDelegate += delegate(int x, int y)
		{
			AddMainThreadCommand(delegate(GameObject gameObject)
			{
				putPosition = new int[] { x, y };
				PutChip(gameObject);
			});
		};
	}

	public override void ActionTurn()
	{
		base.ActionTurn();
		AddMainThreadCommand(PutChip);
	}

	void PutChip(GameObject gameObject)
	{
		if (IsMyTurn() && putPosition != null)
		{
			foreach (Container container in GetHintList())
			{
				if (container.GetBoardPositionX() == putPosition[0] && container.GetBoardPositionY() == putPosition[1])
				{
					putPosition = null;
					TurnFinish(container);
					break;
				}
			}
		}
	}

	// Sends the other colour's moves to the opponent.
	public override void OnPutChip(Chip.TYPE chipType, int x, int y)
	{
		if (chipType != GetChipType())
		{
			networkPlayerClient.SendPutChip(x, y);
		}
	}

	// The opponent's own game times out and sends that move.
	protected override void Timeout()
	{
	}

	public override string GetName()
	{
		return fightData.nickname.TrimEnd('\0');
	}
}
