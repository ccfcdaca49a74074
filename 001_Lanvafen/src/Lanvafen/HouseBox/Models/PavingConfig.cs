/*
 * Describes a paved surface (layout mode, cell and angle-brick sizes, seam color and width, angle,
 * bricks and base map). It can be filled by copying values from a MelvoVio PavingArea, or left
 * empty.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;

namespace Lanvafen.HouseBox.Models
{
    public class PavingConfig : AssetConfig
    {

        private string pavingway;
        private IVector2 cellsize;
        private IVector2 anglebricksize;
        private IColor seamcolor;
        private float seamsize;
        private float angle;
        private List<MelvoVio.Models.Brick> bricks;      
        private string basemap;

        public string PavingWay { get => pavingway; set => pavingway = value; }
        public IVector2 CellSize { get => cellsize; set => cellsize = value; }
        public IVector2 AngleBrickSize { get => anglebricksize; set => anglebricksize = value; }
        public IColor SeamColor { get => seamcolor; set => seamcolor = value; }
        public float SeamSize { get => seamsize; set => seamsize = value; }
        public float Angle { get => angle; set => angle = value; }
        public List<MelvoVio.Models.Brick> Bricks { get => bricks; set => bricks = value; }
        public string BaseMap { get => basemap; set => basemap = value; }


        /// <summary>
        /// Model must be non-null, and so must Model.CellSize and Model.SeamColor, which are read
        /// without a check; only AngleBrickSize is guarded and stays null when the source has none.
        /// </summary>
        public PavingConfig(MelvoVio.Models.PavingArea Model) {
            this.Angle = Model.Angle;
            if (Model.AngleBrickSize != null) {
                this.AngleBrickSize = new IVector2(Model.AngleBrickSize.X,Model.AngleBrickSize.Y);
            }
         
            this.BaseMap = Model.BaseMap;
            // Assigns the same list reference, so later changes to Model.Bricks show up here and
            // the other way round.
            this.Bricks = Model.Bricks;
            this.CellSize = new IVector2(Model.CellSize.X, Model.CellSize.Y);
            this.PavingWay = Model.PavingWay;
            // Only R, G and B are passed to the new color.
            this.SeamColor = new IColor(Model.SeamColor.R,Model.SeamColor.G,Model.SeamColor.B);
            this.SeamSize = Model.SeamSize;
        }

        public PavingConfig()
        {

        }
    }
}
