using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Country -> provinces -> cities, as Configs/Countries and GetCountries give them.
    /// </summary>
    public class Country
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<Province> Provinces { get; set; }
    }

    public class Province
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<City> Cities { get; set; }
    }

    /// <summary>
    /// Initials is the pinyin initial used by the letter index of the city picker.
    /// </summary>
    public class City
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Initials { get; set; }

        public static explicit operator MelvoVio.Models.City(City city)
        {
            if (city == null)
            {
                return null;
            }
            return new MelvoVio.Models.City() { Id = city.Id, Name = city.Name };
        }
    }
}
