using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 铺装面: a paved area of floor or wall, its outline (Vertexs joined by Lines) and how it is
    /// tiled.
    /// </summary>
    public class PavingArea
    {
        private string id;
        private string attachid;
        private List<Vertex> vertexs;
        private List<LineSeg> lines;
        private List<Brick> bricks;
        private string pavingway;
        private IVector2 cellsize;
        private IVector2 anglebricksize;
        private IVector2 panner;
        private IVector3 angletoattach;
        private float angle;
        private IColor seamcolor;
        private float seamsize;
        private Groove groove;
        private string basemap;
        private float height;

        public PavingArea()
        {
        }

        public string Id { get => id; set => id = value; }
        /// <summary>
        /// Id of the room floor, wall face or paving area this area lies on.
        /// </summary>
        public string AttachId { get => attachid; set => attachid = value; }
        public List<Vertex> Vertexs { get => vertexs; set => vertexs = value; }
        public List<LineSeg> Lines { get => lines; set => lines = value; }
        public List<Brick> Bricks { get => bricks; set => bricks = value; }
        /// <summary>
        /// Name of the laying pattern.
        /// </summary>
        public string PavingWay { get => pavingway; set => pavingway = value; }
        public IVector2 CellSize { get => cellsize; set => cellsize = value; }
        public IVector2 AngleBrickSize { get => anglebricksize; set => anglebricksize = value; }
        /// <summary>
        /// Offset of the pattern inside the area.
        /// </summary>
        public IVector2 Panner { get => panner; set => panner = value; }
        public IVector3 AngleToAttach { get => angletoattach; set => angletoattach = value; }
        public float Angle { get => angle; set => angle = value; }
        public IColor SeamColor { get => seamcolor; set => seamcolor = value; }
        public float SeamSize { get => seamsize; set => seamsize = value; }
        public Groove Groove { get => groove; set => groove = value; }
        public string BaseMap { get => basemap; set => basemap = value; }
        /// <summary>
        /// Thickness of the paving above its base.
        /// </summary>
        public float Height { get => height; set => height = value; }
    }

    /// <summary>
    /// One edge of a paving outline, between the vertices Start and End (ids). Rad is the arc
    /// angle in degrees (0 for a straight edge, 360 for a full circle around Center).
    /// </summary>
    public class LineSeg
    {
        private string id;
        private string start;
        private string end;
        private float rad;
        private IVector2 center;

        public LineSeg()
        {
        }

        public string Id { get => id; set => id = value; }
        public string Start { get => start; set => start = value; }
        public string End { get => end; set => end = value; }
        public float Rad { get => rad; set => rad = value; }
        public IVector2 Center { get => center; set => center = value; }
    }

    /// <summary>
    /// Groove layout of a paving: kind, number of horizontal and vertical subdivisions and the
    /// groove width.
    /// </summary>
    public class Groove
    {
        private int type;
        private int horizontal;
        private int vertical;
        private float interval;

        public Groove()
        {
        }

        public int Type { get => type; set => type = value; }
        public int Horizontal { get => horizontal; set => horizontal = value; }
        public int Vertical { get => vertical; set => vertical = value; }
        public float Interval { get => interval; set => interval = value; }
    }
}
