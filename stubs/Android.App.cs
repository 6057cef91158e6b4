// Stand-in do aparelho Android: Android.App, Android.Content e Android.OS.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label, Theme, Icon;
        public bool MainLauncher;
        public ScreenOrientation ScreenOrientation;
    }

    public class ServiceAttribute : Attribute { }

    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
    }

    public class Application : Context { }

    public class Activity : Context
    {
        View conteudo;

        public Window Window { get; } = new();
        public Application Application => Dispositivo.Aplicacao;

        internal void Iniciar()
        {
            OnCreate(null);
            OnResume();
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnDestroy() { }
        public virtual void OnBackPressed() => Finish();
        public void SetContentView(int layoutResID) => conteudo = Dispositivo.Inflar(layoutResID);
        public T FindViewById<T>(int id) where T : View => conteudo?.FindViewById<T>(id);
        /// <summary>
        /// Runs the action at once on the calling thread in this stub, while Android does that only
        /// on the UI thread and posts it otherwise.
        /// </summary>
        public void RunOnUiThread(Action action) => action();

        /// <summary>
        /// Removal and OnDestroy happen at once in this stub; Android runs OnPause, OnStop and
        /// OnDestroy later and asynchronously.
        /// </summary>
        public void Finish()
        {
            if (!Dispositivo.Atividades.Remove(this))
                return;
            Dispositivo.Mostrar("fechada: " + GetType().Name);
            OnDestroy();
        }

        public void FinishAffinity()
        {
            foreach (var atividade in Dispositivo.Atividades.ToList())
                atividade.Finish();
        }
    }

    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
    }

    public enum StartCommandResult { Sticky = 1 }
    [Flags] public enum StartCommandFlags { }
    public enum AlarmType { ElapsedRealtimeWakeup = 2 }
    [Flags] public enum PendingIntentFlags { Immutable = 67108864, UpdateCurrent = 134217728, CancelCurrent = 268435456 }
    public enum NotificationImportance { Default = 3 }

    public class PendingIntent : Java.Lang.Object
    {
        Context contexto;
        Intent intent;
        bool difusao;
        internal bool cancelado;

        // O mesmo código e atividade devolvem o PendingIntent que já existe; UpdateCurrent troca seus extras.
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // CancelCurrent is ignored here, whereas Android cancels the existing PendingIntent
            // and returns a new one.
            var chave = (requestCode, intent.Componente);
            if (!Dispositivo.Pendentes.TryGetValue(chave, out var pendente))
                Dispositivo.Pendentes[chave] = pendente = new PendingIntent { contexto = context, intent = intent };
            else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                pendente.intent = intent;
            return pendente;
        }

        /// <summary>
        /// Every call gives a new object in this stub, so Cancel on a freshly built equal broadcast
        /// does not stop an alarm set with an earlier one; Android returns an equal token and
        /// cancels the match.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { contexto = context, intent = intent, difusao = true };

        public void Send()
        {
            if (difusao)
                Dispositivo.Difundir(intent);
            else
                contexto.StartActivity(intent);
        }
    }

    public class AlarmManager : Java.Lang.Object
    {
        /// <summary>
        /// Fires exactly on the interval in this stub, while repeating alarms on Android 4.4 and
        /// later are inexact and may be batched.
        /// </summary>
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            void Disparar()
            {
                if (operation.cancelado)
                    return;
                operation.Send();
                Dispositivo.Postar(intervalMillis, Disparar);
            }
            Dispositivo.Postar(Math.Max(0, triggerAtMillis - Dispositivo.Agora), Disparar);
        }

        public void Cancel(PendingIntent operation) => operation.cancelado = true;
    }

    public class Notification : Java.Lang.Object
    {
        public int Icon;
        public string ChannelId, Titulo, Texto;
        public PendingIntent ContentIntent;
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public string Id { get; }
        public NotificationChannel(string id, string name, NotificationImportance importance) => Id = id;
    }

    // Como no Android 8+, uma notificação num canal que o app não criou não aparece.
    public class NotificationManager : Java.Lang.Object
    {
        public void CreateNotificationChannel(NotificationChannel channel) => Dispositivo.Canais.Add(channel.Id);

        /// <summary>
        /// The id is ignored, so every call adds another notification; Android replaces a posted
        /// notification that has the same id.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            if (!Dispositivo.Canais.Contains(notification.ChannelId))
                return;
            Dispositivo.Notificacoes.Add(notification);
            Dispositivo.Mostrar("notificação: " + notification.Titulo + ": " + notification.Texto);
        }
    }

    public class Dialog : Java.Lang.Object
    {
        string titulo, mensagem;

        public bool IsShowing => Dispositivo.Dialogos.Contains(this);
        public void SetTitle(string title) => titulo = title;
        public void SetMessage(string message) => mensagem = message;
        public void SetCancelable(bool flag) { }

        public void Show()
        {
            if (IsShowing)
                return;
            Dispositivo.Dialogos.Add(this);
            Dispositivo.Mostrar(GetType().Name + ": " + (titulo == null ? "" : titulo + " - ") + mensagem);
        }

        public void Dismiss()
        {
            if (Dispositivo.Dialogos.Remove(this))
                Dispositivo.Mostrar(GetType().Name + " fechado");
        }

        /// <summary>
        /// In Android, Hide only hides the dialog, which stays and can be shown again; here it
        /// dismisses it.
        /// </summary>
        public void Hide() => Dismiss();
    }

    public class ProgressDialog : Dialog
    {
        public ProgressDialog(Context context) { }
        public void SetCanceledOnTouchOutside(bool cancel) { }
    }

    public class AlertDialog : Dialog
    {
        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialogo = new();

            public Builder(Context context) { }
            public void SetTitle(string title) => dialogo.SetTitle(title);
            public void SetMessage(string message) => dialogo.SetMessage(message);
            public void SetCancelable(bool cancelable) { }
            public void SetView(View view) { }
            /// <summary>
            /// The handlers of both buttons are dropped, so no click ever reaches them in this
            /// stub.
            /// </summary>
            public void SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { }
            public void SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { }

            public AlertDialog Show()
            {
                dialogo.Show();
                return dialogo;
            }
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string LocationService = "location", ConnectivityService = "connectivity", AlarmService = "alarm", NotificationService = "notification";

        /// <summary>
        /// A name Android does not know gives null there, but this stub returns a
        /// NotificationManager.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            LocationService => new Locations.LocationManager(),
            ConnectivityService => new Net.ConnectivityManager(),
            AlarmService => new App.AlarmManager(),
            _ => new App.NotificationManager(),
        };

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new Preferencias(name);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public void StartActivity(Intent intent) => Dispositivo.Abrir(intent);
        /// <summary>
        /// OnStartCommand runs synchronously with startId always 1; Android delivers it later and
        /// counts startId up with each start.
        /// </summary>
        public void StartService(Intent service) => Dispositivo.Servico(service.Componente).OnStartCommand(service, 0, 1);
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Dispositivo.Receptores.Add((receiver, filter, this));
        public void UnregisterReceiver(BroadcastReceiver receiver) => Dispositivo.Receptores.RemoveAll(r => r.receptor == receiver);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionDial = "android.intent.action.DIAL", ActionView = "android.intent.action.VIEW";

        public string Action { get; }
        public Net.Uri Data { get; }
        public Type Componente { get; }
        public Dictionary<string, string> Extras { get; } = new();

        public Intent(string action, Net.Uri uri = null)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type) => Componente = type;
        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public string Action { get; }
        public IntentFilter(string action) => Action = action;
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class DialogClickEventArgs : EventArgs { }
    public enum FileCreationMode { Private = 0 }
    [Flags] public enum ActivityFlags { NoAnimation = 65536 }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    // Preferências guardadas por nome, em memória; o que o editor põe só fica com Commit.
    class Preferencias : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly Dictionary<string, string> dados, pendentes = new();

        public Preferencias(string nome) =>
            dados = Dispositivo.Preferencias.TryGetValue(nome, out var d) ? d : Dispositivo.Preferencias[nome] = new Dictionary<string, string>();

        public string GetString(string key, string defValue) => dados.TryGetValue(key, out var valor) ? valor : defValue;
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            pendentes[key] = value;
            return this;
        }

        public bool Commit()
        {
            foreach (var par in pendentes)
                dados[par.Key] = par.Value;
            return true;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }
    public interface IBinder { }
    public enum BuildVersionCodes { Lollipop = 21, O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always reports API 28 in this stub, while Android reports the device's own level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class SystemClock
    {
        public static long ElapsedRealtime() => Dispositivo.Agora;
    }

    // Um só laço principal: o HandlerThread divide o do aparelho.
    public class Looper : Java.Lang.Object
    {
        public void Quit() { }
    }

    public class HandlerThread : Java.Lang.Object
    {
        public HandlerThread(string name) { }
        public int Priority;
        public Looper Looper { get; } = new();
        public void Start() { }
    }

    public class Message : Java.Lang.Object
    {
        public int Arg1;
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        public Handler(Looper looper) { }
        public Message ObtainMessage() => new Message();
        public virtual void HandleMessage(Message msg) { }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Dispositivo.Postar(delayMillis, action);
            return true;
        }

        public bool SendMessage(Message msg)
        {
            Dispositivo.Postar(0, () => HandleMessage(msg));
            return true;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Writes nothing and returns 0, unlike Android, which writes to logcat and returns the
        /// number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) => 0;
    }
}
