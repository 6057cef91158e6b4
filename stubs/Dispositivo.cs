// Stand-in do aparelho Android: o laço principal, o estado que o exemplo e os testes ajustam e a tela.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Views;

namespace Android
{
    public static class Dispositivo
    {
        static List<(long quando, long ordem, Action acao)> fila;
        static long ordem;

        public static long Agora;
        public static Assembly App;
        public static Application Aplicacao;
        public static List<string> Tela;
        public static List<Activity> Atividades;
        public static Dictionary<Type, Service> Servicos;
        public static HashSet<string> Canais;
        public static List<Notification> Notificacoes;
        public static List<Dialog> Dialogos;
        public static bool Rede;
        public static Dictionary<string, bool> Provedores;
        public static Location UltimaLocalizacao;
        public static List<ILocationListener> Ouvintes;
        internal static Dictionary<(int, Type), PendingIntent> Pendentes;
        internal static List<(BroadcastReceiver receptor, IntentFilter filtro, Context contexto)> Receptores;
        internal static Dictionary<string, Dictionary<string, string>> Preferencias;
        internal static List<Action<byte[], int, int>> Camera;

        static Dispositivo() => Reiniciar();

        public static void Reiniciar()
        {
            fila = new();
            Agora = 0;
            App = null;
            Aplicacao = new();
            Tela = new();
            Atividades = new();
            Servicos = new();
            Canais = new();
            Notificacoes = new();
            Dialogos = new();
            Rede = true;
            Provedores = new() { ["gps"] = true, ["network"] = true };
            UltimaLocalizacao = null;
            Ouvintes = new();
            Pendentes = new();
            Receptores = new();
            Preferencias = new();
            Camera = new();
            Firebase.Iid.FirebaseInstanceId.Instance.Token = null;
        }

        public static void Mostrar(string linha)
        {
            Console.WriteLine(linha);
            Tela.Add(linha);
        }

        internal static void Postar(long atraso, Action acao) => fila.Add((Agora + atraso, ordem++, acao));

        // Roda o laço principal por 'ms' de tempo do aparelho; nada dorme.
        public static void Rodar(long ms)
        {
            var fim = Agora + ms;
            for (var item = Proximo(fim); item.acao != null; item = Proximo(fim))
            {
                fila.Remove(item);
                Agora = Math.Max(Agora, item.quando);
                item.acao();
            }
            Agora = fim;
        }

        static (long quando, long ordem, Action acao) Proximo(long fim) =>
            fila.Where(i => i.quando <= fim).OrderBy(i => i.quando).ThenBy(i => i.ordem).FirstOrDefault();

        // Um toque no ícone do app: abre a atividade marcada como MainLauncher.
        public static void AbrirApp(Assembly app)
        {
            App = app;
            Aplicacao.StartActivity(app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
        }

        internal static void Abrir(Intent intent)
        {
            if (intent.Componente == null)
            {
                Mostrar("outro app: " + intent.Action + " " + intent.Data);
                return;
            }
            // Each start builds a new instance and runs it at once, ignoring launch modes and
            // intent flags, unlike Android.
            var atividade = (Activity)Activator.CreateInstance(intent.Componente);
            Atividades.Add(atividade);
            Mostrar("aberta: " + intent.Componente.Name + string.Concat(intent.Extras.Select(e => " " + e.Key + "=" + e.Value)));
            atividade.Iniciar();
        }

        // O serviço do app que herda de 'tipo', criado na primeira vez, como pelo manifesto.
        internal static Service Servico(Type tipo)
        {
            // Android resolves the service by its class in the manifest; here the app must have
            // exactly one concrete subclass of the type, or Single throws.
            tipo = App.GetTypes().Single(t => tipo.IsAssignableFrom(t) && !t.IsAbstract);
            if (!Servicos.TryGetValue(tipo, out var servico))
            {
                Servicos[tipo] = servico = (Service)Activator.CreateInstance(tipo);
                servico.OnCreate();
            }
            return servico;
        }

        internal static void Difundir(Intent intent)
        {
            foreach (var r in Receptores.Where(r => r.filtro.Action == intent.Action).ToList())
                r.receptor.OnReceive(r.contexto, intent);
        }

        // Um quadro da câmera, em BGRA de 32 bits.
        public static void MostrarNaCamera(byte[] pixels, int largura, int altura)
        {
            foreach (var leitor in Camera.ToList())
                leitor(pixels, largura, altura);
        }

        // Resources/<pasta>/<nome>.xml do app, com o nome achado pelo valor do id em Resource.<Tipo>.
        internal static View Inflar(int layout)
        {
            // Layouts are read as XML files from the output folder at run time, not from compiled
            // resources as on Android.
            var nome = Recurso("Layout").GetFields().First(f => (int)f.GetRawConstantValue() == layout).Name;
            return Vista(Xml("layout/" + nome));
        }

        static View Vista(XElement elemento)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var tipo = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == elemento.Name.LocalName && typeof(View).IsAssignableFrom(t));
            var vista = (View)Activator.CreateInstance(tipo ?? typeof(ViewGroup));
            var id = (string)elemento.Attribute(android + "id");
            if (id != null)
                vista.Id = (int)Recurso("Id").GetField(id.Substring(id.IndexOf('/') + 1)).GetRawConstantValue();
            var fundo = (string)elemento.Attribute(android + "background");
            if (fundo != null)
                vista.Background = Xml(fundo.Substring(1)).Name.LocalName == "animation-list" ? new AnimationDrawable() : new Drawable();
            vista.Filhos.AddRange(elemento.Elements().Select(Vista));
            return vista;
        }

        static Type Recurso(string tipo) => App.GetTypes().First(t => t.Name == "Resource").GetNestedType(tipo);

        static XElement Xml(string caminho) => XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", caminho + ".xml"));
    }
}
