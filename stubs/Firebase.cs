// Stand-in simples do serviço de push (Firebase, não servido); ServicoPush faz a parte do Firebase.
using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new();
        /// <summary>
        /// Stays null until EmitirToken sets it; the real property starts generating a token and
        /// returns null only until one exists.
        /// </summary>
        public string Token { get; internal set; }
    }

    public abstract class FirebaseInstanceIdService : Service
    {
        public override IBinder OnBind(Intent intent) => null;
        public virtual void OnTokenRefresh() { }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        readonly Notification notificacao;

        public RemoteMessage(string from, string title, string body, IDictionary<string, string> data)
        {
            From = from;
            notificacao = title == null && body == null ? null : new Notification { Title = title, Body = body };
            Data = data;
        }

        public string From { get; }
        public IDictionary<string, string> Data { get; }
        public Notification GetNotification() => notificacao;

        public class Notification
        {
            public string Title;
            public string Body;
        }
    }

    public abstract class FirebaseMessagingService : Service
    {
        public override IBinder OnBind(Intent intent) => null;
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace Firebase
{
    public static class ServicoPush
    {
        // Emite um token novo para o aparelho e avisa o serviço do app, como o Firebase faz.
        public static string EmitirToken()
        {
            Iid.FirebaseInstanceId.Instance.Token = Guid.NewGuid().ToString("N");
            ((Iid.FirebaseInstanceIdService)Dispositivo.Servico(typeof(Iid.FirebaseInstanceIdService))).OnTokenRefresh();
            return Iid.FirebaseInstanceId.Instance.Token;
        }

        public static void Entregar(Messaging.RemoteMessage mensagem) =>
            ((Messaging.FirebaseMessagingService)Dispositivo.Servico(typeof(Messaging.FirebaseMessagingService))).OnMessageReceived(mensagem);
    }
}
