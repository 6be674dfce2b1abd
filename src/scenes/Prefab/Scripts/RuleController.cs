/*
 * Runs the rules and flow of a two-player board game on two player containers, A at index 0 and B
 * at index 1. Menu buttons choose human or computer players and colours, and each choice builds a
 * Player component on a container through PlayerFactory. A game then seeds four centre chips and
 * alternates turns by taking turnIndex modulo two, starting with the black player. Each finished
 * turn puts the chip and tells every player; after the board check and a short delay, scores
 * update and the game either ends or passes the turn. Reset, GoMainMenu and GameRestart clear the
 * shared board and turn state.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class RuleController : CommandBehaviour {
	protected enum GameStatus{
		NoPlay,
		GamePlaying
	}
	/// <summary>
	/// Counts turns and only grows during a game; GetPlayer takes it modulo the player count, and
	/// Reset sets it back to -1.
	/// </summary>
	private int turnIndex = -1;
	/// <summary>
	/// Consecutive passes minus one: it is -1 after any placed chip and 0 after one pass, and once
	/// it exceeds 4 the next finished turn ends the game.
	/// </summary>
	private int notPut = -1;
	GameObject[] playerList;

	public GameObject ChipPref;
	public BoardController boardController;
	public PlayerCameraController playerCameraController;

	public GameObject GameStartPopup;
	public GameObject GameOverPopup;
	public GameObject PlayerColorPopup;
	public GameObject PausePopup;
	public GameObject LevelPopup;
	public GameObject NetworkPopup;

	public GameObject PlayerContainerA;
	public GameObject PlayerContainerB;
	/// <summary>
	/// Colour picked first since the last Reset; ChoiceLevel gives the computer the opposite
	/// colour, so this must be set before a level is chosen.
	/// </summary>
	private Chip.TYPE? firstPlayerType;
	public GameObject UI;
	public GameObject ConnectionPref;

	private InterstitialAd interstitial;
	protected GameStatus gameStatus;


	private void Awake(){
		interstitial = new InterstitialAd("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
		// Built in Awake so the list exists before Start and any button handler; its order fixes A
		// as index 0 and B as index 1.
		playerList = new GameObject[]{
			PlayerContainerA,
			PlayerContainerB
		
		};
	}

	// Use this for initialization
	public virtual void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		ScreenSize.Instance.SetResolution (1920, 1080);
		ChipObjectPool.GetInstance().SetPref(ChipPref);
		GoMainMenu();

	}

	private void GameReady(){}
	
	/// <summary>
	/// Requests the interstitial at game start so it may be loaded by the time GameFinish tries to
	/// show it.
	/// </summary>
	private void GameStart(){
		
		interstitial.LoadAd(new AdRequest.Builder().Build());
		// One less than the black player's index because NextTurn increments first: with black in
		// B (index 1), turnIndex becomes 0 and the first turn goes to B.
		turnIndex = this.GetStartIndex()-1;
		this.gameStatus = GameStatus.GamePlaying;
		this.UI.SetActive (true);
		// Indexes 0 and 1 are always containers A and B, whatever their colours, so A's chips seed
		// (3,3) and (4,4) and B's chips take the other diagonal.
		Player firstPut = this.GetPlayer(0).GetComponent<Player> ();
		Player secondPut = this.GetPlayer(1).GetComponent<Player>();
		this.boardController.put(3, 3, firstPut.InstantiateChip ());
		this.boardController.put(4, 4, firstPut.InstantiateChip ());
		this.boardController.put(4, 3, secondPut.InstantiateChip ());
		this.boardController.put(3, 4, secondPut.InstantiateChip ());
		this.NextTurn ();

	}
	private Player ApplyPlayerData(Player player){
		player.SetChipPref (this.ChipPref);
		player.SetBoardController (this.boardController);
		return player;
	}

	private GameObject GetEmpty(){

		int index = this.playerList.Length;
		while(--index > -1){
			if(this.playerList[index].GetComponent<Player>() == null){
				return this.playerList[index];
			}
		}
		return null;
	}
	protected void Reset(){
		
		turnIndex = -1;
		notPut = -1;
		this.firstPlayerType = null;
		this.boardController.removeAllHint ();
		this.boardController.removeAllChip ();
		this.StopPlayerAll ();
		
	}
	/// <summary>
	/// Scans from the last container down and returns the index of the first one holding a black
	/// Player, or -1 when none is black.
	/// </summary>
	private int GetStartIndex(){
		int index = playerList.Length;
		while(--index > -1){
			Player player = playerList[index].GetComponent<Player>();
			if(player != null && player.GetChipType() == Chip.TYPE.BLACK){
				break;
			}
		}
		return index;
	}
	private void NextTurn(){
		turnIndex++;
		GameObject player = GetPlayer(turnIndex);
		Player script = player.GetComponent<Player>();
		if(script){
			script.Turn (this.TurnFinish);
		}


	}
	private GameObject GetPlayer(int turnIndex){
		// Wraps the growing turn counter onto the list: with two containers, turn 3 gives index 1
		// (B) and turn 4 gives index 0 (A).
		return playerList [turnIndex % playerList.GetLength (0)];
	}

	/// <summary>
	/// Callback each Player calls when its turn ends; a null container or chip means that player
	/// passed.
	/// </summary>
	private void TurnFinish(Container container,Chip chip){

		boardController.put (container, chip);

		// Checked before this call is counted, so starting from -1, six passes in a row raise
		// notPut to 5 and the seventh finished turn ends the game.
		if (notPut > 4) {
			this.GameFinish ();
		} else {
			if (container == null || chip == null) {
				this.NextTurn ();
				notPut++;
			} else {
				// Players learn of the move before the board reacts, and the pass counter restarts
				// at -1.
				this.OnPutChip (chip.GetChipType (), container.GetBoardPositionX (), container.GetBoardPositionY ());
				notPut = -1;
				// When the board check calls back, the 0.1 s delay runs the score update before
				// the finish test, so scores are current before the game can end.
				boardController.CheckPutChipInBoard (
					container.GetBoardPositionX (),
					container.GetBoardPositionY (),
					delegate() {
						StartCoroutine (CoroutineUtil.DoDelay (0.1f, delegate() {
							this.UpdateScoreAll ();
							this.CheckGameFinish ();
						}));
					}
				);
			}
		}
	}

	private void OnPutChip(Chip.TYPE chipType,int x,int y){
		foreach (GameObject player in this.playerList) {
			Player script = player.GetComponent<Player>();
			if(script != null){
				script.OnPutChip(chipType, x, y);
			}
		}
	}

	public void HidePopupAll(){
		this.GameStartPopup.SetActive (false);
		this.GameOverPopup.SetActive (false);
		this.PlayerColorPopup.SetActive (false);
		this.PausePopup.SetActive (false);
		this.LevelPopup.SetActive (false);
		this.NetworkPopup.SetActive (false);
	}

	private void CheckGameFinish(){
		if (boardController.GetCheckGameFinish ()) {

			this.GameFinish ();

		} else {
			
			this.NextTurn ();

		}
	}
	private void UpdateScoreAll(){
		foreach (GameObject player in this.playerList) {
			Player script = player.GetComponent<Player>();
			if(script)script.UpdateScore();
		}
	}
	public void CallSinglePlayer(){
		this.GameStartPopup.SetActive (false);
		playerCameraController.SetDestination (PlayerCameraController.DESTINATION.CHOICE_COLOR,delegate() {
			this.PlayerColorPopup.SetActive (true);
		});
	}
	public void CallTwoPlayer(){
		this.GameStartPopup.SetActive (false);
		// Both colours get human players, and black, chosen first, becomes firstPlayerType.
		this.ChoiceColor(Chip.TYPE.BLACK,PlayerFactory.USER_PLAYER);
		this.ChoiceColor(Chip.TYPE.WHITE,PlayerFactory.USER_PLAYER);
		this.GameStartPopup.SetActive (false);

		// GAME_READY is sent at once, and GAME_START only after the camera reaches the game view.
		Broadcast.Call (BroadcastMessageKey.MESSAGE_GAME_READY, null);
		this.playerCameraController.SetDestination (PlayerCameraController.DESTINATION.GAME_READY,delegate() {
			Broadcast.Call (BroadcastMessageKey.MESSAGE_GAME_START, null);
		});
	}
	public void CallChoiceColorBlack(){
		this.ChoiceColor (Chip.TYPE.BLACK,PlayerFactory.USER_PLAYER);
		this.PlayerColorPopup.SetActive (false);
		this.playerCameraController.SetDestination (PlayerCameraController.DESTINATION.SELECT_COLOR_ROTATION,delegate() {
			this.LevelPopup.SetActive(true);
		});
	}
	public void CallChoiceColorWhite(){
		this.ChoiceColor (Chip.TYPE.WHITE,PlayerFactory.USER_PLAYER);
		this.PlayerColorPopup.SetActive (false);
		this.playerCameraController.SetDestination (PlayerCameraController.DESTINATION.SELECT_COLOR_ROTATION,delegate() {
			this.LevelPopup.SetActive(true);
		});
	}
	protected Player ChoiceColor(Chip.TYPE type,int player_key){
		// GetPlayer takes the enum value modulo two to pick the container, so each colour always
		// lands in the same container.
		int index = (int)type;

		if (!this.firstPlayerType.HasValue) {
			this.firstPlayerType = type;
		}
		Player player = PlayerFactory.Build(player_key,GetPlayer(index));

		this.ApplyPlayerData (player);
		player.SetChipType (type);
		return player;
	}
	public void CallChoiceEasy(){
		ChoiceLevel (PlayerFactory.EASY_COMPUTER);
	}
	public void CallChoiceMedium(){
		ChoiceLevel(PlayerFactory.MEDIUM_COMPUTER);
	}
	public void CallChoiceHard(){
		ChoiceLevel(PlayerFactory.HARD_COMPUTER);
	}
	public void CallNetworkPopup(){
		NetworkPopup.SetActive (true);
	}
	public void ClickSoundPlay(){
		SoundEffecter.Play (this.gameObject, "click");
	}

	private void ChoiceLevel(int player_key){
		// Value throws when no colour has been chosen yet, so this must follow
		// CallChoiceColorBlack or CallChoiceColorWhite during the same setup.
		Chip.TYPE type = Chip.GetReverseType(this.firstPlayerType.Value);

		this.ChoiceColor (type, player_key);
		LevelPopup.SetActive (false);
		Broadcast.Call (BroadcastMessageKey.MESSAGE_GAME_READY, null);
		this.playerCameraController.SetDestination (PlayerCameraController.DESTINATION.GAME_READY,delegate() {
			Broadcast.Call (BroadcastMessageKey.MESSAGE_GAME_START, null);
		});

	}
	public virtual void GoMainMenu(){
		// Reset stops turns and clears the board before RemovePlayerAll destroys the Player
		// components, which leaves both containers without a Player.
		this.Reset ();
		this.HidePopupAll ();
		this.RemovePlayerAll ();
		GameStartPopup.SetActive (true);

	}
	public void RemovePlayerAll(){
		if (playerList != null) {
			int index = playerList.Length;
			Player player;
			while(--index > -1){
				player = playerList[index].GetComponent<Player> ();
				if(player != null){
					player.StopTurn ();
					// StopTurn runs before Destroy so a player in mid-turn is halted first;
					// Destroy removes only the Player component and leaves the container.
					Destroy(player);
				}
			}
		}
	}
	public void StopPlayerAll(){
		if (playerList != null) {
			Player player;
			int index = playerList.Length;
			while(--index > -1){
				player = playerList[index].GetComponent<Player> ();
				if(player != null){
					player.StopTurn ();
				}
			}
		}
	}
	public virtual void GameRestart(){
		Player playerA = this.PlayerContainerA.GetComponent<Player>();
		Player playerB = this.PlayerContainerB.GetComponent<Player>();
		// A restart needs both players from the last setup: it keeps them, clears board and turn
		// state, and sends ready and start at once without the camera move.
		if(playerA != null && playerB != null){
			this.Reset();
			this.HidePopupAll ();
			Broadcast.Call (BroadcastMessageKey.MESSAGE_GAME_READY, null);
			Broadcast.Call (BroadcastMessageKey.MESSAGE_GAME_START, null);

		}


	}

	public void ShowPausePopup(){
		PausePopup.SetActive (true);
	}
	public virtual void GameFinish(){
		this.gameStatus = GameStatus.NoPlay;
		this.GameOverPopup.SetActive (true);
		GameOverPopupController popupController = this.GameOverPopup.GetComponent<GameOverPopupController>();
		popupController.ViewUpdateTitle(this.PlayerContainerA.GetComponent<Player>(),this.PlayerContainerB.GetComponent<Player>());

		// The integer Range excludes its upper bound, so this yields 0 or 1; the ad is tried in
		// about half of finished games, half a second later, and only if it has loaded.
		if (Random.Range (0, 2) == 1) {
			StartCoroutine (CoroutineUtil.DoDelay (0.5f, delegate() {
				if (this.interstitial.IsLoaded ()) {
					this.interstitial.Show ();
				}
			}));
		}

		StopPlayerAll();
	}
}
