namespace PELRINIA
{
    /// <summary>
    /// Body of the reset-password code request; Newtonsoft.Json uses these names as JSON keys.
    /// </summary>
    public class sendOtpDto
    {
        public string otp { get; set; }
        public string email { get; set; }
    }
}
