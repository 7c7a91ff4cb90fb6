namespace AndroidFENVAREN.UI.Model
{
    /// <summary>
    /// Extended information about login operation.
    /// </summary>
    public class LoginResults
    {
        /// <summary>
        /// Only Success counts as a completed login; ErrorTitle and ErrorMessage are what the login
        /// screen shows otherwise.
        /// </summary>
        public LoginState State { get; set; }

        public string ErrorTitle { get; set; }

        public string ErrorMessage { get; set; }
    }
}
