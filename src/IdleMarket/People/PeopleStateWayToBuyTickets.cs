/*
 * Starts the walk to the ticket point stored in the model and sets informedZone on the first tick
 * that sees the view arrive. The price and the queue handoff happen in the move callback of
 * PeopleController.ComeToTicket.
 */
namespace Zaltanix.IdleMarket.People
{
    class PeopleStateWayToBuyTickets : PeopleStateBase
    {
        public bool informedZone;

        public PeopleStateWayToBuyTickets(PeopleModel model, PeopleView view, Market.MarketSystem market) : base(
            model, view, market)
        {
            
        }

        public override void Enter()
        {
            informedZone = false;
            _view.MoveToTargetPosition();
        }

        public override void Exit()
        {
            base.Exit();
        }
        
        public override void Tick(float deltaTime)
        {
            if (_view.TargetReached && !informedZone)
            {
                informedZone = true;
            }
        }
    }
}
