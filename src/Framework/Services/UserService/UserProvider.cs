using System;
using UnityEngine;

namespace Assets.Scripts.Framework.Services.UserService
{
    /// <summary>
    /// Gives the user id, made on the first start and kept in PlayerPrefs, and the advertising id
    /// as the engine reports it.
    /// </summary>
    public class UserProvider
    {
        private const string KEY_USER_ID = "user_id";

        private string _userId;
        private string _idfa = string.Empty;

        /// <summary>
        /// Reads the user id, making and saving a new one if there is none yet.
        /// </summary>
        public void Awake()
        {
            _userId = PlayerPrefs.GetString(KEY_USER_ID, string.Empty);
            if (_userId == string.Empty)
            {
                _userId = Guid.NewGuid().ToString();
                PlayerPrefs.SetString(KEY_USER_ID, _userId);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Asks the engine for the advertising id. It may answer later or never; until then
        /// GetIDFA gives an empty string.
        /// </summary>
        public void Start()
        {
            Application.RequestAdvertisingIdentifierAsync(OnAdvertisingIdentifier);
        }

        public string GetUserID()
        {
            return _userId;
        }

        public string GetIDFA()
        {
            return _idfa;
        }

        private void OnAdvertisingIdentifier(string advertisingId, bool trackingEnabled, string errorMsg)
        {
            _idfa = advertisingId;
        }
    }
}
