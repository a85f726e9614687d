/*
 * A state with no behaviour: while parked the person neither moves nor reports anything, and only
 * an outside status change moves it on.
 */
using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateParking : PeopleStateBase
    {
        public PeopleStateParking(PeopleModel model, PeopleView view, MarketSystem marketSystem) : base(model, view, marketSystem)
        {
        }

        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
          
        }
    }
}
