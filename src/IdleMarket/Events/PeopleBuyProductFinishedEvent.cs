/*
 * Empty class with no data, so only its type can identify it.
 */
namespace Zaltanix.IdleMarket.Events
{
    public class PeopleBuyProductFinishedEvent
    {
    }
}
