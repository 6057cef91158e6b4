// Stand-in do Xamarin.Android.Support (não servido), sobre o aparelho stand-in.
using Android.App;
using Android.Content;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity { }
}

namespace Android.Support.V4.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notificacao = new();

            public Builder(Context context, string channelId) => notificacao.ChannelId = channelId;
            /// <summary>
            /// The flag is ignored, so nothing removes the notification after a tap in this stub.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Notification Build() => notificacao;

            public Builder SetSmallIcon(int icon) { notificacao.Icon = icon; return this; }
            public Builder SetContentTitle(string title) { notificacao.Titulo = title; return this; }
            public Builder SetContentText(string text) { notificacao.Texto = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notificacao.ContentIntent = intent; return this; }
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        Context contexto;

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat { contexto = context };

        public void Notify(int id, Notification notification) =>
            ((NotificationManager)contexto.GetSystemService(Context.NotificationService)).Notify(id, notification);
    }
}
