/*
 * Plain data holder with one settable url string, null until assigned.
 */
namespace PELRINIA
{
    public class SolmetorStreamingLive
    {
        public string url { get; set; }
    }
}
