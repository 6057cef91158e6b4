// Stand-in do aparelho Android: Android.Webkit, um WebView que busca suas páginas por HTTP.
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.Views;

#pragma warning disable CS0612

namespace Android.Webkit
{
    public class JavascriptInterfaceAttribute : Attribute { }
    public interface IWebResourceRequest
    {
        bool IsForMainFrame { get; }
    }

    record Pedido(bool IsForMainFrame) : IWebResourceRequest;

    public class WebResourceError : Java.Lang.Object
    {
        public string DescriptionFormatted { get; }
        public WebResourceError(string descricao) => DescriptionFormatted = descricao;
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled, DomStorageEnabled, DatabaseEnabled, AllowFileAccess, AllowContentAccess, AllowFileAccessFromFileURLs, AllowUniversalAccessFromFileURLs;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
        [Obsolete] public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    public class WebChromeClient : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing in this stub, so an unhandled request stays unanswered; Android's default
        /// denies it.
        /// </summary>
        public virtual void OnPermissionRequest(PermissionRequest request) { }
    }

    public class PermissionRequest : Java.Lang.Object
    {
        readonly string[] recursos;

        public PermissionRequest(string origem, string[] recursos)
        {
            Origin = Net.Uri.Parse(origem);
            this.recursos = recursos;
        }

        public Net.Uri Origin { get; }
        public string[] Concedidos { get; private set; }
        public string[] GetResources() => recursos;
        public void Deny() => Dispositivo.Mostrar("permissão negada a " + Origin);

        public void Grant(string[] resources)
        {
            Concedidos = resources;
            Dispositivo.Mostrar("permissão concedida: " + string.Join(", ", resources));
        }
    }

    public class WebView : View
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly List<string> historico = new();
        WebViewClient cliente;
        WebChromeClient cromo;

        public WebSettings Settings { get; } = new();
        public Dictionary<string, Java.Lang.Object> Interfaces { get; } = new();
        public bool IsFocused => true;
        public bool CanGoBack() => historico.Count > 1;
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => Interfaces[interfaceName] = obj;
        public void SetWebViewClient(WebViewClient client) => cliente = client;
        public void SetWebChromeClient(WebChromeClient client) => cromo = client;

        // Uma página pedida por GET; um status de erro ainda termina a página, como no Android.
        public void LoadUrl(string url)
        {
            // This stub does not run the script; it only prints it, while Android runs it in the
            // page.
            if (url.StartsWith("javascript:"))
            {
                Dispositivo.Mostrar("script: " + url);
                return;
            }
            try
            {
                // A blocking GET on the caller's thread with a 10 second timeout, unlike Android's
                // asynchronous load; the URL goes into the history only when a response arrives.
                using var resposta = http.Send(new HttpRequestMessage(HttpMethod.Get, url));
                historico.Add(url);
                Dispositivo.Mostrar("página: " + url + " (" + (int)resposta.StatusCode + ")");
                Dispositivo.Postar(0, () => cliente?.OnPageFinished(this, url));
            }
            catch (Exception e)
            {
                Dispositivo.Postar(0, () => cliente?.OnReceivedError(this, new Pedido(true), new WebResourceError(e.Message)));
            }
        }

        // A pessoa toca um link da página.
        public void Tocar(string url)
        {
            if (cliente == null || !cliente.ShouldOverrideUrlLoading(this, url))
                LoadUrl(url);
        }

        // Um recurso da página (imagem, ícone) que não carrega.
        public void FalharRecurso(string descricao) =>
            Dispositivo.Postar(0, () => cliente?.OnReceivedError(this, new Pedido(false), new WebResourceError(descricao)));

        // Um quadro da página, vindo de 'origem', pede recursos.
        public PermissionRequest PedirPermissao(string origem, params string[] recursos)
        {
            var pedido = new PermissionRequest(origem, recursos);
            cromo?.OnPermissionRequest(pedido);
            return pedido;
        }
    }
}
