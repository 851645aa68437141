// Scene 1, the lobby.
using UnityEngine;

public static partial class Scenes
{
    static void Lobby()
    {
        Common();
        Root<LobbyMain>("LobbyMain");
    }
}
