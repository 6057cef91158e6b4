/*
 * Runs a started service that keeps a repeating alarm broadcasting its own action every 60
 * seconds. A registered ReceiverAlarm handles each broadcast by picking the best enabled
 * fine-accuracy location provider and subscribing itself to its updates. The service also owns a
 * worker thread with a ServiceHandler, to which each start command is queued. OnDestroy undoes the
 * receiver, the alarm and the thread.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Android.Util;
using Android.Widget;
using Android.Locations;
using Android.Runtime;

namespace PlataformaMobile.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.vellanex.plataforma" })]
    public class Location : Service
    {
        Looper mServiceLooper;
        ServiceHandler mServiceHandler;
        ReceiverAlarm alarm;
        PendingIntent pendingIntent;

        public override IBinder OnBind(Intent intent)
        {
            // Returning null means clients can only start this service, not bind to it.
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            var thread = new HandlerThread("ServiceStartArguments") { Priority = 10 };
            thread.Start();

            // Get the HandlerThread's Looper and use it for our Handler 
            mServiceLooper = thread.Looper;
            mServiceHandler = new ServiceHandler(mServiceLooper);

            alarm = new ReceiverAlarm();
            // Registered before the alarm is set, because the first trigger time is the current
            // elapsed time.
            RegisterReceiver(alarm, new IntentFilter("com.vellanex.plataforma"));

            AlarmManager alarmManager = (AlarmManager)GetSystemService(AlarmService);
            // CancelCurrent cancels any existing matching pending intent and creates a new one.
            // The field keeps it so OnDestroy can cancel the alarm with the same instance.
            pendingIntent = PendingIntent.GetBroadcast(this, 0, new Intent("com.vellanex.plataforma"), PendingIntentFlags.CancelCurrent);
            // ElapsedRealtimeWakeup can wake the device. The first trigger is now, and the
            // interval is 60000 ms.
            alarmManager.SetRepeating(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime(), 60000, pendingIntent);
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var msg = mServiceHandler.ObtainMessage();
            msg.Arg1 = startId;
            mServiceHandler.SendMessage(msg);
            // Sticky asks the system to recreate the service after it is killed.
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            UnregisterReceiver(alarm);
            ((AlarmManager)GetSystemService(AlarmService)).Cancel(pendingIntent);
            // Quitting the looper ends the HandlerThread started in OnCreate.
            mServiceLooper.Quit();
            base.OnDestroy();
        }
    }
    public class ReceiverAlarm : BroadcastReceiver, ILocationListener
    {
        LocationManager locationManager;
        string locationProvider;
        Android.Locations.Location currentLocation;
        Context context;

        private void InicializeLocationManager()
        {
            locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
            Criteria criteria = new Criteria { Accuracy = Accuracy.Fine };
            // enabledOnly is true, so the result is null when no matching provider is switched on,
            // and RegistrarLocalizacao then does nothing.
            locationProvider = locationManager.GetBestProvider(criteria, true);
        }

        /// <summary>
        /// Each alarm refreshes the stored context, manager and provider before requesting updates.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            this.context = context;

            InicializeLocationManager();
            RegistrarLocalizacao();
        }

        private void RegistrarLocalizacao()
        {
            if (locationProvider != null)
            {
                locationManager.RequestLocationUpdates(locationProvider, 0, 0, this);
            }
        }

        public void OnLocationChanged(Android.Locations.Location location)
        {
        }

        public void OnProviderDisabled(string provider)
        {

        }

        public void OnProviderEnabled(string provider)
        {

        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {

        }
    }
}
