using System;

namespace Allabex.Core.WebResources
{
    ///<summary>
    ///System-wide reference of constants 
    ///</summary>
    public static class GlobalConstants
    {
       ///<summary>
       ///String that defines name of Session Variable that holds the ServerPath - aka URL
       ///</summary>
        public const string CS_SERVERPATH = "ServerPath";

       ///<summary>
       ///String that defines name of Session Variable that holds the User's Session Data
       ///</summary>
        public const string CS_USERSESSION = "UserSession";

       ///<summary> 
       ///String that defines name of Session Variable that holds Connection status of user
       ///</summary>
        public const string CS_CONNECTED = "UserIsConnected";


    }
}
