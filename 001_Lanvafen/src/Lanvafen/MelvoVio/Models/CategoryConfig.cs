/*
 * Groups seven lists: categories, material categories, styles, color types, room types, default
 * goods and outdoor scenes. Every list starts null, and each setter stores the caller's list
 * reference as it is, so later changes made through that reference show up here as well.
 */
using System.Collections.Generic;
using Lanvafen.HouseBox.Models;

namespace Lanvafen.MelvoVio.Models
{
	public class CategoryConfig
	{
		private List<FirstLevel> categorys;
		private List<MaterialCategory> materialcategorys;
		private List<Style> styles;
		private List<ColorType> colors;
		private List<RoomType> roomtypes;
		private List<GoodsItem> defaultgoods;
		private List<OutdoorScene> outdoorscenes;

		public CategoryConfig()
		{
		}

		public List<FirstLevel> Categorys {
			get{ return categorys;}
			set{ categorys = value;}
		}
		public List<MaterialCategory> MaterialCategorys {
			get{ return materialcategorys;}
			set{ materialcategorys = value;}
		}
		public List<Style> Styles {
			get{ return styles;}
			set{ styles = value;}
		}
		public List<ColorType> Colors {
			get{ return colors;}
			set{ colors = value;}
		}

		public List<RoomType> RoomTypes {
			get{ return roomtypes;}
			set{ roomtypes = value;}
		}

		public List<GoodsItem> DefaultGoods {
			get{ return defaultgoods;}
			set{ defaultgoods = value;}
		}

		public List<OutdoorScene> OutdoorScenes {
			get{ return outdoorscenes;}
			set{ outdoorscenes = value;}
		}
	}
}
