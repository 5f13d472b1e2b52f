// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in and profile pictures for one
// local user of this machine. Nothing goes over the network; a login is kept in facebook_user.json
// beside the save, so a later start finds the user signed in. Init and picture requests answer on a
// later frame, as the SDK answers once it has loaded.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// The token of the signed-in user; CurrentAccessToken is null while logged out.
    /// </summary>
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken;

        public string TokenString;
        public string UserId;
    }

    /// <summary>
    /// Sign-in entry point. The local user's id and token are derived from the device id, so they are
    /// the same on every start on this machine.
    /// </summary>
    public static class FB
    {
        public static string userName = "Local Player";

        public static bool IsInitialized;

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        static string UserPath
        {
            get { return Path.Combine(Application.persistentDataPath, "facebook_user.json"); }
        }

        /// <summary>
        /// The SDK loading: answers on its first frame, as Init and GetPicture answer once loaded.
        /// </summary>
        class SdkLoader : MonoBehaviour
        {
            public Action loaded;

            void Update()
            {
                Destroy(gameObject);
                loaded();
            }
        }

        /// <summary>
        /// Finds the user of the last login signed in, or none.
        /// </summary>
        public static void Init(Action onInitComplete)
        {
            AccessToken.CurrentAccessToken = File.Exists(UserPath) ? JsonConvert.DeserializeObject<AccessToken>(File.ReadAllText(UserPath)) : null;
            new GameObject("facebook sdk").AddComponent<SdkLoader>().loaded = () =>
            {
                IsInitialized = true;
                onInitComplete();
            };
        }

        /// <summary>
        /// Signs the local user in and answers true.
        /// </summary>
        public static void LogIn(Action<bool> callback)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
            AccessToken token = new AccessToken();
            token.UserId = (BitConverter.ToUInt64(hash, 0) % 1000000000000000UL).ToString();
            token.TokenString = Convert.ToHexString(hash, 8, 24);
            AccessToken.CurrentAccessToken = token;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(UserPath, JsonConvert.SerializeObject(token));
            Debug.Log("Facebook login: " + userName + " (" + token.UserId + ")");
            callback(true);
        }

        /// <summary>
        /// Answers the profile picture of a user on the next frame: a blank sprite.
        /// </summary>
        public static void GetPicture(string userId, Action<Sprite> callback)
        {
            new GameObject("facebook picture").AddComponent<SdkLoader>().loaded = () => callback(new Sprite("facebook picture " + userId));
        }
    }
}
