/*
 * Lets the user choose between a member account for booking classes and a manager account for
 * running them, then opens the email and password screen with that choice. Two buttons act as a
 * segmented control: each carries an integer tag, and one click handler restyles both buttons,
 * swaps the description text and sets _creatingManagerAccount. The member option is selected when
 * the screen opens, which matches the field's false default.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using DalraNix.Extensions;
using DalraNix.Utils;
using DalraNix.Widgets;
using QuareDor.Controllers.Manager;
using QuareDor.Controllers.Shared.Start.Register.Customer;
using QuareDor.Controllers.Shared.Start.Register.Manager;

namespace QuareDor.Controllers.Shared.Start.Register
{
    [Activity(Label = "Sign Up", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class RegisterAccountTypeController : _BaseRegisterController
    {
        /// <summary>
        /// These tags are stored on the two segment buttons so the shared click handler can tell
        /// which one was tapped.
        /// </summary>
        const int Tag_SegmentItem_Find = 1, Tag_SegmentItem_Manage = 2;
        bool _creatingManagerAccount = false;
        TextView _textDescription = null;

        const string TEXT_MEMBER = "Choose this option if you want to find and book classes.";
        const string TEXT_MANAGER = "Choose this option if you run classes and want to manage your clients and class schedule.";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.View_RegisterAccountType);
        }

        protected override void SetUI()
        {
            base.SetUI();
            SetTitle("Sign Up");

            ProgressBarView progressBarView = FindViewById<ProgressBarView>(Resource.Id.progress_bar_wrapper);
            // This screen is the first of five steps.
            progressBarView.SetProgress(1, 5);

            _textDescription = FindTextView(Resource.Id.text_description);
            _textDescription.Text = TEXT_MEMBER;

            Button segmentButton = FindButton(Resource.Id.button_member);

            // Only the member button gets the selected style here; the manager button keeps
            // whatever the layout defines until a click restyles it.
            segmentButton.SetBackgroundResource(Resource.Drawable.segment_item_selected);
            segmentButton.SetTextColor(ColourUtils.GetColor(this, Resource.Color.Background));
            segmentButton.Tag = Tag_SegmentItem_Find;
            segmentButton.Click += ButtonAccountType_Click;

            segmentButton = FindButton(Resource.Id.button_manager);
            segmentButton.Tag = Tag_SegmentItem_Manage;
            segmentButton.Click += ButtonAccountType_Click;

			TextView button = FindTextView(Resource.Id.next_button);
			button.Click += Next_Clicked;
        }

        void ButtonAccountType_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;
            // Both buttons are looked up again on each click, so the pair is restyled whichever
            // one was tapped, and tapping the selected one just reapplies its style.
            Button button_member = FindButton(Resource.Id.button_member), button_manager = FindButton(Resource.Id.button_manager);

            if ((int)button.Tag == Tag_SegmentItem_Find)
            {
                button_member.SetBackgroundResource(Resource.Drawable.segment_item_selected);
                button_member.SetTextColor(ColourUtils.GetColor(this, Resource.Color.Background));

                button_manager.SetBackgroundColor(ColourUtils.GetColor(this, Resource.Color.White));
                button_manager.SetTextColor(ColourUtils.GetColor(this, Resource.Color.PrimaryText));
                _textDescription.Text = TEXT_MEMBER;

                _creatingManagerAccount = false;
            }

            else if ((int)button.Tag == Tag_SegmentItem_Manage)
            {
                button_member.SetBackgroundColor(ColourUtils.GetColor(this, Resource.Color.White));
                button_member.SetTextColor(ColourUtils.GetColor(this, Resource.Color.PrimaryText));

                // The manager button uses a different selected drawable from the one the member
                // button uses.
                button_manager.SetBackgroundResource(Resource.Drawable.segment_item_selected_right);
                button_manager.SetTextColor(ColourUtils.GetColor(this, Resource.Color.Background));
                _textDescription.Text = TEXT_MANAGER;

                _creatingManagerAccount = true;
            }
        }

        void Next_Clicked(object sender, EventArgs e)
        {
            Bundle extras = new Bundle();
			// Only the account-type flag is passed on, and RegisterAccountController reads it in
			// its PopulateFromExtras.
			extras.PutBoolean(BUNDLEKEY_CREATINGMANAGER, _creatingManagerAccount);
            LaunchActivity(typeof(RegisterAccountController), extras);
        }
    }
}
