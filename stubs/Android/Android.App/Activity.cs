// Stand-in for Android.App.Activity (Mono.Android): the activity members MainActivity and the Droid services use, and the orientation it shows.
using System.Diagnostics;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        ScreenOrientation requestedOrientation;

        public Activity()
        {
            // Android starts the activity in the orientation its [Activity] attribute asks for.
            var attribute = GetType().GetCustomAttribute<ActivityAttribute>();
            requestedOrientation = attribute?.ScreenOrientation ?? ScreenOrientation.Unspecified;
        }

        public Window Window { get; } = new Window();

        public bool IsFinishing { get; private set; }

        public bool TurnScreenOn { get; private set; }

        /// <summary>Turning the phone shows as one `[orientation] ...` line; setting the orientation it already has shows nothing.</summary>
        public virtual ScreenOrientation RequestedOrientation
        {
            get => requestedOrientation;
            set
            {
                if (requestedOrientation == value)
                    return;
                requestedOrientation = value;
                Trace.WriteLine("[orientation] " + value);
            }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>With nothing left to go back to, Android closes the activity.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void SetTurnScreenOn(bool turnScreenOn)
        {
            TurnScreenOn = turnScreenOn;
        }

        public void Finish()
        {
            IsFinishing = true;
        }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformStart() => OnStart();
    }
}
