/*
 * Receives Firebase instance ID token refreshes, stores the new token in TempData and tries to
 * send it to the server through RestService. The send is fire-and-forget, and failures are only
 * written to the console.
 */
using System;
using Android.App;
using Firebase.Iid;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using PlataformaMobile.Droid.Util;

namespace PlataformaMobile.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FCMID : FirebaseInstanceIdService
    {
        const string TAG = "FCM";

        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            System.Console.Write("Refreshed token: " + refreshedToken);

            TempData.Token = refreshedToken;
            AtualizaToken();
        }

        // async void lets OnTokenRefresh return at once. The catch is needed because the caller
        // cannot observe a thrown exception.
        private async void AtualizaToken()
        {
            try
            {
                var restService = new RestService();
                await restService.AtualizaToken();
            }
            catch (Exception ex)
            {
                System.Console.Write("Erro ao atualizar token: " + ex.Message);
            }
        }
    }
}
