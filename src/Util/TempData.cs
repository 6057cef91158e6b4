/*
 * Stores the server URL, push token and user CPF in the private shared preferences file
 * plataformaData, opened through the static MainActivity.context, which must be set before any
 * property is used. Each getter reads the preferences again, and each setter commits at once on a
 * new editor. Token and CPFUsuario default to empty, which RestService treats as missing.
 */
using System;
using Android.Content;
using Plataforma.Droid;

namespace PlataformaMobile.Droid.Util
{
    public class TempData
    {
        private static readonly string nome = "plataformaData";

        public static ISharedPreferences GetData()
        {
            return MainActivity.context.GetSharedPreferences(nome, FileCreationMode.Private);
        }

        public static ISharedPreferencesEditor GetEditor()
        {
            return GetData().Edit();
        }

        public static String URL
        {
            get
            {
                return GetData().GetString("URL", "http://www.servidor.example");
            }
            set
            {
                GetEditor().PutString("URL", value).Commit();
            }
        }

        public static String Token
        {
            get
            {
                return GetData().GetString("Token", "");
            }
            set
            {
                GetEditor().PutString("Token", value).Commit();
            }
        }

        public static String CPFUsuario
        {
            get
            {
                return GetData().GetString("CPFUsuario", "");
            }
            set
            {
                GetEditor().PutString("CPFUsuario", value).Commit();
            }
        }
    }
}
