/*
 * Flat mutable record with an integer id, reply count and parent id, plus strings for content,
 * user name, user id, avatar and time, where the time stays an unparsed string and an unset parent
 * id reads as zero.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class Comment
    {
		private int id;
		private string content;
		private string user;
		private string userid;
		private string useravatar;
		private string time;
		private int replys;
		private int parentid;

        public Comment()
        {
        }

		public int Id {
			get{ return id;}
			set{ id = value;}
		}

		public string Content {
			get{ return content;}
			set{ content = value;}
		}

		public string User {
			get{ return user;}
			set{ user = value;}
		}

		public string UserId {
			get{ return userid;}
			set{ userid = value;}
		}

		public string UserAvatar {
			get{ return useravatar;}
			set{ useravatar = value;}
		}

		public string Time {
			get{ return time;}
			set{ time = value;}
		}

		public int Replys {
			get{ return replys;}
			set{ replys = value;}
		}

		public int ParentId {
			get{ return parentid;}
			set{ parentid = value;}
		}
    }
}
