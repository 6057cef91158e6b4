// Stand-in do ZXing.Net.Mobile (não servido): lê a câmera do aparelho stand-in com o ZXing.Net servido.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Views;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats;
        public bool? AutoRotate;
    }

    public class MobileBarcodeScanner
    {
        Action<byte[], int, int> leitor;

        public bool UseCustomOverlay;
        public string TopText;
        public View CustomOverlay;

        public static void Initialize(Application app) { }
        /// <summary>
        /// Does nothing in this stub, whereas the library's scanner asks the camera to focus.
        /// </summary>
        public void AutoFocus() { }

        // Chama de volta a cada código lido, até Cancel.
        public void ScanContinuously(MobileBarcodeScanningOptions options, Action<Result> scanHandler)
        {
            var decodificador = new BarcodeReaderGeneric { AutoRotate = options.AutoRotate ?? false };
            decodificador.Options.PossibleFormats = options.PossibleFormats;
            Cancel();
            leitor = (pixels, largura, altura) =>
            {
                var resultado = decodificador.Decode(new RGBLuminanceSource(pixels, largura, altura, RGBLuminanceSource.BitmapFormat.BGRA32));
                if (resultado != null)
                    scanHandler(resultado);
            };
            Dispositivo.Camera.Add(leitor);
            // Instead of opening a scanning screen as the library does, this stub only writes
            // TopText to the device log.
            Dispositivo.Mostrar("scanner: " + TopText);
        }

        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            var tarefa = new TaskCompletionSource<Result>();
            ScanContinuously(options, resultado =>
            {
                Cancel();
                tarefa.TrySetResult(resultado);
            });
            return tarefa.Task;
        }

        public void Cancel() => Dispositivo.Camera.Remove(leitor);
    }
}
