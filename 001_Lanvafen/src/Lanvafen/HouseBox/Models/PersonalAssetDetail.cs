/*
 * Holds the full detail of a personal asset: id, attach layer id, category, size, angle and tags
 * as text, access level, auth type, an allow-copying int, attribute ids, one bundle file and a
 * list of style details. Unlike PersonalAsset, Tags is one string here rather than a list of ids,
 * and there is a single File instead of master and extra files.
 */
using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    public class PersonalAssetDetail
    {
        #region Fields
        private string id;
        private int attachlayerid;
        private int category;
        private string size;
        private string angle;
        private string tags;
        private int accesslevel;
        private int authtype;
        private int allowcopying;
        private List<int> attributes;
        private BundleInfo file;
        private List<PersonalAssetStyleDetail> styles;
        #endregion

        #region Constructors
        public PersonalAssetDetail() { }
        #endregion

        #region Properties
        public string Id { get { return this.id; } set { this.id = value; } }
        public int AttachLayerId { get { return this.attachlayerid; } set { this.attachlayerid = value; } }
        public int Category { get { return this.category; } set { this.category = value; } }
        public string Size { get { return this.size; } set { this.size = value; } }
        public string Angle { get { return this.angle; } set { this.angle = value; } }
        public string Tags { get { return this.tags; } set { this.tags = value; } }
        public int AccessLevel { get { return this.accesslevel; } set { this.accesslevel = value; } }
        public int AuthType { get { return this.authtype; } set { this.authtype = value; } }
        /// <summary>
        /// AllowCopying is an int rather than a bool, so it carries whatever codes the data uses,
        /// and it is 0 when unset.
        /// </summary>
        public int AllowCopying { get { return this.allowcopying; } set { this.allowcopying = value; } }
        public List<int> Attributes { get { return this.attributes; } set { this.attributes = value; } }
        public BundleInfo File { get { return this.file; } set { this.file = value; } }
        public List<PersonalAssetStyleDetail> Styles { get { return this.styles; } set { this.styles = value; } }
        #endregion
    }
}
