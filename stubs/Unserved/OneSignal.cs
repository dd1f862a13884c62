// Stand-in for OneSignal's Xamarin SDK (Com.OneSignal), which no registry serves. The push service
// is not rebuilt: this only hands the app the ids it asks for.
using System;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal.Abstractions
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);
}

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        // One player id for this install; there is no push service, so no push token.
        private readonly string playerId = Guid.NewGuid().ToString();

        public void IdsAvailable(IdsAvailableCallback callback)
        {
            callback(playerId, null);
        }
    }
}
