/*
 * Covers the barcode scanners, push tokens and notifications, the periodic location alarm and the
 * Dialogs helper on the simulated device. Scanner tests render real barcodes with ZXing and place
 * the pixels on the simulated camera, where the scanner reads them. Push tests feed tokens and
 * messages through ServicoPush and then check the POSTs, notifications and log lines. The alarm
 * test advances simulated time in milliseconds and counts location requests.
 */
using ZXing;

namespace Plataforma.Droid.Tests
{
    public class ScannerTests : Aparelho
    {
        static void NaCamera(BarcodeFormat formato, string texto)
        {
            // Renders a 400x200 pixel image of the code, which is then placed on the simulated
            // camera.
            var etiqueta = new BarcodeWriterPixelData { Format = formato, Options = { Width = 400, Height = 200 } }.Write(texto);
            Dispositivo.MostrarNaCamera(etiqueta.Pixels, etiqueta.Width, etiqueta.Height);
        }

        [Fact]
        public void LerCodBarrasEntregaOPrimeiroCodigoAPagina()
        {
            Abrir();
            Js.LerCodBarras();
            Assert.Contains("animação iniciada", Dispositivo.Tela);
            Assert.Contains("scanner: Aponte a Câmera para a Etiqueta", Dispositivo.Tela);
            var linhas = Dispositivo.Tela.Count;
            NaCamera(BarcodeFormat.EAN_13, "7891234567895");
            // The EAN-13 code adds no line, so it is not delivered to the page.
            Assert.Equal(linhas, Dispositivo.Tela.Count);
            NaCamera(BarcodeFormat.CODE_128, "AB'C\\D");
            // The first CODE_128 code is delivered escaped: ' becomes \' and \ becomes \\.
            Assert.Equal("script: javascript:recebeCodBarras('AB\\'C\\\\D'); void(0);", Ultima);
            NaCamera(BarcodeFormat.CODE_128, "outro");
            // Only one line was added in total, so reading stops after the first delivered code.
            Assert.Equal(linhas + 1, Dispositivo.Tela.Count);
        }

        [Fact]
        public async Task ScanDaOPrimeiroCodigoQueACameraVe()
        {
            // Works without opening the app; the task completes with the first code the camera
            // sees.
            var leitura = new BarCodeScanner().Scan();
            NaCamera(BarcodeFormat.QR_CODE, "pedido 42");
            Assert.Equal("pedido 42", (await leitura).Text);
        }
    }

    public class PushTests : Aparelho
    {
        [Fact]
        public void TokenNovoEGuardadoEEnviadoComOCpf()
        {
            Abrir();
            Js.SaveUser("12345678900");
            TokenEnviado(ServicoPush.EmitirToken(), "12345678900");
            // After the server is stopped, a new token and a later SaveUser must not throw; the
            // test only checks that.
            servidor.Stop();
            ServicoPush.EmitirToken();
            Js.SaveUser("12345678900");
        }

        [Fact]
        public void MensagemViraNotificacaoQueAbreOApp()
        {
            Abrir();
            ServicoPush.Entregar(new Firebase.Messaging.RemoteMessage("plataforma", "Pedido", "Seu pedido saiu", new Dictionary<string, string> { ["pedido"] = "42" }));
            var notificacao = Dispositivo.Notificacoes.Single();
            Assert.Equal((FCMMessage.CHANNEL_ID, Resource.Mipmap.ic_launcher), (notificacao.ChannelId, notificacao.Icon));
            Assert.Equal("notificação: Pedido: Seu pedido saiu", Ultima);
            // Sending the content intent opens MainActivity with the message data as extras.
            notificacao.ContentIntent.Send();
            Assert.Contains("aberta: MainActivity pedido=42", Dispositivo.Tela);
            // A message with no title or body still gives a notification whose intent carries its
            // data.
            ServicoPush.Entregar(new Firebase.Messaging.RemoteMessage("plataforma", null, null, new Dictionary<string, string> { ["pedido"] = "43" }));
            Dispositivo.Notificacoes.Last().ContentIntent.Send();
            Assert.Contains("aberta: MainActivity pedido=43", Dispositivo.Tela);
        }

        [Fact]
        public void AlarmePedeLocalizacaoACada60s()
        {
            Abrir();
            int Pedidos() => Dispositivo.Tela.Count(l => l.StartsWith("localização pedida:"));
            // Opening the app makes exactly one request, for ReceiverAlarm.
            Assert.Equal("localização pedida: gps para ReceiverAlarm", Dispositivo.Tela.Single(l => l.StartsWith("localização pedida:")));
            Dispositivo.Rodar(59999);
            Assert.Equal(1, Pedidos());
            Dispositivo.Rodar(1);
            // The second request comes at exactly 60000 ms.
            Assert.Equal(2, Pedidos());
            SemLocalizacao();
            Dispositivo.Rodar(60000);
            // With both providers off, a further 60 s adds no request.
            Assert.Equal(2, Pedidos());
        }

        [Fact]
        public void DialogsMostraEEscondeProgressoEAlerta()
        {
            Abrir();
            Dialogs.Make(Tela, Dialogs.TYPES.PROGRESS, "Salvando", false);
            Dialogs.SetTitle("Pedido");
            Dialogs.Commit();
            // The dialog text is the title and the message joined by " - ".
            Assert.Equal("ProgressDialog: Pedido - Salvando", Ultima);
            Dialogs.Hide();
            Assert.Empty(Dispositivo.Dialogos);
            Dialogs.Make(Tela, Dialogs.TYPES.DIALOG, "Confirma?", true);
            Dialogs.SetTitle("Pedido");
            Dialogs.SetWidget(new Android.Widget.ListView(Tela));
            Dialogs.SetButton(1, Dialogs.BUTTON_TYPE.POSITIVE, (s, e) => { });
            Dialogs.Commit();
            Assert.Equal("AlertDialog: Pedido - Confirma?", Ultima);
            Dialogs.Hide();
            // Commit after Hide shows nothing again.
            Dialogs.Commit();
            Assert.Empty(Dispositivo.Dialogos);
        }
    }
}
