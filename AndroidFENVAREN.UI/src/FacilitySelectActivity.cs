using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Adapters;
using AndroidFENVAREN.UI.Fragments;
using AndroidFENVAREN.UI.Model;
using AndroidFENVAREN.UI.Utility;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.UI
{
    /// <summary>
    /// This is the screen that will handle drilling a user down to the appropriate facility for the task or
    /// csr they are doing.  This screen should not be accessible for Techs
    /// </summary>
    [Activity(Label = "", Icon = "@drawable/FENVARENIcon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FacilitySelectActivity : FENVARENActivity
    {
        /// <summary>
        /// Called when [create].
        /// </summary>
        /// <param name="bundle">The bundle.</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.FacilitySelect);
            var facilityList = FindViewById<ListView>(Resource.Id.FacilityListView);
            facilityList.ItemClick += ListItemClick;

            // A missing BusinessUnitID (-1) loads the top level, passed on as null.
            var currentBusinessUnitID = this.Intent.GetIntExtra("BusinessUnitID", -1) != -1 ? (int?)this.Intent.GetIntExtra("BusinessUnitID", -1) : null;
            BusinessUnit.Type_Code? initialLevel = null;
            IEnumerable<IBusinessUnitBreadcrumb> breadcrumbs = null;
            int? autoSelectLocation = null;

            //this is async because we need to go to the server to retreive the data for the facilities
            //and the server calls on android are expected to be on a background thread
            var progressDialog = ProgressDialog.Show(this, "Loading", "Retrieving Data", true, false);

            var worker = new BackgroundWorker();
                
            // The ref and out values are captured variables. They are written on the worker thread
            // and read in RunWorkerCompleted, which runs after DoWork ends.
            worker.DoWork += (s, e) =>
            {
                BusinessUnit newSelectedLocation;
                try
                {
                    e.Result = Contact.LoadDashboard(currentBusinessUnitID,
                        ref initialLevel,
                        out newSelectedLocation,
                        out breadcrumbs,
                        out autoSelectLocation);
                }
                catch (WebException ex)
                {
                    // Only a lost session is retried, and only once after a successful relogin.
                    // Any other failure reaches e.Error.
                    if (!AccountHelper.IsLossSessionException(ex)) throw;
                    if (!TombstoneHelper.AttemptRelogin(this)) throw;
                    e.Result = Contact.LoadDashboard(currentBusinessUnitID,
                        ref initialLevel,
                        out newSelectedLocation,
                        out breadcrumbs,
                        out autoSelectLocation);
                }
            };

            worker.RunWorkerCompleted += (s, e) =>
            {
                progressDialog.Cancel();
                if (e.Error != null)
                {
                    progressDialog.Cancel();
                    SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.IncompleteFormTitle), GetString(Resource.String.LocationsLoadError));
                }
                else
                {
                    // When the server picks a location itself, no list is shown and the dashboard
                    // opens at once.
                    if (autoSelectLocation.HasValue)
                    {
                        GotoDashboard((int)autoSelectLocation);

                    }

                    else
                    {
                        var repairOrganizations = (IEnumerable<BusinessUnit>)e.Result;

                        facilityList.Adapter = new SelectFacilityAdapter(this, repairOrganizations.ToList());

                        // The heading names the last breadcrumb's level, or the company level when
                        // there are no breadcrumbs.
                        string levelName = breadcrumbs != null && breadcrumbs.Any() ? breadcrumbs.Last().TypeName : GetString(Resource.String.Company);
                        Title = string.Format(GetString(Resource.String.SelectLocationHeadingWithLevel), levelName);
                    }
                }
            };
            worker.RunWorkerAsync();
        }


        /// <summary>
        /// Called when [resume].
        /// </summary>
        protected override void OnResume()
        {
            //its not really possible for a user to navigate to this screen without being logged in, Pausing does not work
            //well with the account wrapper logic in the tombstone helper
            DoIsValidUserCheck = false;
            base.OnResume();
        }

        /// <summary>
        /// Called when a facility list item is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Android.Widget.AdapterView+ItemClickEventArgs"/> instance containing the event data.</param>
        private void ListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var facilityList = FindViewById<ListView>(Resource.Id.FacilityListView);

            var adapter = facilityList.Adapter as SelectFacilityAdapter;
            var brd = adapter[e.Position];

            // A unit that is not a location opens another instance of this screen one
            // level down. A location opens its dashboard.
            if (brd.Type != BusinessUnit.Type_Code.Location)
            {
                var nextLevelIntent = new Intent(this, typeof(FacilitySelectActivity));
                nextLevelIntent.PutExtra("BusinessUnitID", brd.BusinessUnitID);

                StartActivity(nextLevelIntent);
            }
            else
            {

                GotoDashboard(brd.BusinessUnitID);
            }
        }

        /// <summary>
        /// Goes to the dashboard for the given location.
        /// </summary>
        /// <param name="businessUnitId">The business unit id.</param>
        private void GotoDashboard(int businessUnitId)
        {
                // The chosen location is stored and marked not loaded, so the dashboard started
                // with LoadData reloads it. ClearTop removes the selection screens stacked above
                // it.
                LocationHelper.PutSessionLocation(this, businessUnitId);
                LocationHelper.SetLocationLoaded(this, false);
                var dashboardIntent = new Intent(this, typeof(DashboardActivity));
                dashboardIntent.PutExtra("LoadData", true);
                dashboardIntent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(dashboardIntent);
        }
    }
}
