/*
 * Walks the person to a random checkout waiting spot. It adds the person to the checkout queue
 * once, after the person has arrived and at least one second has passed in this state.
 */
using Zaltanix.IdleMarket.Market;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateWayToCheckout : PeopleStateBase
    {
        public PeopleStateWayToCheckout(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
        {
            
        }

        private bool informed;
        private float timeToWait;

        public override void Enter()
        {
            timeToWait = 1;
            informed = false;
            _model.targetPosition = _marketSystem.GetRandomCheckoutWaitingPosition();
            _view.MoveToTargetPosition();
        }

        public override void Exit()
        {
            base.Exit();
        }

        /// <summary>
        /// timeToWait is checked before it is lowered. With 0.5-second ticks it reads 1, 0.5, then
        /// 0, so the queue join happens on the third tick at the earliest.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            if (timeToWait <= 0 && _view.TargetReached && !informed)
            {
                informed = true;
                _marketSystem.AddToCheckoutQueue(_model.id);
            }

            timeToWait -= deltaTime;
        }
    }
}
