/*
 * Variants of the cabin, checkpoint animation and control transparency experiments.
 */
namespace Dordevel
{
    public enum ECabinExperiment
    {
        OldCabin
    }

    public enum ECheckpointAnimationExperiment
    {
        Enabled
    }

    public enum EAdditionalTransparencyExperiment
    {
        None,
        DisabledControlElements,
        DisabledControlElementsAndSensors
    }
}
