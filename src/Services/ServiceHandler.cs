/*
 * Handler that runs messages on the given Looper's thread; Location queues start requests to it.
 */
using Android.OS;

namespace PlataformaMobile.Droid.Services
{
    public class ServiceHandler : Handler
    {

        public ServiceHandler(Looper looper) : base(looper)
        {
        }

        public override void HandleMessage(Message msg)
        {
        }
    }
}
