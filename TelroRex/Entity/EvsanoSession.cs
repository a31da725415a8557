/*
 * Holds one process-wide set of session values that any code can read but only setEvsanoSession
 * can write.
 */
namespace TelroRex.Entity
{
    public class EvsanoSession
    {
        public static string steamId { get; private set; }

        public static string account { get; private set; }

        public static string nikeName { get; private set; }

        public static string token { get; private set; }

        /// <summary>
        /// Replaces all four values together in one call; before the first call, each property
        /// reads null.
        /// </summary>
        public static void setEvsanoSession(string _steamID,string _account,string _nikeName,string _token)
        {
            steamId = _steamID;
            account = _account;
            nikeName = _nikeName;
            token = _token;
        }

    }
}
