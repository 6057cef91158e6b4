/*
 * Drives the main screen and its JavaScript bridge on the simulated device, against the fixture's
 * local server. Each test opens the app, performs an action such as a tap, a back press, a failure
 * or a bridge call, and then checks the lines the device logged, its open dialogs and its
 * activities. The tests treat the amounts given to Rodar as milliseconds of simulated time, so
 * timed closes are checked one millisecond before and at the deadline. PonteTests calls the bridge
 * object directly instead of going through page scripts.
 */
namespace Plataforma.Droid.Tests
{
    public class AppTests : Aparelho
    {
        [Fact]
        public void AbreAPlataformaDoServidor()
        {
            Abrir();
            Assert.Same(Dispositivo.Aplicacao, MainActivity.context);
            Assert.Contains(FCMMessage.CHANNEL_ID, Dispositivo.Canais);
            Assert.Contains(typeof(Location), Dispositivo.Servicos.Keys);
            Assert.Equal(Android.Graphics.Color.Rgb(60, 141, 188), Tela.Window.StatusBarColor);
            Assert.True(WebView.Settings.JavaScriptEnabled && WebView.Settings.DomStorageEnabled);
            // The start page is the server URL plus "/beldezo/#/", and it loads with status 200.
            Assert.Contains("página: " + url + "/beldezo/#/ (200)", Dispositivo.Tela);
            Dispositivo.Rodar(1000);
            Assert.Empty(Dispositivo.Dialogos);
            Assert.Single(Dispositivo.Atividades);
        }

        [Fact]
        public void SemInternetAvisaEFecha()
        {
            // With the network off, the app shows a toast and closes its activity after exactly
            // 1000 ms: 999 ms still leaves it open, 1 ms more closes it.
            Dispositivo.Rede = false;
            Abrir();
            Assert.Contains("toast Long: Por favor, verifique sua conexão com a internet.", Dispositivo.Tela);
            Dispositivo.Rodar(999);
            Assert.Single(Dispositivo.Atividades);
            Dispositivo.Rodar(1);
            Assert.Empty(Dispositivo.Atividades);
            Abrir();
            // Restoring the network before the second expires is expected to keep the reopened
            // activity alive.
            Dispositivo.Rede = true;
            Dispositivo.Rodar(1000);
            Assert.Single(Dispositivo.Atividades);
        }

        [Fact]
        public void ErroNaPaginaAvisaEFecha()
        {
            Abrir();
            // A failed resource on a page that did load shows no error dialog, even after 2 s.
            WebView.FalharRecurso("net::ERR_FILE_NOT_FOUND");
            Dispositivo.Rodar(2000);
            Assert.Empty(Dispositivo.Dialogos);
            Tela.Finish();
            // With the server stopped the page itself fails, so the error dialog appears and the
            // activity closes after 2000 ms.
            servidor.Stop();
            Abrir();
            Assert.Matches("^ProgressDialog: Ocorreu um errro, tente novamente!\n.+", Ultima);
            Dispositivo.Rodar(1999);
            Assert.Single(Dispositivo.Dialogos);
            Assert.Single(Dispositivo.Atividades);
            Dispositivo.Rodar(1);
            Assert.Empty(Dispositivo.Atividades);
        }

        [Fact]
        public void LinksVaoParaOutroAppOuCarregam()
        {
            Abrir();
            WebView.Tocar("tel:1133334444");
            Assert.Equal("outro app: android.intent.action.DIAL tel:1133334444", Ultima);
            WebView.Tocar("http://outro.example/");
            Assert.Equal("outro app: android.intent.action.VIEW http://outro.example/", Ultima);
            WebView.Tocar(url + "0/");
            Assert.Equal("outro app: android.intent.action.VIEW " + url + "0/", Ultima);
            // Even on the app's own server, the print path is handed to an external app.
            WebView.Tocar(url + "/imprimirPreVenda?id=1");
            Assert.Equal("outro app: android.intent.action.VIEW " + url + "/imprimirPreVenda?id=1", Ultima);
            // Other paths on the app's own server load inside the WebView.
            WebView.Tocar(url + "/beldezo/#/pedidos");
            Assert.Equal("página: " + url + "/beldezo/#/pedidos (200)", Ultima);
        }

        [Fact]
        public void VoltarFechaOuChamaVoltarDaPagina()
        {
            Abrir();
            // On the start page, back closes the app; on any other page it calls the page's
            // voltar() function.
            Tela.OnBackPressed();
            Assert.Empty(Dispositivo.Atividades);
            Abrir();
            WebView.Tocar(url + "/beldezo/#/pedidos");
            Tela.OnBackPressed();
            Assert.Equal("script: javascript:voltar(); void(0);", Ultima);
        }

        [Fact]
        public void PermissoesSoSaoConcedidasAoServidor()
        {
            Abrir();
            var pedido = WebView.PedirPermissao(url + "/", "android.webkit.resource.VIDEO_CAPTURE", "android.webkit.resource.AUDIO_CAPTURE");
            // All requested resources are granted when the request comes from the app's own
            // server.
            Assert.Equal(pedido.GetResources(), pedido.Concedidos);
            // A request from another port is not granted, so Concedidos stays null.
            Assert.Null(WebView.PedirPermissao(url + "0/", "android.webkit.resource.VIDEO_CAPTURE").Concedidos);
        }
    }

    public class PonteTests : Aparelho
    {
        [Fact]
        public void AlertMostraToastLongoSemQuebras()
        {
            Abrir();
            Js.Alert("Pedido salvo<br />com sucesso");
            // "<br />" is removed, not replaced by a space.
            Assert.Equal("toast Long: Pedido salvocom sucesso", Ultima);
        }

        [Fact]
        public void LogoffFechaOApp()
        {
            Abrir();
            Js.Logoff();
            Assert.Empty(Dispositivo.Atividades);
        }

        [Fact]
        public void SaveUserGuardaOCpfEEnviaOToken()
        {
            Abrir();
            // The token exists before SaveUser, which then sends it together with the CPF.
            var token = ServicoPush.EmitirToken();
            Js.SaveUser("12345678900");
            TokenEnviado(token, "12345678900");
        }

        [Fact]
        public void VerificarGPSPedeLocalizacaoOuVolta()
        {
            Abrir();
            Js.VerificarGPS();
            // With a provider on, location updates are requested from gps for the screen.
            Assert.Equal("localização pedida: gps para WebViewActivity", Ultima);
            SemLocalizacao();
            Js.VerificarGPS();
            // With both providers off, a toast is shown and the page is sent back.
            Assert.Equal(new[] { "toast Long: Por favor, ative o GPS para prosseguir.", "script: javascript:voltar(); void(0);" }, Dispositivo.Tela.TakeLast(2));
            var tela = Tela;
            tela.Finish();
            // Finishing the screen must also remove it from the location listeners.
            Assert.DoesNotContain(tela, Dispositivo.Ouvintes);
        }

        [Fact]
        public void GetCoordenadasEntregaAPosicaoAPagina()
        {
            Abrir();
            Js.GetCoordenadas("1");
            // With no known last location, nothing is sent to the page.
            Assert.DoesNotContain(Dispositivo.Tela, l => l.Contains("recebeCoordenadas"));
            Dispositivo.UltimaLocalizacao = new Android.Locations.Location("gps") { Latitude = -23.5, Longitude = -46.25 };
            Js.GetCoordenadas("a'b\\c\r\nd");
            // The id is escaped for a single-quoted JavaScript string: ' becomes \', \ becomes \\,
            // and CR LF becomes \r\n.
            Assert.Equal("script: javascript:recebeCoordenadas('a\\'b\\\\c\\r\\nd', '" + -23.5 + "', '" + -46.25 + "'); void(0);", Ultima);
            SemLocalizacao();
            Js.GetCoordenadas("1");
            // With both providers off, the error text is shown as a toast.
            Assert.Equal("toast Long: invalid provider: null", Ultima);
        }
    }
}
