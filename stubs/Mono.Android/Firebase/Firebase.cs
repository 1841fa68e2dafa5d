// Stand-in for the Firebase members the app calls (Xamarin.Firebase.Messaging and Iid): the
// device console delivers messages and new tokens to the app's messaging service.
using System;
using System.Collections.Generic;
using Android.Emulator;

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnNewToken(string token)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The app's registration token; asking needs the network.</summary>
        public string GetToken(string authorizedEntity, string scope)
        {
            if (!Phone.NetworkConnected)
                throw new System.IO.IOException("SERVICE_NOT_AVAILABLE");
            return Phone.FirebaseToken ??= Guid.NewGuid().ToString("N");
        }
    }
}
