// Stand-in do Xam.Plugin.Geolocator (não servido), sobre o aparelho stand-in.
using Android;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static Geolocator Current { get; } = new();
    }

    public class Geolocator
    {
        public bool IsGeolocationEnabled => Dispositivo.Provedores["gps"] || Dispositivo.Provedores["network"];
    }
}
