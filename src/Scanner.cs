/*
 * Provides the barcode reading step that JSInject.LerCodBarras launches and hands its callback to
 * through the static _ResultHandler. On creation it colours the status bar, initializes ZXing with
 * the application, builds a BarCodeScanner with a custom overlay and starts continuous scanning.
 * The first result carrying text goes to the callback on the UI thread, the callback is cleared
 * and the activity finishes. Back press cancels scanning and finishes.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Net;
using Android.Content;
using ZXing.Mobile;
using Android.Graphics;
using Android.Runtime;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Locations;
using Plataforma.Droid;

namespace PlataformaMobile.Droid
{
    [Activity (Label = "Scanner")]
    public class Scanner : Activity
    {
        #region atributos
        AnimationDrawable qr_stateAnime;
        ImageView qr_state;

        BarCodeScanner barCodeScanner;

        /// <summary>
        /// Static so the caller can set it without a reference to this activity. It is read when a
        /// code arrives, not when scanning starts.
        /// </summary>
        public static Action<string> _ResultHandler;
        #endregion

        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);

            //definindo cor da statusBar
            if(Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.SetStatusBarColor(Color.Rgb(60, 141, 188));
            }

            StartBarCode();
        }

        public void OnProviderDisabled(string provider){}

        public void OnProviderEnabled(string provider){}

        public void OnStatusChanged(string provider, Availability status, Bundle extras){}

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            barCodeScanner.Scanner.Cancel();
            Finish();
        }

        #region LeitorQrCode
        public void StartBarCode()
        {
            MobileBarcodeScanner.Initialize(Application);
            barCodeScanner = new BarCodeScanner();

            barCodeScanner.Scanner.UseCustomOverlay = true;
            barCodeScanner.Scanner.TopText = "Aponte a Câmera para a Etiqueta";
            barCodeScanner.Scanner.CustomOverlay = LayoutInflater.FromContext(this).Inflate(Resource.Layout.scan_qr_and_barcode, null);
            // InitQrState looks up scan_image inside the overlay, so it has to come after the
            // CustomOverlay assignment. The animation it starts is that image's background
            // drawable.
            InitQrState();
            qr_stateAnime.Start();
            barCodeScanner.Scanner.ScanContinuously(barCodeScanner.Options, HandlerResult);
        }

        private void InitQrState()
        {
            qr_state = barCodeScanner.Scanner.CustomOverlay.FindViewById<ImageView>(Resource.Id.scan_image);
            qr_state.Visibility = ViewStates.Visible;
            qr_stateAnime = (AnimationDrawable)qr_state.Background;
        }

        private void HandlerResult(ZXing.Result result)
        {
            if(result != null)
            {
                var barCode = result.Text;
                if(barCode != null)
                {
                    // Posted to the UI thread because the callback loads JavaScript into the
                    // WebView, and WebView calls have to run there.
                    RunOnUiThread(() => 
                    {
                        if(_ResultHandler != null)
                        {
                            barCodeScanner.Scanner.Cancel();
                            _ResultHandler(barCode);
                            // Cleared after one use, so further continuous results only reach
                            // Finish.
                            _ResultHandler = null;
                        }
                        Finish();
                    });
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            Finish();
        }
        #endregion
    }
}
