// Stand-in for the Oculus Platform SDK (Oculus.Platform): init, requests and messages, entitlement (always refused), logged-in user.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
    // Host-facing: what the Oculus service would report about this device and launch.
    public static class HostSettings
    {
        public static string appId = "";
        public static User user;
        public static ulong roomId;
        public static List<User> roomUsers = new List<User>();
    }

    public static class Core
    {
        public static void Initialize()
        {
            new AndroidPlatform().Initialize(HostSettings.appId);
        }
    }

    public static class CAPI
    {
        // The app id the wrapper was last initialised with (null before).
        public static string appId { get; private set; }

        public static bool ovr_UnityInitWrapper(string id)
        {
            appId = id;
            return true;
        }

        public static ulong ovr_UnityInitWrapperAsynchronous(string id)
        {
            appId = id;
            return Request.Post(new Message<PlatformInitialize>(new PlatformInitialize(), null));
        }

        // A handle to the launch details as the host set them; LaunchDetails(IntPtr) reads and frees it.
        public static IntPtr ovr_ApplicationLifecycle_GetLaunchDetails()
        {
            List<User> users = HostSettings.roomUsers ?? new List<User>();
            LaunchDetails details = users.Count > 0
                ? new LaunchDetails(LaunchType.Coordinated, HostSettings.roomId, new List<User>(users))
                : new LaunchDetails(LaunchType.Normal, 0, new List<User>());
            return GCHandle.ToIntPtr(GCHandle.Alloc(details));
        }
    }

    public class Message
    {
        public delegate void Callback(Message message);

        readonly Error error;

        public Message(Error error) { this.error = error; }

        public bool IsError { get { return error != null; } }
    }

    public class Message<T> : Message
    {
        public new delegate void Callback(Message<T> message);

        public T Data { get; private set; }

        public Message(T data, Error error) : base(error) { Data = data; }
    }

    public class Request
    {
        static readonly Dictionary<ulong, Message> answers = new Dictionary<ulong, Message>();
        static readonly Dictionary<ulong, Action<Message>> listeners = new Dictionary<ulong, Action<Message>>();
        static ulong lastId;

        public ulong RequestID { get; private set; }

        public Request(ulong requestID) { RequestID = requestID; }

        // Records the answer to a new request and returns its id.
        internal static ulong Post(Message answer)
        {
            lastId++;
            answers[lastId] = answer;
            return lastId;
        }

        public Request OnComplete(Message.Callback callback)
        {
            Listen(m => callback(m));
            return this;
        }

        protected void Listen(Action<Message> deliver)
        {
            listeners[RequestID] = deliver;
            RunCallbacks();
        }

        // Hands every answered request to its listener.
        public static void RunCallbacks()
        {
            foreach (ulong id in new List<ulong>(listeners.Keys))
            {
                Message answer;
                if (!answers.TryGetValue(id, out answer)) continue;
                Action<Message> deliver = listeners[id];
                answers.Remove(id);
                listeners.Remove(id);
                deliver(answer);
            }
        }
    }

    public class Request<T> : Request
    {
        public Request(ulong requestID) : base(requestID) { }

        public Request<T> OnComplete(Message<T>.Callback callback)
        {
            Listen(m => callback((Message<T>)m));
            return this;
        }
    }

    public static class Entitlements
    {
        // A licence check: there is no Oculus store here to vouch for the user, so it always fails.
        public static Request IsUserEntitledToApplication()
        {
            return new Request(Request.Post(new Message(new Error("The user's entitlement to this application could not be verified"))));
        }
    }

    public static class Users
    {
        public static Request<User> GetLoggedInUser()
        {
            User user = HostSettings.user;
            Error error = user == null ? new Error("No Oculus user is logged in") : null;
            return new Request<User>(Request.Post(new Message<User>(user, error)));
        }
    }
}
