namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    internal static class OperationContext
    {
        private static IMinimalDictionary _provider = SelectDefaultProvider();

        private static IMinimalDictionary SelectDefaultProvider()
        {
#if MONOTOUCH
            return new StaticContextProvider();
#else
            return new AppDomainContextProvider();
#endif
        }

        public static IMinimalDictionary Provider
        {
            get { return _provider; }
            set { _provider = value; }
        }
    }

    public static class OperationContext<T> where T : class
    {
        private static readonly string Key = typeof(T).FullName;

        public static T Item
        {
            get
            {
                return (T)OperationContext.Provider[Key];
            }
            set
            {
                OperationContext.Provider[Key] = value;
            }
        }
    }
}
