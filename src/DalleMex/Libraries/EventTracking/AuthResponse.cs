using System;
using UnityEngine;

namespace DalleMex.Libraries.EventTracking
{
    /// <summary>
    /// Message structure for responses sent by server.
    /// Used for authentication.
    /// </summary>
    [Serializable]
    class AuthResponse
    {
        public string token;
        public string timestamp;
    }

}
