/*
 * Holds only the handler signature for tutorial events, taking just the sender.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Dordevel.UserInterface.Tutorial 
{
    public delegate void TutorialActionEventHandler(object sender);
}
