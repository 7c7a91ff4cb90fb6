/*
 * Contract through which callers ask an implementing fragment to bind its data.
 */
namespace AndroidFENVAREN.UI.Fragments 
{
    public interface IDataBoundFragment
    {
        void BindData();
    }
}
