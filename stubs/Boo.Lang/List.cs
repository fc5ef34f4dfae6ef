// Stand-in for Boo.Lang.List<T> (Boo runtime list once shipped with Unity): a System.Collections.Generic.List<T>, so Newtonsoft can fill it.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T> { }
}
