/*
 * Carries a username, email and name as three settable string properties.
 */
namespace PELRINIA
{
    public class ChangeNameDto
    {
        public string username { get; set; }
        public string email { get; set; }
        public string name { get; set; }
    }
}
