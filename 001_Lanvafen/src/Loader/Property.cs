/*
 * One code/value pair: the integer group code and its raw text line.
 */
namespace Loader
{
    public class Property
    {
        public int Code { get; set; }
        public string Value { get; set; }
    }
}
