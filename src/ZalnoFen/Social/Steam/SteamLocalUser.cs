/*
 * An ILocalUser in which every member throws NotImplementedException except isFriend. Reading any
 * other property or calling any method throws. SteamCurrentUser supplies working values for the
 * same interface.
 */
using Steamworks;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace ZalnoFen.Social.Steam
{
    public class SteamLocalUser : ILocalUser
    {
        public bool authenticated
        {
            get { throw new NotImplementedException(); }
        }

        public IUserProfile[] friends
        {
            get { throw new NotImplementedException(); }
        }

        public string id
        {
            get { throw new NotImplementedException(); }
        }

        public Texture2D image
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The only member that returns a value, true regardless of state, matching
        /// SteamCurrentUser.
        /// </summary>
        public bool isFriend
        {
            get { return true; }
        }

        public UserState state
        {
            get { throw new NotImplementedException(); }
        }

        public bool underage
        {
            get { throw new NotImplementedException(); }
        }

        public string userName
        {
            get { throw new NotImplementedException(); }
        }

        public void Authenticate(Action<bool> callback)
        {
            throw new NotImplementedException();
        }

        public void Authenticate(Action<bool, string> callback)
        {
            throw new NotImplementedException();
        }

        public void LoadFriends(Action<bool> callback)
        {
            throw new NotImplementedException();
        }
    }
}
