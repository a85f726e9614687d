// Stand-in for Zenject's Factory<TParam1, TParam2, TValue>: an empty base the game's nested factories derive from.
namespace Zenject
{
    public class Factory<T1, T2, TValue>
    {
    }
}
