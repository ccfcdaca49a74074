/*
 * A plain data holder whose properties read and write their private fields directly, with no
 * checks and no derived values, so Price and Area hold whatever a caller stores.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// The decoration list of one room: its hard and soft decorations and what they cost.
    /// </summary>
    public class RoomDeco
    {
        private string roomid;
        private string roomname;
        private float area;
        private float price;
        private List<DecorAsset> harddecos;
        private List<DecorAsset> softdecos;

        public RoomDeco()
        {
        }

        public string RoomId { get => roomid; set => roomid = value; }
        public string RoomName { get => roomname; set => roomname = value; }
        public float Area { get => area; set => area = value; }
        public float Price { get => price; set => price = value; }
        /// <summary>
        /// The empty constructor sets nothing, so both decoration lists stay null until assigned;
        /// check them before iterating.
        /// </summary>
        public List<DecorAsset> HardDecos { get => harddecos; set => harddecos = value; }
        public List<DecorAsset> SoftDecos { get => softdecos; set => softdecos = value; }
    }
}
