/*
 * Reports a password change outcome together with the password rules: minimum length, required
 * letters, numbers or symbols, and days until expiry.
 */
namespace DeviceBanking.DTO
{
	public class ChangePasswordResponse
	{
        public bool Success { get; set; }
        
        public string Message { get; set; }

        /// <summary>
        /// A string, not an int, so callers must parse it before comparing lengths.
        /// </summary>
        public string MinimumPasswordLength { get; set; }

        public bool NeedChangePassword { get; set; }

        public bool AskForCurrentPassword { get; set; }

        public double DaysToPasswordExpiration { get; set; }

        public bool RequireLetters { get; set; }

        public bool RequireNumbers { get; set; }

        public bool RequireSymbols { get; set; }
    }
}
