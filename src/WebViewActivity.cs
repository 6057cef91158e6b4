/*
 * Hosts the web application in a full-screen WebView and connects it to native features. OnCreate
 * configures the WebView, exposes JSInject to page scripts and loads the server start page when
 * online. It also runs a one-second check that either closes the app when offline or shows the
 * loading dialog. MyWebViewClient closes that dialog, turns main-frame errors into a message and
 * exit, and sends phone links and off-server URLs to other apps. JSInject lets scripts show
 * toasts, log off, save the user, scan barcodes and get coordinates.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Webkit;
using Android.Views;
using Android.Locations;
using Android.Util;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using PlataformaMobile.Droid.Util;
using PlataformaMobile.Droid.Services;
using Android.Runtime;
using Plugin.Geolocator;
using Java.Interop;
using Plataforma.Droid;

namespace PlataformaMobile.Droid
{
    [Activity(Label = "WebViewActivity", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.FullScreen")]
    public class WebViewActivity : AppCompatActivity, ILocationListener
    {
        /// <summary>
        /// Created only when the device is online on a fresh start; otherwise it stays null, hence
        /// the null-conditional Show in the timer.
        /// </summary>
        ProgressDialog progressBar;
        /// <summary>
        /// Static flags shared with MyWebViewClient to decide who shows and who dismisses the
        /// loading dialog. Because they are static, they outlive any single activity instance.
        /// </summary>
        public static Boolean loadFinished = false;
        public static Boolean timerFinished = false;
        LocationManager locationManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_webview);
            // Clearing translucent status and drawing system bar backgrounds are both required for
            // SetStatusBarColor below to take effect.
            Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            //definindo cor da statusBar
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.SetStatusBarColor(Color.Rgb(60, 141, 188));
            }

            locationManager = (LocationManager)GetSystemService(LocationService);

            var webview = FindViewById<WebView>(Resource.Id.webView);

            var settings = webview.Settings;
            settings.JavaScriptEnabled = true;
            settings.DomStorageEnabled = true;
            settings.DatabaseEnabled = true;
            settings.AllowFileAccess = true;
            settings.AllowContentAccess = true;
            settings.AllowFileAccessFromFileURLs = true;
            settings.AllowUniversalAccessFromFileURLs = true;

            // Page scripts reach the bridge as window.JSInject, and only its methods marked
            // JavascriptInterface are callable.
            JSInject jsInject = new JSInject(this, locationManager);
            webview.AddJavascriptInterface(jsInject, "JSInject");

            if (savedInstanceState == null)
            {
                if (IsOnline())
                {
                    progressBar = new ProgressDialog(this);
                    progressBar.SetCancelable(false);
                    progressBar.SetCanceledOnTouchOutside(false);
                    progressBar.SetMessage("Carregando, aguarde!");

                    webview.SetWebViewClient(new MyWebViewClient(this, webview, progressBar));
                    webview.SetWebChromeClient(new MyWebChromeClient());

                    string urlLogin = TempData.URL + "/beldezo/#/";
                    webview.LoadUrl(urlLogin);
                }
                else
                {
                    Toast.MakeText(this, "Por favor, verifique sua conexão com a internet.", ToastLength.Long).Show();
                }

                // After 1000 ms, an offline device closes the task, and an online one shows the
                // dialog only if no page has finished yet. Example: a page done at 400 ms has set
                // loadFinished, so no dialog appears. A page done at 3 s finds timerFinished set
                // and the dialog showing, so it dismisses it.
                new Handler().PostDelayed(delegate
                {
                    if (!IsOnline())
                    {
                        Logoff();
                    }
                    else
                    {
                        if (!loadFinished)
                            progressBar?.Show();

                        timerFinished = true;
                    }
                }, 1000);
            }
        }

        protected override void OnDestroy()
        {
            locationManager.RemoveUpdates(this);
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            var webview = FindViewById<WebView>(Resource.Id.webView);

            // When the WebView is focused and has history, going back is left to the page's
            // voltar() script rather than to the WebView's own history.
            if (webview.IsFocused && webview.CanGoBack())
            {
                webview.LoadUrl("javascript:voltar(); void(0);");
            }
            else
            {
                base.OnBackPressed();
            }
        }

        public Boolean IsOnline()
        {
            Android.Net.ConnectivityManager connectivityManager = (Android.Net.ConnectivityManager)GetSystemService(ConnectivityService);
            Android.Net.NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
            return activeConnection != null && activeConnection.IsConnected;
        }



        public void Logoff()
        {
            FinishAffinity();
        }

        /// <summary>
        /// Updates arrive here, but the coordinates sent to the page come from GetLastKnownLocation
        /// in JSInject, not from these callbacks.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }
    }

    public class MyWebViewClient : WebViewClient
    {

        private Activity mActivity;
        private ProgressDialog progressBar;
        private WebView wv;

        public MyWebViewClient(Activity mActivity, WebView wv, ProgressDialog progressBar)
        {
            this.mActivity = mActivity;
            this.progressBar = progressBar;
            this.wv = wv;
        }

        /// <summary>
        /// progressBar is not null here, because this client is only installed when the dialog was
        /// created. The dialog is dismissed only if the timer already showed it, and loadFinished
        /// stops a later timer from showing it.
        /// </summary>
        public override void OnPageFinished(WebView view, string url)
        {
            if (WebViewActivity.timerFinished && progressBar.IsShowing)
                progressBar.Dismiss();

            WebViewActivity.loadFinished = true;
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            // Failures of subresources are ignored; only a failure of the main page ends the
            // session.
            if (!request.IsForMainFrame)
                return;

            progressBar.SetMessage("Ocorreu um errro, tente novamente!\n" + error.DescriptionFormatted);

            if (!progressBar.IsShowing)
                progressBar.Show();

            // Reset so that OnPageFinished will not dismiss the error message before the app
            // closes 2000 ms later.
            WebViewActivity.timerFinished = false;

            new Handler().PostDelayed(delegate
            {
                mActivity.FinishAffinity();
            }, 2000);
        }

        [Obsolete]
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (url.StartsWith("tel:"))
            {
                var dialIntent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse(url));
                mActivity.StartActivity(dialIntent);
                return true;
            }
            if (!url.StartsWith(TempData.URL + "/") || url.Contains("imprimirPreVenda"))
            {
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                mActivity.StartActivity(intent);
                return true;
            }

            view.LoadUrl(url);
            return true;
        }
    }

    public class MyWebChromeClient : WebChromeClient
    {
        public override void OnPermissionRequest(PermissionRequest request)
        {
            // Grants every requested resource only when the requesting origin starts with
            // TempData.URL plus "/". An origin carries no path, so if URL includes one, every
            // request is denied.
            if (request.Origin.ToString().StartsWith(TempData.URL + "/"))
                request.Grant(request.GetResources());
            else
                request.Deny();
        }
    }

    /// <summary>
    /// Bridge object exposed to page JavaScript. Its exported methods run on a WebView background
    /// thread, so any work touching the WebView is posted with RunOnUiThread. context is the
    /// WebViewActivity that created it, and the casts below rely on that.
    /// </summary>
    class JSInject : Java.Lang.Object, Java.Lang.IRunnable
    {
        private LocationManager locationManager;
        private Context context;

        public JSInject(Context context, LocationManager locationManager)
        {
            this.context = context;
            this.locationManager = locationManager;
        }

        public void Run()
        {
            Console.WriteLine("Foo.Run invoked!");
            Toast.MakeText(context, "This is a Toast from C#!", ToastLength.Short).Show();
        }

        [Android.Webkit.JavascriptInterface]
        [Export]
        public void Alert(string message)
        {
            Toast.MakeText(context, message.Replace("<br />", ""), ToastLength.Long).Show();
        }

        [Android.Webkit.JavascriptInterface]
        [Export]
        public void Logoff()
        {
            ((Activity)context).FinishAffinity();
        }

        [Android.Webkit.JavascriptInterface]
        [Export]
        public void SaveUser(string CPF)
        {
            // The CPF is saved first so the upload below can include it. RestService sends only
            // once a token also exists.
            TempData.CPFUsuario = CPF;
            AtualizaToken();
        }

        private async void AtualizaToken()
        {
            try
            {
                var restService = new RestService();
                await restService.AtualizaToken();
            }
            catch (Exception ex)
            {
                Toast.MakeText(context, ex.Message, ToastLength.Long).Show();
            }
        }

        [Android.Webkit.JavascriptInterface]
        [Export]
        public void LerCodBarras()
        {
            ((Activity)context).StartActivity(typeof(Scanner));
            // Scanner reads this callback when a code arrives, runs it on the UI thread, clears it
            // after one code and finishes.
            Scanner._ResultHandler = (string qrCode) =>
            {
                try
                {
                    var webview = ((Activity)context).FindViewById<WebView>(Resource.Id.webView);
                    // Backslashes are doubled before quotes are escaped, so the added escapes are
                    // not doubled themselves. For example, O'1\2 becomes O\'1\\2, which the page
                    // receives back as O'1\2 inside the single-quoted argument.
                    var codigo = (qrCode ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
                    webview.LoadUrl("javascript:recebeCodBarras('" + codigo + "'); void(0);");
                }
                catch (Exception ex)
                {
                    Toast.MakeText(context, ex.Message, ToastLength.Long).Show();
                }
            };
        }

        [Android.Webkit.JavascriptInterface]
        [Export]
        public void VerificarGPS()
        {
            // This try covers only posting the action. Exceptions inside the action are raised
            // later on the UI thread, outside this catch.
            try
            {
                ((Activity)context).RunOnUiThread(() =>
                {
                    if (!CrossGeolocator.Current.IsGeolocationEnabled)
                    {
                        Toast.MakeText(context, "Por favor, ative o GPS para prosseguir.", ToastLength.Long).Show();
                        var webview = ((Activity)context).FindViewById<WebView>(Resource.Id.webView);
                        webview.LoadUrl("javascript:voltar(); void(0);");
                    }
                    else
                    {
                        Criteria criteria = new Criteria { Accuracy = Accuracy.Fine };
                        string locationProvider = locationManager.GetBestProvider(criteria, true);
                        locationManager.RequestLocationUpdates(locationProvider, 0, 0, (WebViewActivity)context);
                    }
                });
            }
            catch (Exception ex)
            {
                Toast.MakeText(context, ex.Message, ToastLength.Long).Show();
            }
        }

        [Android.Webkit.JavascriptInterface]
        [Export]
        public void GetCoordenadas(string preVenda)
        {
            try
            {
                Criteria criteria = new Criteria { Accuracy = Accuracy.Fine };
                string locationProvider = locationManager.GetBestProvider(criteria, true);
                locationManager.RequestLocationUpdates(locationProvider, 0, 0, (WebViewActivity)context);

                // The last known fix may be older than the request just made. When there is none,
                // the page receives nothing.
                var currentLocation = locationManager.GetLastKnownLocation(locationProvider);
                if (currentLocation != null)
                {
                    ((Activity)context).RunOnUiThread(() =>
                    {
                        try
                        {
                            var webview = ((Activity)context).FindViewById<WebView>(Resource.Id.webView);
                            // Also escapes carriage return and line feed, since a raw line break
                            // would end the single-quoted JavaScript string.
                            var codPreVenda = (preVenda ?? "").Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
                            // Latitude and longitude are concatenated using the current culture,
                            // so under a comma-decimal culture -23.5 is sent as '-23,5'. The
                            // quotes keep each value a single argument either way.
                            webview.LoadUrl("javascript:recebeCoordenadas('" + codPreVenda + "', '" + currentLocation.Latitude + "', '" + currentLocation.Longitude + "'); void(0);");
                        }
                        catch (Exception ex)
                        {
                            Toast.MakeText(context, ex.Message, ToastLength.Long).Show();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(context, ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
