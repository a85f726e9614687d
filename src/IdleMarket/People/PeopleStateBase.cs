/*
 * Base state for a person. It keeps the shared model, view and MarketSystem and gives empty Enter,
 * Tick and Exit hooks that PeopleController calls on status changes and frames. The NONE status
 * uses it unchanged, so that status does nothing.
 */
using System.Runtime.CompilerServices;
using Zaltanix.IdleMarket.Market;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateBase
    {
        protected MarketSystem _marketSystem;
        protected PeopleModel _model;
        protected PeopleView _view;

        public PeopleStateBase(PeopleModel model, PeopleView view, MarketSystem marketSystem)
        {
            _marketSystem = marketSystem;
            _model = model;
            _view = view;
        }

        public virtual void Enter()
        {
            
        }

        public virtual void Tick(float deltaTime)
        {

        }

        public virtual void Exit()
        {
            
        }
    }
}
