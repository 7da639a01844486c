namespace PELRINIA.Models
{
    /// <summary>
    /// The parts of the ip-api.com answer the details page reads: status is "success" when the
    /// country is known.
    /// </summary>
    public class ipFilter
    {
        public string status { get; set; }
        public string country { get; set; }
    }
}
