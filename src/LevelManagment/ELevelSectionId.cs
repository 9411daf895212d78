/*
 * Sections of the level selection menu, one per group of levels.
 */
namespace Dordevel.LevelManagment
{
    public enum ELevelSectionId
    {
        Tutorial,
        InAir,
        TakeOff,
        Landing
    }
}
