/*
 * Bundles a style's interaction elements, its list of MaterialConfig entries, an integer model
 * type and a version string; PolygonConfig refers to one of these.
 */
using System;
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class StyleConfig : AssetConfig
    {
        /// <summary>
        /// Both lists start null, because the constructor sets nothing.
        /// </summary>
        private List<InteractionElement> interactionelements;
        private List<MaterialConfig> materials;
        private int modeltype;
        private string version;

        public StyleConfig()
        {
        }

        public List<InteractionElement> InteractionElements { get => interactionelements; set => interactionelements = value; }
        public List<MaterialConfig> Materials { get => materials; set => materials = value; }
        public int ModelType { get => modeltype; set => modeltype = value; }
        public string Version { get => version; set => version = value; }
    }
}
