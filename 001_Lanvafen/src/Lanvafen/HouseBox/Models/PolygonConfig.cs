/*
 * Groups a set of LowPoly shapes with a center point and a StyleConfig; all three start null.
 */
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class PolygonConfig: AssetConfig
    {
        private List<LowPoly> lowpolys;
        private IVector3 center;
        private StyleConfig styleconfig;

        /// <summary>
        /// Can hold any mix of LowPoly subtypes, such as ProCube and ProTorus together.
        /// </summary>
        public List<LowPoly> LowPolys { get => lowpolys; set => lowpolys = value; }
        public IVector3 Center { get => center; set => center = value; }
        public StyleConfig StyleConfig { get => styleconfig; set => styleconfig = value; }

        public PolygonConfig()
        {
          
        }
    }
}
