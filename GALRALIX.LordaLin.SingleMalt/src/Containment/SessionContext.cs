namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    public static class SessionContext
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

        public static T GetItem<T>(string key)
        {
            var result = Provider[key];

            if (result is T)
            {
                return (T)result;
            }
            else
            {
                return default(T);
            }
        }

        public static void SetItem<T>(string key, T value)
        {
            Provider[key] = value;
        }
    }


    public static class SessionContext<T> where T : class
    {
        private static readonly string Key = typeof(T).FullName;

        public static T Item
        {
            get
            {
                return (T)SessionContext.Provider[Key];
            }
            set
            {
                SessionContext.Provider[Key] = value;
            }
        }
    }
}
