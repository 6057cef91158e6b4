/*
 * Base fixture for every test class: each instance resets the simulated device and runs a local
 * HTTP server on a free loopback port, whose address is stored as the app's URL setting. A
 * background loop answers every request with an empty body and queues the path and body of each
 * POST, so tests can check what the app sent. Tests call Abrir to launch the app and then reach
 * the screen, its WebView and the JavaScript bridge through the static shortcuts. Dispose closes
 * the server, which ends the serving loop.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Android.Content;
using Android.Webkit;
using Newtonsoft.Json.Linq;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plataforma.Droid.Tests
{
    // Cada teste começa num aparelho novo, com o servidor da plataforma em 127.0.0.1 posto na configuração URL.
    public abstract class Aparelho : IDisposable
    {
        protected readonly HttpListener servidor = new();
        protected readonly string url;
        /// <summary>
        /// Blocking queue, so a test can wait for a POST that arrives later on the server loop.
        /// </summary>
        readonly BlockingCollection<(string caminho, string corpo)> postados = new();

        protected Aparelho()
        {
            Dispositivo.Reiniciar();
            // These flags are static, so without this reset they would carry over from the
            // previous test.
            WebViewActivity.loadFinished = WebViewActivity.timerFinished = false;
            // Binding to port 0 lets the system pick a free port; it is released right away so
            // HttpListener can take it.
            var porta = new TcpListener(IPAddress.Loopback, 0);
            porta.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)porta.LocalEndpoint).Port;
            porta.Stop();
            servidor.Prefixes.Add(url + "/");
            servidor.Start();
            Task.Run(Servir);
            Dispositivo.Aplicacao.GetSharedPreferences("plataformaData", FileCreationMode.Private).Edit().PutString("URL", url).Commit();
        }

        async Task Servir()
        {
            while (true)
            {
                var pedido = await servidor.GetContextAsync();
                if (pedido.Request.HttpMethod == "POST")
                    postados.Add((pedido.Request.Url.AbsolutePath, new StreamReader(pedido.Request.InputStream).ReadToEnd()));
                // Every request, POST or not, gets an empty response, so page loads report
                // success.
                pedido.Response.Close(new byte[0], false);
            }
        }

        protected void Abrir()
        {
            Dispositivo.AbrirApp(typeof(MainActivity).Assembly);
            // The tests treat the argument of Rodar as milliseconds of simulated time; zero means
            // the launch happens without advancing the clock.
            Dispositivo.Rodar(0);
        }

        protected static string Ultima => Dispositivo.Tela.Last();
        protected static WebViewActivity Tela => Dispositivo.Atividades.OfType<WebViewActivity>().Single();
        protected static WebView WebView => Tela.FindViewById<WebView>(Resource.Id.webView);
        internal static JSInject Js => (JSInject)WebView.Interfaces["JSInject"];

        protected static void SemLocalizacao() => Dispositivo.Provedores["gps"] = Dispositivo.Provedores["network"] = false;

        // O primeiro POST que o servidor recebe é o token com o CPF.
        protected void TokenEnviado(string token, string cpf)
        {
            // Waits at most 10000 ms; if nothing was posted, the test fails here.
            Assert.True(postados.TryTake(out var post, 10000));
            Assert.Equal("/api/salvarToken.jsp", post.caminho);
            // Compares parsed JSON tokens, so key order and whitespace in the posted body do not
            // matter.
            Assert.Equal(new JObject { ["token"] = token, ["CPF"] = cpf }, JObject.Parse(post.corpo), JToken.EqualityComparer);
            Assert.Equal(token, TempData.Token);
            Assert.Equal(cpf, TempData.CPFUsuario);
        }

        public void Dispose() => servidor.Close();
    }
}
