/*
 * Plain data holder pairing a username string with a keycode string; no logic.
 */
namespace PELRINIA
{
    public class deleteUserDto
    {
        public string username { get; set; }
        public string keycode { get; set; }
    }
}
