// Scenes 2 and 9, a stage.
using UnityEngine;

public static partial class Scenes
{
    static void Stage()
    {
        Common();
        Root<PlayMain>("PlayMain");
    }

    static void Prefabs()
    {
    }
}
