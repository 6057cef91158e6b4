// Stand-in do Xam.Plugin.Geolocator (não servido): a geolocalização está ligada quando o GPS ou a rede do
// aparelho stand-in está.
using Android;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static Geolocator Current { get; } = new Geolocator();
    }

    public class Geolocator
    {
        public bool IsGeolocationEnabled => Dispositivo.Provedores["gps"] || Dispositivo.Provedores["network"];
    }
}
