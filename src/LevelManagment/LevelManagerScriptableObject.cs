/*
 * A ScriptableObject asset that holds the playable level definitions in four serialized lists, one
 * for each level section, and hands them out by section or all together. A level selection view
 * asks for one section's list, and the combined list serves code that needs every level at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel.LevelManagment
{
    [CreateAssetMenu(fileName = "New Level DB", menuName = "Level Database", order = 52)]
    public class LevelManagerScriptableObject : ScriptableObject
    {
        // ##### Unity members
        
        [SerializeField]
        private List<PlayableLevelParameters> tutorialLevels;
        
        [SerializeField]
        private List<PlayableLevelParameters> inAirLevels;

        [SerializeField]
        private List<PlayableLevelParameters> takeOffLevels;

        [SerializeField]
        private List<PlayableLevelParameters> landingLevels;

        /// <summary>
        /// Builds a new list on every read, so changing the result does not touch the asset. Levels
        /// keep their section order: tutorial, in-air, take-off, then landing. Inside each section
        /// they keep their serialized order.
        /// </summary>
        public List<PlayableLevelParameters> AllParameters
        {
            get {
                List<PlayableLevelParameters> result = new List<PlayableLevelParameters>();

                result.AddRange(tutorialLevels);
                result.AddRange(inAirLevels);
                result.AddRange(takeOffLevels);
                result.AddRange(landingLevels);

                return result;
            }
        }

        /// <summary>
        /// For a known section this returns the serialized list itself, so changes made by the
        /// caller change the asset's data. Any other enum value gets a fresh empty list, so callers
        /// never receive null from the default branch.
        /// </summary>
        public List<PlayableLevelParameters> GetLevelParameters(ELevelSectionId aSectionId)
        {
            switch (aSectionId)
            {
                case ELevelSectionId.Tutorial:
                    {
                        return tutorialLevels;
                    }

                case ELevelSectionId.InAir:
                    {
                        return inAirLevels;
                    }

                case ELevelSectionId.TakeOff:
                    {
                        return takeOffLevels;
                    }

                case ELevelSectionId.Landing:
                    {
                        return landingLevels;
                    }

                default:
                    {
                        return new List<PlayableLevelParameters>();
                    }
            }
        }
    }
}
