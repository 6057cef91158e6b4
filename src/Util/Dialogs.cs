/*
 * Builds and shows one dialog at a time through static state. Make chooses a progress dialog or an
 * alert builder and records the context and type; the setters configure it, Commit shows it and
 * Hide takes it down. Make must come first, because the other methods branch on mType and use
 * whatever Make created. Calling Make again replaces the previous dialog's references.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;

namespace PlataformaMobile.Droid.Util
{
    public class Dialogs
    {
        #region Atributos
        static ProgressDialog progressDialog;
        static AlertDialog.Builder alertDialog;
        /// <summary>
        /// Kept from Commit so Hide can dismiss the alert that is on screen, which the builder
        /// alone cannot do.
        /// </summary>
        static AlertDialog alertDialogShown;

        // Atributos úteis
        static Context mContext;
        /// <summary>
        /// Defaults to PROGRESS, the first enum value, so before Make the PROGRESS branches act on
        /// a null progressDialog.
        /// </summary>
        static TYPES mType;
        #endregion

        // Enumeração para definição dos tipos de dialogs
        public enum TYPES { PROGRESS, DIALOG }
        public enum BUTTON_TYPE { NEGATIVE, POSITIVE }

        public static void SetTitle(string title)
        {
            switch (mType)
            {
                case TYPES.PROGRESS:
                    progressDialog.SetTitle(title);
                    break;
                case TYPES.DIALOG:
                    alertDialog.SetTitle(title);
                    break;
            }
        }

        // Método apenas auxiliar para deixar o codigo mais limpo
        public static void SetWidget(ListView listView)
        {
            // The list is ignored unless Make last chose DIALOG.
            if (mType == TYPES.DIALOG)
                alertDialog.SetView(listView);
        }

        // Método apenas auxiliar para deixar o codigo mais limpo
        public static void SetWidget(Spinner spinner)
        {
            if (mType == TYPES.DIALOG)
                alertDialog.SetView(spinner);
        }

        // Cria instancia do dialog escolhido + definido
        public static void Make(Context context, TYPES type, string message, bool isCancelable)
        {
            mContext = context;
            mType = type;

            switch (type)
            {
                case TYPES.PROGRESS:
                    progressDialog = new ProgressDialog(mContext);
                    progressDialog.SetCancelable(isCancelable);
                    progressDialog.SetMessage(message);
                    break;
                case TYPES.DIALOG:
                    alertDialog = new AlertDialog.Builder(mContext);
                    alertDialog.SetMessage(message);
                    alertDialog.SetCancelable(isCancelable);
                    break;
            }
        }

        // Botões da caixa de mensagens
        public static void SetButton(int text, BUTTON_TYPE btnType, EventHandler<DialogClickEventArgs> clickListener)
        {
            // text is a string resource id. The check is on the builder, not on mType, and the
            // builder is null before the first DIALOG Make and after Hide.
            if (alertDialog != null)
                switch (btnType)
                {
                    case BUTTON_TYPE.NEGATIVE:
                        alertDialog.SetNegativeButton(text, clickListener);
                        break;
                    case BUTTON_TYPE.POSITIVE:
                        alertDialog.SetPositiveButton(text, clickListener);
                        break;
                }
        }

        // Confirmação de criação de mensagem
        public static void Commit()
        {
            switch (mType)
            {
                case TYPES.PROGRESS:
                    if (progressDialog != null)
                        progressDialog.Show();
                    break;
                case TYPES.DIALOG:
                    if (alertDialog != null)
                        alertDialogShown = alertDialog.Show();
                    break;
            }
        }

        public static void Hide()
        {
            switch (mType)
            {
                case TYPES.PROGRESS:
                    if (progressDialog != null)
                        progressDialog.Hide();
                    break;
                case TYPES.DIALOG:
                    // Dismisses the shown alert, then disposes and clears the builder, so
                    // SetButton and Commit do nothing until the next DIALOG Make.
                    alertDialogShown?.Dismiss();
                    if (alertDialog != null)
                    {
                        alertDialog.Dispose();
                        alertDialog = null;
                    }
                    break;
            }
        }
    }
}
