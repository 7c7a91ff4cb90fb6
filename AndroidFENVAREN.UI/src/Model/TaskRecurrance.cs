/*
 * Recurrence choices with explicit values, Weekly 1 and Monthly 2, leaving 0 unnamed.
 */
namespace AndroidFENVAREN.UI.Model
{
    public enum TaskRecurrance
    {
        Weekly = 1,
        Monthly = 2
    }
}
