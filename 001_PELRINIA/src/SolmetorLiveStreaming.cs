/*
 * Wraps one settable url string, which stays null until assigned.
 */
namespace PELRINIA
{
    public class SolmetorLiveStreaming
    {
        public string  url { get; set; }

        public SolmetorLiveStreaming()
        {
        }
    }
}
