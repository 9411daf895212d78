namespace Dordevel
{
    /// <summary>
    /// Each name has its txtIslandName_ text in translations.txt.
    /// </summary>
    public enum EAvailibleAirports
    {
        Sunny,
        Palm,
        Coral,
        Lagoon
    }
}
