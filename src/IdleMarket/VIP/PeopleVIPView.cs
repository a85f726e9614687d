/*
 * Subclasses PeopleView with no added members, which gives VIP people a component type of their
 * own that pooled objects can be fetched by.
 */
using Zaltanix.IdleMarket.People;

namespace Zaltanix.IdleMarket.VIP
{
    public class PeopleVIPView : PeopleView
    {
    }
}
