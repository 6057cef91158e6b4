/*
 * Posts the stored push token and the user's CPF as JSON to the server's token-saving endpoint,
 * using one HttpClient per instance.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PlataformaMobile.Droid.Util;

namespace PlataformaMobile.Droid.Services
{
    class RestService
    {
        HttpClient client;

        public RestService()
        {
            client = new HttpClient();
            client.MaxResponseContentBufferSize = 256000;
        }

        public async Task AtualizaToken()
        {
            // Both values default to empty, so nothing is sent until FCMID has stored a token and
            // SaveUser a CPF. Whichever of the two arrives second triggers the post.
            if (String.IsNullOrEmpty(TempData.Token) || String.IsNullOrEmpty(TempData.CPFUsuario))
                return;

            var uri = new Uri(TempData.URL + "/api/salvarToken.jsp");
            JObject json = new JObject();
            json.Add("token", TempData.Token);
            json.Add("CPF", TempData.CPFUsuario);
            
            HttpContent content = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
            await client.PostAsync(uri, content);
        }
    }
}
