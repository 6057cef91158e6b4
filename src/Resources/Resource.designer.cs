// O Xamarin gera esta classe a partir de Resources/; aqui ela é escrita à mão, só com os ids que o código usa,
// com os valores que o aapt dá a esses recursos.
namespace Plataforma.Droid
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int webView = 0x7f060000;
            public const int scan_image = 0x7f060001;
        }

        public partial class Layout
        {
            public const int activity_webview = 0x7f040000;
            public const int scan_qr_and_barcode = 0x7f040001;
        }

        public partial class Mipmap
        {
            public const int ic_launcher = 0x7f030000;
        }
    }
}
