/*
 * A local user backed by the running Steam client. The id and userName values are queried from
 * Steamworks on every read. Authenticated reads SteamManager.Initialized, which goes through
 * SteamManager.Instance and creates a SteamManager GameObject if none exists yet.
 */
using Steamworks;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace ZalnoFen.Social.Steam
{
    public class SteamCurrentUser : ILocalUser
    {
        public SteamCurrentUser() { }

        public bool authenticated
        {
            get { return SteamManager.Initialized; }
        }

        public IUserProfile[] friends
        {
            get { throw new NotImplementedException(); }
        }

        public string id
        {
            get { return SteamUser.GetSteamID().ToString(); }
        }

        public Texture2D image
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The friendship, state and age values are fixed constants, not Steam queries.
        /// </summary>
        public bool isFriend
        {
            get { return true; }
        }

        public UserState state
        {
            get { return UserState.Playing; }
        }

        public bool underage
        {
            get { return false; }
        }

        public string userName
        {
            get { return SteamFriends.GetPersonaName(); }
        }

        /// <summary>
        /// Shows no prompt and does no network work. The callback runs at once with the current
        /// authenticated value, and a null callback is ignored.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(authenticated);
            }
        }

        /// <summary>
        /// Same as the one-argument overload; the message passed is always an empty string.
        /// </summary>
        public void Authenticate(Action<bool, string> callback)
        {
            if (callback != null)
            {
                callback(authenticated, string.Empty);
            }
        }

        public void LoadFriends(Action<bool> callback)
        {
            throw new NotImplementedException();
        }
    }
}
