using UnityEngine;

namespace Dordevel.Utility
{
    /// <summary>
    /// Marks a string field that holds a scene path.
    /// </summary>
    public class SceneSelectorAttribute : PropertyAttribute
    {
    }
}
