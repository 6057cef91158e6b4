// Stand-in do aparelho Android: Android.Views, Android.Widget e Android.Graphics.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public int Id;
        public List<View> Filhos { get; } = new();
        public ViewStates Visibility;
        public Drawable Background;

        public T FindViewById<T>(int id) where T : View =>
            Id == id ? (T)this : Filhos.Select(f => f.FindViewById<T>(id)).FirstOrDefault(v => v != null);
    }

    public class ViewGroup : View { }
    public enum ViewStates { Visible = 0 }
    [System.Flags] public enum WindowManagerFlags { TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = int.MinValue }

    public class LayoutInflater : Java.Lang.Object
    {
        public static LayoutInflater FromContext(Context context) => new LayoutInflater();
        /// <summary>
        /// The root is ignored and the inflated view is returned, while Android attaches it to a
        /// non-null root and returns the root.
        /// </summary>
        public View Inflate(int resource, ViewGroup root) => Dispositivo.Inflar(resource);
    }

    public class Window : Java.Lang.Object
    {
        public Color StatusBarColor { get; private set; }
        /// <summary>
        /// Window flags have no effect in this stub.
        /// </summary>
        public void ClearFlags(WindowManagerFlags flags) { }
        public void AddFlags(WindowManagerFlags flags) { }
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }
}

namespace Android.Widget
{
    public class ImageView : Views.View { }

    public class ListView : Views.View
    {
        public ListView(Context context) { }
    }

    public class Spinner : Views.View
    {
        public Spinner(Context context) { }
    }

    public enum ToastLength { Short, Long }

    public class Toast : Java.Lang.Object
    {
        string texto;
        ToastLength duracao;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { texto = text, duracao = duration };
        public void Show() => Dispositivo.Mostrar("toast " + duracao + ": " + texto);
    }
}

namespace Android.Graphics
{
    public readonly record struct Color(int R, int G, int B)
    {
        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class AnimationDrawable : Drawable
    {
        public void Start() => Dispositivo.Mostrar("animação iniciada");
    }
}
