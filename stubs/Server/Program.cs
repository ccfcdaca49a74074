// Stand-in for the product's web API server (not the real service). Filled by the web API work.
namespace LanvafenServer
{
    public static class Program
    {
        public static int Main(string[] args) { return 0; }
    }
}
