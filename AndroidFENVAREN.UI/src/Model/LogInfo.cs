/*
 * Pair of optional procedure and item ids; null means absent.
 */
namespace AndroidFENVAREN.UI.Model
{
    public struct LogInfo
    {
        public int? ProcedureID { get; set; }

        public int? ItemID { get; set; }
    }
}
