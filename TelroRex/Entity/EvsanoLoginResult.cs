/*
 * Holds the fields of a login response as plain settable properties; nothing here checks or
 * converts them, so unset ones stay null or zero.
 */
namespace TelroRex.Entity
{
    public class EvsanoLoginResult
    {
        public int code { get; set; }
        public string steam_uid { get; set; }
        public string persona_name { get; set; }
        public string shop_name { get; set; }

        public string message { get; set; }

        public string token { get; set; }

        public string phone { get; set; }

        public string shop_img { get; set; }

    }
}
