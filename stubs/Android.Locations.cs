// Stand-in do aparelho Android: Android.Locations e Android.Net.
using System;
using System.Linq;
using Android.OS;

namespace Android.Locations
{
    public enum Availability { OutOfService, TemporarilyUnavailable, Available }
    public enum Accuracy { Fine = 1 }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy;
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { }
        public double Latitude;
        public double Longitude;
    }

    public class LocationManager : Java.Lang.Object
    {
        /// <summary>
        /// The criteria are ignored: this stub returns the first provider in dictionary order (gps
        /// by default), while Android chooses by the requested accuracy.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly) =>
            Dispositivo.Provedores.Keys.FirstOrDefault(p => !enabledOnly || Dispositivo.Provedores[p]);

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            if (provider == null)
                throw new ArgumentException("invalid provider: null");
            Dispositivo.Ouvintes.Add(listener);
            Dispositivo.Mostrar("localização pedida: " + provider + " para " + listener.GetType().Name);
        }

        public void RemoveUpdates(ILocationListener listener) => Dispositivo.Ouvintes.RemoveAll(o => o == listener);

        public Location GetLastKnownLocation(string provider) => Dispositivo.UltimaLocalizacao;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        string texto;

        public static Uri Parse(string uriString) => new Uri { texto = uriString };
        public override string ToString() => texto;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Dispositivo.Rede ? new NetworkInfo() : null;
    }
}
