/*
 * Three named login outcomes, with underlying values 0, 1 and 2 in declaration order.
 */
namespace AndroidFENVAREN.UI.Model 
{
    public enum LoginState
    {
        ShowStopper,
        UnsupportedVersion,
        Success
    }
}
