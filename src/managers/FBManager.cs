using System;
using Facebook.Unity;

/// <summary>
/// Facebook sign-in and profile pictures, through the Facebook SDK.
/// </summary>
public static class FBManager
{
    public static bool isLoggingIn;

    public static void Initialize(Action<bool> callback)
    {
        FB.Init(() => callback(FB.IsInitialized));
    }

    public static bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    /// <summary>
    /// isLoggingIn stays true until Facebook answers.
    /// </summary>
    public static void Login(Action<bool> callback)
    {
        isLoggingIn = true;
        FB.LogIn(result =>
        {
            isLoggingIn = false;
            callback(result);
        });
    }

    public static void GetPictureByID(string id, int width, int height, PictureHandlerDelegate handler)
    {
        FB.GetPicture(id, sprite => handler(id, sprite != null, sprite));
    }
}
