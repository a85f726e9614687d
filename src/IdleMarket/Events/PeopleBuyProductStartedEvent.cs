/*
 * Empty class with no members; only its type carries meaning.
 */
namespace Zaltanix.IdleMarket.Events
{
    public class PeopleBuyProductStartedEvent
    {
    }
}
