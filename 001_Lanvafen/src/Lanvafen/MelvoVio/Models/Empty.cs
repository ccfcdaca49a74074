/*
 * A class with no fields or members; its instances carry no data.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class Empty
    {
    }
}
