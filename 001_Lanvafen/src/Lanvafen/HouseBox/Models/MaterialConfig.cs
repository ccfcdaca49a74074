/*
 * Holds a material's settings as a plain mutable record derived from AssetConfig: scalar shader
 * values, colors, tiling and offset vectors, texture-map references as strings, a list of mesh
 * entries, and bundle data. Every member is a field behind a pass-through property, so nothing is
 * validated or clamped on get or set. The parameterless constructor leaves numbers at 0 and every
 * reference, including strings, lists, colors and vectors, at null, so a consumer must fill each
 * part it reads. StyleConfig keeps a list of these.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;

namespace Lanvafen.HouseBox.Models
{
    public class MaterialConfig : AssetConfig
    {

        /// <summary>
        /// None of these scalars has a range check, so a value such as Alpha = 1.5 or a negative
        /// BumpScale is stored unchanged.
        /// </summary>
        private float bumpscale;
        private float parallax;
        private float glossmapscale;
        private float alpha;
        private string shadername;
        private string name;
        private IColor basecolor;
        private float metallic;
        private IVector2 maintilling;
        private IVector2 mainoffset;
        private IVector2 detailtilling;
        private IVector2 detailoffset;
        private float glossiness;
        private IColor speccolor;
        private float occlusionstrength;
        private IColor emissioncolor;
        private float detainormalmapscale;

        /// <summary>
        /// Each map is named by a string rather than holding texture data; a null or empty string
        /// is stored as-is, and resolving it is left to whatever reads this config.
        /// </summary>
        private string maintex;       
        private string metallicglossmap;       
        private string specglossmap;        
        private string bumpmap;
        private string occlusionmap;        
        private string parallaxmap;        
        private string emissionmap;        
        private string detailalbedomap;       
        private string detailnormalmap;

        /// <summary>
        /// Starts null, so code that adds mesh entries must first assign a list to MeshInfo.
        /// </summary>
        private List<string> meshinfo;

        /// <summary>
        /// MatBundle and MatBundleId are independent fields; setting one never updates the other.
        /// </summary>
        private string matbundle;
        private int matbundleid;      
        /// <summary>
        /// Mode is free text, and no set of allowed values is checked.
        /// </summary>
        private string mode;



        public float BumpScale { get => bumpscale; set => bumpscale = value; }
        public float Parallax { get => parallax; set => parallax = value; }
        public float GlossMapScale { get => glossmapscale; set => glossmapscale = value; }
        public float Alpha { get => alpha; set => alpha = value; }
        public string ShaderName { get => shadername; set => shadername = value; }
        public string Name { get => name; set => name = value; }

        public IColor BaseColor { get => basecolor; set => basecolor = value; }
        public float Metallic { get => metallic; set => metallic = value; }
        public IVector2 MainTilling { get => maintilling; set => maintilling = value; }
        public IVector2 MainOffset { get => mainoffset; set => mainoffset = value; }
        public IVector2 DetailTilling { get => detailtilling; set => detailtilling = value; }
        public IVector2 DetailOffset { get => detailoffset; set => detailoffset = value; }
        public float Glossiness { get => glossiness; set => glossiness = value; }
        public IColor SpecColor { get => speccolor; set => speccolor = value; }
        public float OcclusionStrength { get => occlusionstrength; set => occlusionstrength = value; }
        public IColor EmissionColor { get => emissioncolor; set => emissioncolor = value; }
        public float DetaiNormalMapScale { get => detainormalmapscale; set => detainormalmapscale = value; }
      
        public string MainTex { get => maintex; set => maintex = value; }
        public string MetallicGlossMap { get => metallicglossmap; set => metallicglossmap = value; }
        public string SpecGlossMap { get => specglossmap; set => specglossmap = value; }
        public string BumpMap { get => bumpmap; set => bumpmap = value; }
        public string OcclusionMap { get => occlusionmap; set => occlusionmap = value; }
        public string ParallaxMap { get => parallaxmap; set => parallaxmap = value; }
        public string EmissionMap { get => emissionmap; set => emissionmap = value; }
        public string DetailAlbedoMap { get => detailalbedomap; set => detailalbedomap = value; }
        public string DetailNormalMap { get => detailnormalmap; set => detailnormalmap = value; }

        public List<string> MeshInfo { get => meshinfo; set => meshinfo = value; }

        public string MatBundle { get => matbundle; set => matbundle = value; }
        public int MatBundleId { get => matbundleid; set => matbundleid = value; }
        public string Mode { get => mode; set => mode = value; }

        public MaterialConfig()
        {

        }
    }
}
