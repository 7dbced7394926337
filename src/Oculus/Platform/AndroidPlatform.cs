namespace Oculus.Platform
{
  using UnityEngine;
  using Oculus.Platform.Models;

  public class AndroidPlatform
  {
    /// <summary>
    /// Does not do any network communication. Loads the wrapper code to talk with the Platform SDK
    /// and configures a local app as being profiled. The app must be Entitled to the app id as being
    /// part of a withheld release channel or some other mechanism. The entitelment check must pass
    /// for any of the functions to do real work.
    /// </summary>
    public bool Initialize(string appId)
    {
      // A null or empty app ID throws before the native wrapper is touched.
      if (string.IsNullOrEmpty(appId))
      {
        throw new UnityException("AppID must not be null or empty");
      }

      // The bool is returned straight from the native wrapper.
      return CAPI.ovr_UnityInitWrapper(appId);
    }

    /// <summary>
    /// Does not do any network communication. Loads the wrapper code to talk with the Platform SDK
    /// and configures a local app as being profiled. The app must be Entitled to the app id as being
    /// part of a withheld release channel or some other mechanism. The entitelment check must pass
    /// for any of the functions to do real work.
    /// The request will succeed even if the user's entitlement check fails. Any subsequent calls
    /// will fail if the entitlement check has failed so your app will still work in the same way
    /// as a blocking initialize.
    /// </summary>
    public Request<PlatformInitialize> AsyncInitialize(string appId)
    {
      if (string.IsNullOrEmpty(appId))
      {
        throw new UnityException("AppID must not be null or empty");
      }

      // Uses the same argument check as Initialize. The native handle is wrapped in a Request so
      // the caller can attach an OnComplete handler.
      return new Request<PlatformInitialize>(CAPI.ovr_UnityInitWrapperAsynchronous(appId));
    }
  }
}
