/*
 * Starts the Amplitude analytics client with the given token.
 */
namespace Dordevel
{
    public class AnalyticsLoader
    {
        public void InitAmplitude(string token)
        {
            Amplitude.Instance.init(token);
        }
    }
}
