using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 装修预制件组
    /// </summary>
    public class DecorateItemsGroup
    {
		private string id;
		private List<string> members;
		private string name;
		/// <summary>
		/// RoomId is a plain string; nothing here checks that it names a real room.
		/// </summary>
		private string roomid;
		/// <summary>
		/// Position, Scale and Angle are stored as given. Nothing here applies them to any object
		/// or checks Scale for zero.
		/// </summary>
		private IVector3 position;
		private IVector3 scale;
		private IVector3 angle;

        public DecorateItemsGroup()
        {
        }

		/// <summary>
		/// 唯一标识
		/// </summary>
		/// <value>The identifier.</value>
		public string Id
		{
			get{ return id;}
			set{ id = value;}
		}

		/// <summary>
		/// 配置编码
		/// </summary>
		/// <value>The members.</value>
		public List<string> Members
		{
			get{ return members;}
			set{ members = value;}
		}

		/// <summary>
		/// 预制件名称
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get{ return name;}
			set{ name = value;}
		}

		/// <summary>
		/// 房间标识
		/// </summary>
		/// <value>The identifier.</value>
		public string RoomId
		{
			get{ return roomid;}
			set{ roomid = value;}
		}

		/// <summary>
		/// 家具位置
		/// </summary>
		public IVector3 Position
		{
			get{ return position;}
			set{ position = value;}
		}

		/// <summary>
		/// 家具缩放
		/// </summary>
		public IVector3 Scale
		{
			get{ return scale;}
			set{ scale = value;}
		}

		/// <summary>
		/// 家具角度
		/// </summary>
		public IVector3 Angle
		{
			get{ return angle;}
			set{ angle = value;}
		}
    }
}
