/*
 * Supplies the fixed server URI that login uses when the server field is empty.
 */
namespace AndroidFENVAREN.UI.Utility
{
    public class ConfigHelper
    {
        public static string ServerUri()
        {
            return "https://www.server.example/";
        }
    }
}
