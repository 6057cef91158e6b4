/*
 * Turns each incoming Firebase message into a local notification whose tap opens MainActivity with
 * the message's data pairs as intent extras. Title and body come from the notification payload, so
 * for a data-only message both are null.
 */
using Android.App;
using Firebase.Messaging;
using Android.Util;
using Android.Content;
using System.Collections.Generic;
using Plataforma.Droid;

namespace PlataformaMobile.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FCMMessage : FirebaseMessagingService
    {
        const string TAG = "FCM";
        public static readonly string CHANNEL_ID = "plataformamobile_notification_channel";
        public static readonly int NOTIFICATION_ID = 999;

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);
            string messageBody = message.GetNotification()?.Body;
            Log.Debug(TAG, "Notification Message Body: " + messageBody);

            SendNotification(messageBody, message.GetNotification()?.Title, message.Data);
        }

        void SendNotification(string messageBody, string title, IDictionary<string, string> data)
        {
            var intent = new Intent(this, typeof(Plataforma.Droid.MainActivity));
            intent.AddFlags(ActivityFlags.NoAnimation);
            // Every data key becomes a string extra, so MainActivity can read the payload by the
            // same keys.
            foreach (var key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
            }

            // UpdateCurrent with a fixed request code reuses one pending intent and replaces its
            // extras with those of the latest message.
            var pendingIntent = PendingIntent.GetActivity(this, NOTIFICATION_ID, intent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);

            var notificationBuilder = new Android.Support.V4.App.NotificationCompat.Builder(this, CHANNEL_ID)
                .SetSmallIcon(Resource.Mipmap.ic_launcher)
                .SetContentTitle(title)
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            var notificationManager = Android.Support.V4.App.NotificationManagerCompat.From(this);
            // The fixed id 999 makes each new notification replace the previous one instead of
            // stacking.
            notificationManager.Notify(NOTIFICATION_ID, notificationBuilder.Build());
        }
    }
}
