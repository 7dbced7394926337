// Stand-in for the Oculus Platform SDK's models (Oculus.Platform.Models): users, errors, launch details.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Oculus.Platform
{
    public enum LaunchType { Normal, Coordinated }
}

namespace Oculus.Platform.Models
{
    public class User
    {
        public readonly ulong ID;
        public readonly string OculusID;
        public readonly string ImageURL;

        public User(ulong id, string oculusID, string imageURL)
        {
            ID = id;
            OculusID = oculusID;
            ImageURL = imageURL;
        }
    }

    public class UserList : IEnumerable<User>
    {
        public readonly List<User> Data;

        public UserList(List<User> users) { Data = users; }

        public IEnumerator<User> GetEnumerator() { return Data.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Data.GetEnumerator(); }
    }

    public class Error
    {
        public readonly string Message;

        public Error(string message) { Message = message; }
    }

    public class PlatformInitialize
    {
    }

    public class LaunchDetails
    {
        public readonly LaunchType LaunchType;
        public readonly ulong RoomID;
        public readonly UserList Users;

        internal LaunchDetails(LaunchType type, ulong roomId, List<User> users)
        {
            LaunchType = type;
            RoomID = roomId;
            Users = new UserList(users);
        }

        // Reads the details behind a handle from CAPI.ovr_ApplicationLifecycle_GetLaunchDetails and frees it.
        public LaunchDetails(IntPtr handle)
        {
            GCHandle h = GCHandle.FromIntPtr(handle);
            LaunchDetails d = (LaunchDetails)h.Target;
            h.Free();
            LaunchType = d.LaunchType;
            RoomID = d.RoomID;
            Users = d.Users;
        }
    }
}
