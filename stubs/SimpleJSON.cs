// Stand-in for the SimpleJSON library: PreloadController imports the namespace but calls nothing
// of it. The compiler only sees a namespace that holds a type, hence the one empty internal class.
namespace SimpleJSON
{
    internal static class JSON { }
}
