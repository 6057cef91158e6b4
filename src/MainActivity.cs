/*
 * Launcher activity that shows no screen of its own: it keeps the application context in a static
 * field, creates the notification channel on Android 8 and later, starts the Location service,
 * opens WebViewActivity and finishes itself.
 */
using Android.App;
using Android.Content;
using Android.OS;
using PlataformaMobile.Droid;
using PlataformaMobile.Droid.Services;

namespace Plataforma.Droid
{
    [Activity(Label = "Plataforma", MainLauncher = true, Icon = "@mipmap/ic_launcher")]
    public class MainActivity : Activity
    {
        public static Context context;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            context = Application;

            //criando o canal das notificações (Android 8+)
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var notificationManager = (NotificationManager)GetSystemService(NotificationService);
                notificationManager.CreateNotificationChannel(new NotificationChannel(FCMMessage.CHANNEL_ID, "Plataforma", NotificationImportance.Default));
            }

            StartService(new Intent(this, typeof(Location)));
            StartActivity(typeof(WebViewActivity));
            // Finishing here keeps this activity off the back stack, so Back from the web view
            // does not return to it.
            Finish();
        }
    }
}
