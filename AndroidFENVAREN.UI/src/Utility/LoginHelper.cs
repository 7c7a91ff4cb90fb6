/*
 * Handles sign-in for the Android client and restores session state after it is lost.
 * InitializeAndLogin fetches the service endpoints from the server, saves them to the
 * "InitializationDetails" preferences and configures RemotingManager and ApplicationState through
 * InitializeServices. It then authenticates and, on success, writes the server, username,
 * encrypted password with its key and vector, and cookies to the "LoginDetails" preferences.
 * ReInitializeLostInformation later reads these two preference files back to rebuild whichever of
 * the service setup, username or cookie container is missing.
 */
using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using AndroidFENVAREN.UI.Model;
using AndroidFENVAREN.Services.Utility;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using GALRALIX.LordaLin.SingleMalt.Serialization;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.Web.Security;
using Android.Util;
using PELRETO.FENVAREN.Customers;
using AndroidFENVAREN.Services.Cache;

namespace AndroidFENVAREN.UI.Utility
{
    /// <summary>
    /// Both preference file names are shared by the read and write methods, so a key written under
    /// one name is only ever read back under that same name.
    /// </summary>
    public class LoginHelper
    {
        #region Fields

        private const string LoginDetails = "LoginDetails";
        private const string InitializationDetails = "InitializationDetails";
        private readonly IInitializationClient _initializationClient;
        private readonly IEncryptionService _encryptionService;

        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless constructor creates the concrete client and encryption service; the
        /// second constructor accepts any implementations.
        /// </summary>
        public LoginHelper() : this(new InitializationClient(), new EncryptionService())
        {
        }

        public LoginHelper(IInitializationClient initializationClient, IEncryptionService encryptionService)
        {
            _initializationClient = initializationClient;
            _encryptionService = encryptionService;
        }

        #endregion

        #region Login/Initialization Methods

        /// <summary>
        /// Returns a LoginResults whose State, ErrorTitle and ErrorMessage tell the caller how the
        /// attempt ended; credentials and cookies are persisted only on success.
        /// </summary>
        public LoginResults InitializeAndLogin(Activity context, string server, string username, string password, bool remember)
        {
            var results = new LoginResults();

            // Any exception while fetching or applying the endpoints, including a malformed server
            // string rejected by the Uri constructor, ends the attempt here with a "Cannot
            // Connect" result and no State set by this method.
            try
            {
                var endpoints = _initializationClient.GetServiceEndpoints(new Uri(server), VersionHelper.Version(context));

                // Endpoints are saved before InitializeServices runs, so they are on disk even if
                // a later step fails.
                StoreServiceEndpoints(context, endpoints);
                InitializeServices(endpoints);
            }
            catch(Exception)
            {
                results.ErrorTitle = "Cannot Connect";
                results.ErrorMessage = context.GetString(Resource.String.MakeSureYouAreParsingCorrectServerUri);
                return results;
            }

            string responseMessage;
            HttpStatusCode responseStatus;
            // InitializeServices must run first, because it sets the AuthenticationEndpoint read
            // here; session cookies from the log-on go into RemotingManager.CookieContainer.
            var authenticationResult = AuthenticationClient.TryLogOn(new Uri(ApplicationState.Current.AuthenticationEndpoint), username, password, VersionHelper.Version(context), RemotingManager.CookieContainer, remember, out responseMessage, out responseStatus);

            if (authenticationResult)
            {
                results.State = LoginState.Success;
                ApplicationState.Current.Username = username;
                ApplicationState.Current.IsLoggedIn = true;

                // Only cookies that CookieContainer matches to the server URI are kept, so cookies
                // issued for a different host are not persisted.
                var cookieCollection = RemotingManager.CookieContainer.GetCookies(new Uri(server));

                var cookies = cookieCollection.Cast<Cookie>().ToList();

                string encryptedPassword, key, vector;
                // Encrypt returns the ciphertext and hands back the key and vector through out
                // parameters; all three are needed later by Decrypt in GetStoredCredentials.
                encryptedPassword = _encryptionService.Encrypt(password, out key, out vector);

                // These values are written whatever remember is; the flag itself is stored so
                // GetStoredCredentials can return it.
                var sharedPreferences = context.GetSharedPreferences(LoginDetails, FileCreationMode.Private);
                var addCredentials = sharedPreferences.Edit();
                addCredentials.PutString("Server", server);
                addCredentials.PutString("Username", username);
                addCredentials.PutString("Pass1", encryptedPassword);
                addCredentials.PutString("Pass2", key);
                addCredentials.PutString("Pass3", vector);
                addCredentials.PutBoolean("Remember", remember);

                // Cookies are stored as one JSON string under "Cookies", which GetStoredCookies
                // deserializes back into a List<Cookie>.
                var cookieJsonObject = JsonConvert.SerializeObject(cookies);

                addCredentials.PutString("Cookies", cookieJsonObject);

                addCredentials.Commit();
            }
            else
            {
                // Double quotes are stripped from the server message, so a reply of "\"Bad
                // password\"" is shown as Bad password.
                responseMessage = responseMessage.Replace("\"", string.Empty);

                // 412 maps to UnsupportedVersion; 503 and every other failure map to ShowStopper,
                // with 503 getting its own title.
                switch(responseStatus)
                {
                    case HttpStatusCode.PreconditionFailed:
                        results.State = LoginState.UnsupportedVersion;
                        results.ErrorTitle = "Unsupported Version";
                        results.ErrorMessage = responseMessage;
                        break;
                    case HttpStatusCode.ServiceUnavailable:
                        results.State = LoginState.ShowStopper;
                        results.ErrorTitle = "FENVAREN Currently Unavailable";
                        results.ErrorMessage = responseMessage;
                        break;
                    default:
                        results.State = LoginState.ShowStopper;
                        results.ErrorTitle = "Invalid Sign In";
                        results.ErrorMessage = responseMessage;
                        break;
                }
            }

            return results;
        }

        /// <summary>
        /// Sets the three endpoint URLs on ApplicationState, registers namespace-to-assembly
        /// mappings, enables remoting against the data endpoint with JSON serialization, switches
        /// saves to asynchronous and registers the guest LocationContext cache.
        /// ReInitializeLostInformation also calls it with endpoints read from preferences.
        /// </summary>
        public void InitializeServices(ServiceEndpointResult endpoints)
        {
            ApplicationState.Current.AuthenticationEndpoint = endpoints.Authentication;
            ApplicationState.Current.ErrorEndpoint = endpoints.Error;
            ApplicationState.Current.DataEndpoint = endpoints.Data;

            // Each mapping pairs a namespace label with the assembly holding the named type;
            // ServicesWhereLost treats a mapping count of zero as a sign that this method has not
            // run.
            RemotingManager.RegisterTypeMapping("ChangeTracking", typeof(GALRALIX.Data.ChangeTracking.FieldChange).Assembly);
            RemotingManager.RegisterTypeMapping("Common", typeof(ReplacementIdentifier<>).Assembly);
            RemotingManager.RegisterTypeMapping("Customers", typeof(PELRETO.FENVAREN.Customers.Data.BusinessUnit).Assembly);
            RemotingManager.RegisterTypeMapping("Customers.SessionState", typeof(PELRETO.FENVAREN.Customers.Data.LocationContext).Assembly);
            RemotingManager.RegisterTypeMapping("Equipment", typeof(PELRETO.FENVAREN.Equipment.Data.Asset).Assembly);
            RemotingManager.RegisterTypeMapping("Logbook", typeof(PELRETO.FENVAREN.Logbook.Data.Answer).Assembly);
            RemotingManager.RegisterTypeMapping("Scheduling", typeof(PELRETO.FENVAREN.Scheduling.Data.TaskInstance).Assembly);
            RemotingManager.RegisterTypeMapping("WorkOrders", typeof(PELRETO.FENVAREN.WorkOrders.Data.Ticket).Assembly);
            // Enable comes after the mappings are registered, and its Uri constructor throws if
            // endpoints.Data is not a valid absolute URI.
            RemotingManager.Enable(new Uri(endpoints.Data), endpoints.UserAgent, SerializationFormat.Json);

            SynchronizationManager.SavePolicy = SynchronizationManager.SaveStrategy.Asynchronous;

            // Test if LocationContext exists (see Customers.LocationContext.Initialize())
            var currentTimestamp = PELRETO.FENVAREN.Customers.LocationContext.CurrentTimestamp;
            var hasValue = currentTimestamp.HasValue;

            // Setup my own Cache delegate for Guest LocationContexts
            var locationCache = new LocationContextSurrogate(Application.Context);

            // Register
            EntityFactory.Register<PELRETO.FENVAREN.Customers.LocationContext>(locationCache);
        }

        #endregion

        #region Login Credentials

        /// <summary>
        /// Returns the stored Remember flag, false if none was stored, and fills the out parameters
        /// with the stored server, username and decrypted password, each empty when nothing was
        /// stored.
        /// </summary>
        public bool GetStoredCredentials(Activity context, out string server, out string username, out string password)
        {
            var sharedPreferences = context.GetSharedPreferences(LoginDetails, FileCreationMode.Private);

            server = sharedPreferences.GetString("Server", string.Empty);
            username = sharedPreferences.GetString("Username", string.Empty);

            var encryptedPassword = sharedPreferences.GetString("Pass1", string.Empty);
            var key = sharedPreferences.GetString("Pass2", string.Empty);
            var vector = sharedPreferences.GetString("Pass3", string.Empty);

            password = string.Empty;

            // Decrypt is called only when a ciphertext exists, so after ResetStoredCredentials the
            // password comes back empty without decrypting.
            if(!string.IsNullOrEmpty(encryptedPassword))
            {
                password = _encryptionService.Decrypt(encryptedPassword, key, vector);
            }
            
            return sharedPreferences.GetBoolean("Remember", false);
        }

        /// <summary>
        /// Removes everything InitializeAndLogin wrote except "Server", so GetStoredCredentials
        /// still returns the last server after a reset.
        /// </summary>
        public void ResetStoredCredentials(Activity context)
        {
            var sharedPreferences = context.GetSharedPreferences(LoginDetails, FileCreationMode.Private);

            var resetCredentials = sharedPreferences.Edit();
            resetCredentials.Remove("Username");
            resetCredentials.Remove("Pass1");
            resetCredentials.Remove("Pass2");
            resetCredentials.Remove("Pass3");
            resetCredentials.Remove("Remember");
            resetCredentials.Remove("Cookies");

            resetCredentials.Commit();
        }

        #endregion

        #region Service Endpoints

        /// <summary>
        /// Writes the four endpoint values that GetStoredEndpoints reads back under the same keys.
        /// </summary>
        public void StoreServiceEndpoints(Activity context, ServiceEndpointResult endpoints)
        {
            var sharedPreferences = context.GetSharedPreferences(InitializationDetails, FileCreationMode.Private);

            var addEndpoints = sharedPreferences.Edit();
            addEndpoints.PutString("Authentication", endpoints.Authentication);
            addEndpoints.PutString("Data", endpoints.Data);
            addEndpoints.PutString("Error", endpoints.Error);
            addEndpoints.PutString("UserAgent", endpoints.UserAgent);

            addEndpoints.Commit();
        }

        /// <summary>
        /// Always returns a new object; keys never stored come back as empty strings, and the
        /// caller checks IsValid before using the result.
        /// </summary>
        public ServiceEndpointResult GetStoredEndpoints(Activity context)
        {
            var endpoints = new ServiceEndpointResult();

            var sharedPreferences = context.GetSharedPreferences(InitializationDetails, FileCreationMode.Private);

            endpoints.Authentication = sharedPreferences.GetString("Authentication", string.Empty);
            endpoints.Data = sharedPreferences.GetString("Data", string.Empty);
            endpoints.Error = sharedPreferences.GetString("Error", string.Empty);
            endpoints.UserAgent = sharedPreferences.GetString("UserAgent", string.Empty);

            return endpoints;
        }

        #endregion

        #region Cookies

        /// <summary>
        /// Can return null when no cookies were stored, which is why ReInitializeLostInformation
        /// checks for null before adding them.
        /// </summary>
        public List<Cookie> GetStoredCookies(Activity context)
        {
            var sharedPreferences = context.GetSharedPreferences(LoginDetails, FileCreationMode.Private);

            var jsonCookies = sharedPreferences.GetString("Cookies", string.Empty);

            return JsonConvert.DeserializeObject<List<Cookie>>(jsonCookies);
        }

        #endregion

        #region Session Re-Initialize

        /// <summary>
        /// Runs three independent checks in order (services, username, cookies) and restores only
        /// the parts found missing, so a partial loss is repaired without redoing the rest.
        /// </summary>
        public void ReInitializeLostInformation(Activity context)
        {
            Log.Debug("LoginHelper", "ReInitializeLostInformation");

            if(ServicesWhereLost())
            {
                Log.Debug("LoginHelper", "ReInitializeLostInformation - ServicesWhereLost");

                var endpoints = GetStoredEndpoints(context);
                
                // Services are rebuilt only when the stored endpoints pass IsValid; otherwise the
                // remoting setup stays empty.
                if(endpoints != null && endpoints.IsValid())
                {
                    InitializeServices(endpoints);
                }
            }

            if(CredentialsWhereLost())
            {
                Log.Debug("LoginHelper", "ReInitializeLostInformation - CredentialsWhereLost");

                string server, username, password;
                // The Remember flag and the decrypted password are read but not used here; only a
                // non-blank username marks the user as logged in again.
                GetStoredCredentials(context, out server, out username, out password);

                if(!string.IsNullOrWhiteSpace(username))
                {
                    ApplicationState.Current.Username = username;
                    ApplicationState.Current.IsLoggedIn = true;
                }
            }

            if(CookiesWhereLost())
            {
                Log.Debug("LoginHelper", "ReInitializeLostInformation - CookiesWhereLost");

                var cookies = GetStoredCookies(context);

                if(cookies != null)
                {
                    // Each stored cookie is added to the shared container that later remoting
                    // calls send with their requests.
                    cookies.ForEach(c => RemotingManager.CookieContainer.Add(c));
                }
            }
        }

        /// <summary>
        /// True when any of the three checks used by ReInitializeLostInformation finds its part
        /// missing.
        /// </summary>
        public bool ReInitializeIsNeeded()
        {
            return ServicesWhereLost() || CredentialsWhereLost() || CookiesWhereLost();
        }

        private bool ServicesWhereLost()
        {
            return RemotingManager.TypeMappingCount() <= 0;
        }

        private bool CredentialsWhereLost()
        {
            return string.IsNullOrWhiteSpace(ApplicationState.Current.Username);
        }

        private bool CookiesWhereLost()
        {
            // A missing container and an empty container both count as lost cookies.
            return RemotingManager.CookieContainer == null || !(RemotingManager.CookieContainer.Count > 0);
        }

        #endregion
    }
}
