/*
 * Holds a token and an open id as two strings behind unchecked get/set properties.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class AuthInfo
    {
		private string token;
		private string openid;

        public AuthInfo()
        {
        }

		public string Token {
			get{ return token;}
			set{ token = value;}
		}

		public string OpenId {
			get{ return openid;}
			set{ openid = value;}
		}
    }
}
