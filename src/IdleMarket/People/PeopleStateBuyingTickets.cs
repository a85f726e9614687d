/*
 * Holds a person in place at a ticket point. Entering clears the view's arrival flag and stops
 * walking, and the first tick that sees the view report arrival sets informedZone.
 * PeopleController.ComeToTicket enters this state from its arrival callback.
 */
using ConditionalExpression;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateBuyingTickets : PeopleStateBase
    {
        public bool informedZone;

        public PeopleStateBuyingTickets(PeopleModel model, PeopleView view, Market.MarketSystem market)
            : base(model, view, market)
        {
            
        }

        public override void Enter()
        {
            informedZone = false;
            _view.TargetReached = false;
            _view.StopWalking();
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
