/*
 * Data-free class whose type alone is its whole content.
 */
namespace Zaltanix.IdleMarket.Events
{
    public class PeopleBuyTicketEvent
    {
    }
}
