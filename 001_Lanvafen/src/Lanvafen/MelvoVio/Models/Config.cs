/*
 * Holds eleven string settings, among them several flags, picture, bundle and asset paths, a
 * latest version and three links, together with four lists of roles, access levels, plan access
 * levels and account types. Every property is a direct get/set over its private field with no
 * parsing or validation, so a path or version stays exactly the string assigned. Lists start null,
 * and their setters keep the caller's reference rather than a copy.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
	public class Config
	{
	 		private string flag;
	 		private string picturepath;
	 		private string bundlepath;
	 		private string assetpath;
			private string latestversion;
			private string authlink;
			private string userlink;
			private string purchaselink;
			private string cityflag;
			private string categoryflag;
			private string basicmaterialflag;
			private List<Role> roles;
			private List<AccessLevel> accesslevels;
			/// <summary>
			/// Shares the AccessLevel element type with accesslevels but is a separate field, so
			/// the two lists can hold different entries.
			/// </summary>
			private List<AccessLevel> planaccesslevels;
			private List<AccountType> accounttypes;
		public Config()
		{
		}

		public string Flag {
			get{ return flag;}
			set{ flag = value;}
		}
		public string PicturePath {
			get{ return picturepath;}
			set{ picturepath = value;}
		}
		public string BundlePath {
			get{ return bundlepath;}
			set{ bundlepath = value;}
		}
		public string AssetPath {
			get{ return assetpath;}
			set{ assetpath = value;}
		}
		public string LatestVersion {
			get{ return latestversion;}
			set{ latestversion = value;}
		}
		public string AuthLink {
			get{ return authlink;}
			set{ authlink = value;}
		}
		public string UserLink {
			get{ return userlink;}
			set{ userlink = value;}
		}
		public string PurchaseLink {
			get{ return purchaselink;}
			set{ purchaselink = value;}
		}
		public string CityFlag {
			get{ return cityflag;}
			set{ cityflag = value;}
		}
		public string CategoryFlag {
			get{ return categoryflag;}
			set{ categoryflag = value;}
		}
		public string BasicMaterialFlag {
			get{ return basicmaterialflag;}
			set{ basicmaterialflag = value;}
		}
		public List<Role> Roles {
			get{ return roles;}
			set{ roles = value;}
		}
		public List<AccessLevel> AccessLevels {
			get{ return accesslevels;}
			set{ accesslevels = value;}
		}
		public List<AccessLevel> PlanAccessLevels {
			get{ return planaccesslevels;}
			set{ planaccesslevels = value;}
		}
		public List<AccountType> AccountTypes {
			get{ return accounttypes;}
			set{ accounttypes = value;}
		}
	}
}
