using UnityEngine;
using UnityEngine.SceneManagement;
using Dordevel.ManagerScene;
using Dordevel.PlayerScripts;

namespace Dordevel.InGameEnvironments
{
    public enum ECheckpointType{
		Cube,
		Circle
	}

    public delegate void CheckpointActionEventHandler(object aSender);

    public delegate void CountdownChangedAction(object aSender, int aNewValue);
}
