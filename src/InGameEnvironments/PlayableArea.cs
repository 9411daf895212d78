using UnityEngine;
using Dordevel.PlayerScripts;
using Dordevel.ManagerScene;

namespace Dordevel.InGameEnvironments
{
    public delegate void PlayableAreaAction(object aSender);

    public enum EOutOfPlayableArea
    {
        RespawnNearCheckpoint,
        Gameover
    }
}
