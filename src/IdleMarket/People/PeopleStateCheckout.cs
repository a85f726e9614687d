/*
 * Moves the person to its slot in a checkout queue. The slot comes from the CheckoutController
 * that PeopleController.EnterCheckout stores in the model before entering this state, so Enter
 * needs checkoutController to be set.
 */
using Zaltanix.IdleMarket.Market;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateCheckout : PeopleStateBase
    {
        public PeopleStateCheckout(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
        {
        }

        public override void Enter()
        {
            _model.targetPosition = _model.checkoutController.GetPositionInQueue(_model.id);
            _view.MoveToTargetPosition();
        }

        public override void Exit()
        {
            base.Exit();
        }
    }
}
