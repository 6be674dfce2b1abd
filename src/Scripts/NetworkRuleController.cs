/*
 * Extends RuleController with online play. On start it logs in by posting the device identifier
 * and shows the returned nickname and win/lose record, and the nickname can be changed with
 * another post. Joining the hall creates the connection object and sends the player's info once
 * connected. On a fight message that object is replaced by a per-match client that joins the room
 * and starts a game, with the user on the color opposite the network player. Wins and losses are
 * counted locally and posted, and callbacks from the network clients queue their work through
 * AddMainThreadCommand.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class NetworkRuleController : RuleController
{
    private NetworkPlayerClient networkPlayerClient;
    [SerializeField]
    protected GameObject Connection;
    private LoginData loginData;
    private HttpServer httpServer;
    public Text UsernickName;
    public InputField InputFieldUsernickName;
    public Text Versus;
    public Text SameNickname;
    public string ApiUrl = "http://203.0.113.10/api/othello/";

    public override void Start()
    {
        base.Start();
        // The HttpServer component is reused when present and added otherwise.
        httpServer = base.gameObject.GetComponent<HttpServer>();
        if (httpServer == null)
        {
            httpServer = base.gameObject.AddComponent<HttpServer>();
        }
        this.httpServer.POST(this.ApiUrl + "login.php", this.makeParams(), delegate (string result)
        {
            JsonData jsonData = JsonMapper.ToObject(result);
            // Only status 200 replaces loginData; any other reply leaves loginData null and the
            // fields blank.
            if ((int)jsonData["status"] == 200)
            {
                string json = JsonMapper.ToJson(jsonData["data"]);
                this.loginData = JsonUtility.FromJson<LoginData>(json);
                this.UpdateUserInfo();
            }
        });

        // Runs before the reply arrives, so the fields start cleared and are filled in when the
        // login callback calls UpdateUserInfo again.
        UpdateUserInfo();
    }
    public void UpdateUserInfo()
    {
        // Clears the three fields first so they stay blank while loginData is null. The versus
        // text fills the localized pattern with wins as {0} and losses as {1}.
        UsernickName.text = string.Empty;
        InputFieldUsernickName.text = string.Empty;
        Versus.text = string.Empty;
        if (loginData != null)
        {
            UsernickName.text = loginData.nickname;
            InputFieldUsernickName.text = loginData.nickname;
            Versus.text = string.Format(LanguagesText.GetLanguages("versus"), loginData.win, loginData.lose);
            SameNickname.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every request is keyed by the device's unique identifier, and callers add further fields to
    /// this fresh dictionary.
    /// </summary>
    private Dictionary<string, string> makeParams()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("uuid", SystemInfo.deviceUniqueIdentifier);
        return dictionary;
    }

    public void CallNetworkConnection()
    {
        // Does nothing while a hall connection exists or before login has succeeded, so repeated
        // calls create only one connection.
        if (this.Connection == null && this.loginData != null)
        {
            this.Connection = GameObject.Instantiate<GameObject>(ConnectionPref);
            this.Connection.transform.parent = UI.transform;
            this.Connection.transform.localPosition = new Vector3(-643f, 264f, 0f);
            this.Connection.transform.localScale = new Vector3(1f, 1f, 1f);
            HallTCPClient hallTCPClient = this.Connection.GetComponent<HallTCPClient>();
            hallTCPClient.ConnectionDelegate += delegate
            {
                hallTCPClient.SendInfo(this.loginData.nickname, this.loginData.grade, this.loginData.win, this.loginData.lose, "en");
            };
            // On a fight, the hall connection is shut down and destroyed before the match client
            // starts. Connection is cleared so a later CallNetworkConnection can create a new one.
            hallTCPClient.FightDelegate += delegate (FightData fightData)
            {
                base.AddMainThreadCommand(delegate (GameObject gameObject)
                {
                    this.Connection.GetComponent<HallTCPClient>().OnDestroy();
                    GameObject.Destroy(this.Connection);
                    this.Connection = null;
                    this.fightNetworkPlayer(fightData);
                });
            };
        }
    }

    public void CallChangeNickname()
    {
        Dictionary<string, string> paramsText = this.makeParams();
        paramsText["nickname"] = InputFieldUsernickName.text;
        this.httpServer.POST(this.ApiUrl + "update_nickname.php", paramsText, delegate (string result)
        {
            JsonData jsonData = JsonMapper.ToObject(result);
            if ((int)jsonData["status"] == 200)
            {
                string json = JsonMapper.ToJson(jsonData["data"]);
                this.loginData = JsonUtility.FromJson<LoginData>(json);
                this.UpdateUserInfo();
            }
            else
            {
                // Every non-200 reply is shown as the same-nickname message.
                SameNickname.gameObject.SetActive(true);
            }
        });
    }

    /// <summary>
    /// The client sends the room id once connected, and the game starts only when the server sends
    /// a color.
    /// </summary>
    public void fightNetworkPlayer(FightData fightData)
    {
        SameNickname.gameObject.SetActive(false);
        this.networkPlayerClient = new NetworkPlayerClient();
        this.networkPlayerClient.ConnectionDelegate += delegate
        {
            this.networkPlayerClient.SendRoomdInfo(fightData.roomId);
        };
        this.networkPlayerClient.GameStartDelegate += delegate (int color)
        {
            base.AddMainThreadCommand(delegate (GameObject gameObject)
            {
                this.NetworkGameSetart(color, fightData, this.networkPlayerClient);
            });
        };
        this.networkPlayerClient.LogoutDelegate += delegate
        {
            base.AddMainThreadCommand(delegate (GameObject gameObject)
            {
                // An opponent's logout during play counts as a win for this side; outside play it
                // is ignored.
                if (this.gameStatus == GameStatus.GamePlaying)
                {
                    this.networkPlayerClient = null;
                    this.Win();
                }
            });
        };
        this.networkPlayerClient.RequstRestartDelegate += delegate
        {
            base.AddMainThreadCommand(delegate (GameObject gameObject)
            {
                // An opponent's restart request during play is that side's forfeit, so it is
                // counted here as a win.
                if (this.gameStatus == GameStatus.GamePlaying)
                {
                    this.Win();
                }
            });
        };
        this.networkPlayerClient.StartConnect(fightData.ip, fightData.port);
    }

    public void Win()
    {
        // Status is set to NoPlay before GameFinish so GameFinish skips its network branch, and
        // the result is counted once, by OnWin.
        this.gameStatus = GameStatus.NoPlay;
        this.GameFinish();
        GameOverPopup.GetComponent<GameOverPopupController>().ShowWin();
        this.OnWin();
    }

    public void Lose()
    {
        this.gameStatus = GameStatus.NoPlay;
        this.GameFinish();
        GameOverPopup.GetComponent<GameOverPopupController>().ShowLose();
        this.OnLose();
    }

    /// <summary>
    /// At a normal end of a networked game, the chip counts decide the record: a UserPlayer lead is
    /// a win, a NetworkPlayer lead is a loss, and a tie changes neither.
    /// </summary>
    public override void GameFinish()
    {
        if (this.gameStatus == GameStatus.GamePlaying)
        {
            if (IsNetworkGame())
            {
                GameOverPopupController gameOverPopupController = GameOverPopup.GetComponent<GameOverPopupController>();
                Player player = gameOverPopupController.CheckWin(PlayerContainerA.GetComponent<Player>(), PlayerContainerB.GetComponent<Player>());
                if (player is UserPlayer)
                {
                    this.OnWin();
                }
                else if (player is NetworkPlayer)
                {
                    this.OnLose();
                }
            }
        }
        base.GameFinish();
    }

    public override void GameRestart()
    {
        // Restarting a networked game mid-play is a forfeit: this side records a loss and asks the
        // opponent to restart, which the opponent handles as a win. In a networked game outside
        // play, nothing happens.
        if (IsNetworkGame())
        {
            if (this.gameStatus == GameStatus.GamePlaying)
            {
                HidePopupAll();
                Lose();
                networkPlayerClient.SendRequstRestart();
            }
        }
        else
        {
            base.GameRestart();
        }
    }

    public bool IsNetworkGame()
    {
        // True when either seat holds a NetworkPlayer component.
        Player PlayerA = PlayerContainerA.GetComponent<Player>() as NetworkPlayer;
        Player PlayerB = PlayerContainerB.GetComponent<Player>() as NetworkPlayer;
        return PlayerA != null || PlayerB != null;
    }

    public void OnWin()
    {
        if (loginData != null)
        {
            // The counter is raised and shown locally before the result is posted, and the post's
            // reply is not read.
            loginData.win = loginData.win + 1;
            this.UpdateUserInfo();
            this.PostVersus("win");
        }
    }
    public void OnLose()
    {
        if (loginData != null)
        {
            this.loginData.lose = this.loginData.lose + 1;
            this.UpdateUserInfo();
            this.PostVersus("lose");
        }
    }

    public void PostVersus(string versus)
    {
        Dictionary<string, string> paramsText = this.makeParams();
        paramsText.Add("versus", versus);
        this.httpServer.POST(this.ApiUrl + "versus.php", paramsText, null);
    }
    /// <summary>
    /// Queues two commands. The first clears the board, popups and players. The second seats the
    /// network player on the received color and the user on the reverse, then broadcasts the ready
    /// and start messages.
    /// </summary>
    private void NetworkGameSetart(int color, FightData data, NetworkPlayerClient networkPlayerClient)
    {
        base.AddMainThreadCommand(delegate
        {
            this.Reset();
            base.HidePopupAll();
            base.RemovePlayerAll();
        });
        base.AddMainThreadCommand(delegate
        {
            Chip.TYPE type = Chip.getChipTypeByInt(color);
            UserPlayer userPlayer = (UserPlayer)this.ChoiceColor(Chip.GetReverseType(type), PlayerFactory.USER_PLAYER);
            NetworkPlayer networkPlayer = (NetworkPlayer)this.ChoiceColor(type, PlayerFactory.NETWORK_PLAYER);
            userPlayer.SetName(this.loginData.nickname);
            networkPlayer.SetFightData(data);
            networkPlayer.SetTcpClient(networkPlayerClient);
            Broadcast.Call(BroadcastMessageKey.MESSAGE_GAME_READY, null);
            Broadcast.Call(BroadcastMessageKey.MESSAGE_GAME_START, null);
        });
    }

    public override void GoMainMenu()
    {
        if (this.gameStatus == GameStatus.GamePlaying)
        {
            // Leaving mid-game closes the match client and counts a loss.
            if (IsNetworkGame())
            {
                this.networkPlayerClient.OnDestroy();
                this.OnLose();
            }
        }
        base.GoMainMenu();
    }
}
/// <summary>
/// Field names mirror the keys of the login reply's data object, since JsonUtility matches fields
/// by name.
/// </summary>
class LoginData
{
    public int idx;
    public string uuid;
    public string nickname;
    public int win;
    public int lose;
    public int grade;
}
