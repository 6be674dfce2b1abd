/*
 * Turns a player key into the matching Player component, added to the given GameObject. An unknown
 * key adds nothing and returns null.
 */
using UnityEngine;

public class PlayerFactory {
    /// <summary>
    /// Keys that select which Player class Build adds; NetworkRuleController passes USER_PLAYER and
    /// NETWORK_PLAYER to ChoiceColor.
    /// </summary>
    public const int USER_PLAYER = 0;
    public const int EASY_COMPUTER = 1;
    public const int MEDIUM_COMPUTER = 2;
    public const int HARD_COMPUTER = 3;
    public const int NETWORK_PLAYER = 4;

    public static Player Build(int key, GameObject gameObject) {
        Player player = null;
        switch (key)
        {
            case USER_PLAYER:
                player = gameObject.AddComponent<UserPlayer>();
                break;
            case EASY_COMPUTER:
                player = gameObject.AddComponent<EasyComputerPlayer>();
                break;
            case MEDIUM_COMPUTER:
                player = gameObject.AddComponent<MediumComputerPlayer>();
                break;
            case HARD_COMPUTER:
                player = gameObject.AddComponent<HardComputerPlayer>();
                break;
            case NETWORK_PLAYER:
                player = gameObject.AddComponent<NetworkPlayer>();
                break;
        }
        return player;
    }
}
