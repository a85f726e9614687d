/*
 * Starts the walk to the queue position stored in the model and raises informedZone on the first
 * tick that sees the view arrive. PeopleController.IsArrivedToShopQueue reads that flag, and Enter
 * resets it for each new trip.
 */
using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateWayToShop : PeopleStateBase
    {
        public bool informedZone;

        public PeopleStateWayToShop(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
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
