/*
 * Hosts a Xamarin.Forms ContentPage inside an Android activity and picks the page type at runtime
 * from the intent extras. PopulateFromExtras stores the type name, an optional title and
 * constructor arguments in fields. SetUI then creates that page by reflection, wraps it as a
 * support fragment and puts it into the layout's frame, so it relies on those fields being set
 * first.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using DalraNix.Extensions;
using QuareDor.Controllers.Customer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace QuareDor.Controllers.Customer
{
    [Activity(Label = "Content Page Controller")]
    public class ContentPageController : _BaseCustomerController
    {
        public const string CONTENT_PAGE_TYPE = "ContentPageType";

        string _pageType = null;
        object[] _args = null;

        protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.ContentPageLayout);
		}

		protected override void PopulateFromExtras(Bundle extras)
		{
			if (extras != null)
			{
				_pageType = extras.GetString(CONTENT_PAGE_TYPE);

				var title = extras.GetString("ContentPageTitle");
				if (title != null)
					Title = title;

				_args = extras.GetDataObject<object[]>("ContentPageConstructorArguments");
			}
		}

		protected override void SetUI()
		{
            if(_pageType != null)
            {
                var type = System.Type.GetType(_pageType);
                // CreateInstance picks the constructor that matches the types of the values in
                // _args; a null _args selects the parameterless constructor.
                var fragment = (System.Activator.CreateInstance(type, _args) as ContentPage).CreateSupportFragment(this);

                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame, fragment).Commit();
            }
		}
	}
}
