using UnityEngine;

namespace Dordevel.UserInterface.Tutorial
{
    public delegate void ConditionEventHandler(object sender);
}
