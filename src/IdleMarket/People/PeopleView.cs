/*
 * Drives the on-screen body of one customer. It wraps a Man walker that follows computed paths and
 * fixed routes, and it plays the payment, anger and sickness effects. Routes such as parking to
 * entry, bus to market, back to a car or off the map go to Man with completion callbacks that set
 * TargetReached; departures also hide the body. Other destinations go through
 * MoveToTargetPosition, which reads the target from the shared PeopleModel, asks Man for a path
 * asynchronously and then walks it. Cabin visits use coroutines that attach the body to a seat and
 * later detach it at the exit point. Initialize must run first, since most members read the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Audio;
using Zaltanix.IdleMarket.Model;
using Zaltanix.UnitWalk;
using DG.Tweening;
using Facebook.Unity;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AI;
using Zenject;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Parking;
using Zaltanix.IdleMarket.PathFinding;
using zaltanix.corebase;
using UnityEngine.TextCore;

namespace Zaltanix.IdleMarket.People
{
    public class PeopleView : MonoBehaviour
    {
        /// <summary>
        /// Squared horizontal distance below which the man counts as already at the target; 0.01
        /// squared units is a 0.1-unit radius.
        /// </summary>
        const float DISTANCE_TO_DIFFERENTIATE = 0.01f;

        [Inject]
        protected IGameStaticModel StaticModel { get; private set; }

        [Inject]
        protected MarketSystem _marketSystem;
        [Inject]
        private UnitWalkSystem _unitWalkSystem;
        [Inject]
        private AudioSystem _audioSystem;

        [Header("References")]
        [SerializeField]
        protected Man _man;

        [SerializeField]
        protected Transform _visualMan;

        [Header("Fx"), SerializeField]
        protected ParticleSystem _payFx;
        [SerializeField]
        private ParticleSystem _angryFx;
        [SerializeField]
        private ParticleSystem _angryOfWaitingFx;
        [SerializeField]
        private ParticleSystem _sickFx;

        [Header("Parameters")]
        [SerializeField]
        private float _minClientSpawnTime = 0.1f;
        [SerializeField]
        private float _maxClientSpawnTime = 0.1f;
        [SerializeField]
        private ParticleSystem _respawnFromCabinFx;

        [SerializeField]
        private AudioClip[] _paySounds;

        [SerializeField]
        private AudioSource _audio;

        /// <summary>
        /// Set true when the latest walk, teleport or seating completes, and cleared when a new
        /// path is requested.
        /// </summary>
        [ReadOnly]
        public bool TargetReached;
        /// <summary>
        /// Set only when a departure walk, to a car or off the map, completes; ExitMarket clears it
        /// first.
        /// </summary>
        [ReadOnly]
        public bool hasArrivedToZone;
        
        public Action OnSitOnTable;
        public Action OnLeaveTable;

        protected PeopleModel _model;
        /// <summary>
        /// Cleared by Initialize and by the arrival callbacks; IsParkingFinished returns its
        /// negation.
        /// </summary>
        protected bool goingToParking = false;

        private MarketConfigurationStaticModel _config => (MarketConfigurationStaticModel)StaticModel.GetConfiguration();
        public float MovementSpeed => _config.clientSpeed;

        public Vector3 VisualWorldPosition => _visualMan.position;

        public GameObject VisualObject => _visualMan.gameObject;

        private int _parkingSlotIndex => _model.parkingSlot;
        public int Id => _model.id;
        public bool IsVIP => _model.isVIP;
        /// <summary>
        /// Uses exact Vector3 equality on the man's transform, including height, unlike the
        /// tolerance check in MoveToTargetPosition.
        /// </summary>
        public bool IsInTargetPosition => _man.transform.position == _model.targetPosition;

        /// <summary>
        /// Binds the model that most other members read, then randomizes the man's looks and hides
        /// him.
        /// </summary>
        public virtual void Initialize(PeopleModel model)
        {
            goingToParking = false;
            _model = model;
            _man.Initialize();
            _man.RandomizeVisuals();
            Hide();
        }

        public void Dispose()
        {

        }

        public void Tick(float deltaTime)
        {

        }

        public bool IsParkingFinished()
        {
            return !goingToParking;
        }

        public void GoToMarketExit(Action onFinished = null)
        {
            // Only the exit position is read; it becomes the model's target, so the shared path
            // flow below handles the walk.
            var exitPos = _marketSystem.GetExitTransform().position;

            _model.targetPosition = exitPos;

            MoveToTargetPosition(onFinished);
        }
        
        private Action _onPathCompletedFunction;

        public virtual void ExitMarket()
        {
            // Stops any running DOTween animation on the man before the walk starts; whether the
            // model has a car decides between walking to it and walking off the map.
            CancelPersonAnimation();
            hasArrivedToZone = false;
            if (_model.car != null)
                WalkToCar();
            else
                WalkOutOfMap();
        }

        private void OnPersonFinishesPath(Man person)
        {
            TargetReached = true;
        }

        private void WalkOutOfMap()
        {
            OnWalkTaskStarted();
            _man.WalkOutOfMap(OnWalkOutOfMapFinished);
        }

        protected virtual void WalkToCar()
        {
            OnWalkTaskStarted();
            // Underground parking takes priority over the VIP flag; only surface cars use the VIP
            // car route or the slot route.
            if (_model.IsCarParkedUnderground)
            {
                _man.WalkToCarInUndergroundParking(OnWalkToCarFinished);
            }
            else
            {
                if (_model.isVIP)
                    _man.WalkToVIPCar(OnWalkToCarFinished);
                else
                    _man.WalkToCarInParking(_parkingSlotIndex, OnWalkToCarFinished);
            }
        }

        private void OnWalkToCarFinished(Man man)
        {
            // Both departure endings hide the man and set both flags, which callers can check to
            // know the customer is gone.
            Hide();

            TargetReached = true;
            hasArrivedToZone = true;
        }

        private void OnWalkOutOfMapFinished(Man man)
        {
            Hide();

            TargetReached = true;
            hasArrivedToZone = true;
        }

        public void Angry()
        {
            _angryFx.Play();
        }

        public void Sick()
        {
            _sickFx.Play();
        }

        private void OnGoToQueueSlotFinished()
        {
        }

        public void GoToMarketSidewalk(Action onFinished = null)
        {
            OnWalkTaskStarted();
            if (_model.IsCarParkedUnderground)
            {
                // Each arrival callback marks the target as reached, clears goingToParking and
                // then runs the caller's continuation.
                _man.WalkFromUndergroundParkingToMarketEntry((person) =>
                {
                    OnPersonFinishesPath(person);
                    this.goingToParking = false;
                    onFinished?.Invoke();
                });
            }
            else
            {
                _man.WalkFromParkingToMarketEntry(_parkingSlotIndex, (person) =>
                {
                    OnPersonFinishesPath(person);
                    this.goingToParking = false;
                    onFinished?.Invoke();
                });
            }
        }

        private void OnWalkTaskStarted()
        {
            // Speed is read from the market configuration when each walk starts, so configuration
            // changes apply from the next walk.
            _man.MovementSpeed = MovementSpeed;
        }

        public void GoFromBusToMarket(Action onFinished = null)
        {
            OnWalkTaskStarted();
            _man.WalkFromBusStopToMarket((person) =>
            {
                OnPersonFinishesPath(person);
                this.goingToParking = false;
                onFinished?.Invoke();
            });
        }

        public void MoveToTargetPosition(Action onFinished = null)
        {
            // An unfinished walk is stopped before a new one is planned.
            if (!_man.HasFinishedPath)
            {
                _man.StopWalking();
            }

            Vector2 currentPosition = new Vector2(
                _man.transform.position.x,
                _man.transform.position.z);

            Vector2 targetPosition = new Vector2(
                _model.targetPosition.x,
                _model.targetPosition.z);

            // Compares only x and z. Example: an offset of 0.05 on each axis gives 0.005, below
            // 0.01, so the walk is skipped and onFinished runs at once.
            if (Vector2.SqrMagnitude(currentPosition - targetPosition) < DISTANCE_TO_DIFFERENTIATE)
            {
                TargetReached = true;
                _man.StopWalking();
                onFinished?.Invoke();
            }
            
            else
            {
                OnWalkTaskStarted();
                TargetReached = false;
                // Path calculation is asynchronous and its callback may run on a later frame, so
                // the position is checked again there.
                _man.CalculatePath(_man.transform.position, _model.targetPosition, (path) =>
                {
                    OnPathCalculationCompleted(path, onFinished);
                });
            }
        }

        private void OnPathCalculationCompleted(List<Vector3> path, Action onFinished = null)
        {
            TargetReached = false;

            Vector2 currentPosition = new Vector2(
                _man.transform.position.x,
                _man.transform.position.z);

            Vector2 targetPosition = new Vector2(
                _model.targetPosition.x,
                _model.targetPosition.z);

            // Repeats the distance check, because the man's position can change before the path
            // result arrives.
            if (Vector2.SqrMagnitude(currentPosition - targetPosition) < DISTANCE_TO_DIFFERENTIATE)
            {
                TargetReached = true;
                _man.StopWalking();
                onFinished?.Invoke();
            }
            else
            {
                _man.MoveThrough(path, (person) =>
                {
                    OnPersonFinishesPath(person);
                    TargetReached = true;
                    onFinished?.Invoke();
                });
            }
        }

        /// <summary>
        /// Underground cars spawn at a shared underground start point; others spawn at the start
        /// point of their parking slot.
        /// </summary>
        public virtual void SpawnPerson()
        {
            if (_model.IsCarParkedUnderground)
            {
                SpawnAt(_marketSystem.parkingController.GetUndergroundStartManPosition());
            }
            else
            {
                var spawnPoint = _marketSystem.parkingController.GetSlotStartManPosition(_model.parkingSlot);
                SpawnAt(spawnPoint);
            }
        }

        public void SpawnAt(Vector3 point)
        {
            _visualMan.gameObject.SetActive(true);
            _visualMan.position = point;
        }

        public void CancelPersonAnimation()
        {
            _man.transform.DOKill();
        }

        public void Hide()
        {
            _man.gameObject.SetActive(false);
        }

        public void ShowPayInCheckoutFeedback(double amount)
        {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
            // be picked.
            _audio.PlayOneShot(_paySounds[UnityEngine.Random.Range(0, _paySounds.Length)]);
            _payFx.Play();
        }

        public void PlayPaySound()
        {
            // Integer Range(0,100) gives 0–99, so values 0 to 5 (6 of 100) pick the happy clip
            // set; an index from 1 to 4 is appended, for example cash_register_2.
            string nameSound = UnityEngine.Random.Range(0, 100) <= 5 ? "happy_client_" : "cash_register_";
            int indexSound = UnityEngine.Random.Range(1, 5);
            string totalName = nameSound + indexSound;

            AudioClip clip = _audioSystem.FindClip(totalName, AudioSystem.ECategory.Sfx);
            _audio.PlayOneShot(clip);
            _payFx.Play();
        }

        public void ShowGoToCheckoutAngry()
        {
            _angryOfWaitingFx.Play();
        }

        private float CalculateTotalDistance(Vector3[] path)
        {
            // Adds the leg from the man's current position to the first point, then each following
            // leg; the path needs at least one point.
            var totalDistance = Vector3.Distance(_man.transform.position, path[0]);

            for (int i = 0; i < path.Length - 1; i++)
            {
                totalDistance += Vector3.Distance(path[i], path[i + 1]);
            }

            return totalDistance;
        }

        public void TeleportToPosition(Vector3 position)
        {
            _man.StopWalking();
            position.y += 0.1f;
            _man.transform.position = position;
            TargetReached = true;
        }

        public void JumpToPosition(Transform seat, Action<Transform> callback, float waitTime)
        {
            _man.StopWalking();
            StartCoroutine(WaitAndJump(seat, callback, waitTime));
        }

        private IEnumerator WaitAndJump(Transform seat, Action<Transform> callback, float waitTime)
        {
            // The effect plays 0.1 s before the seat move, so the total delay before seating
            // equals waitTime; with a null seat only the effect plays.
            yield return new WaitForSeconds(waitTime - 0.1f);
            _respawnFromCabinFx.Play();

            yield return new WaitForSeconds(0.1f);

            if (seat != null)
            {
                _man.StopWalking();
                _man.transform.parent = seat;
                _man.transform.forward = seat.forward;
                _man.transform.localPosition = Vector3.zero;
                TargetReached = true;
                callback(seat);
            }

            yield return new WaitForSeconds(0.15f);

            // After seating, the local position is set back to zero every 0.1 s until it stays at
            // the seat origin.
            while (seat != null && _man.transform.localPosition != Vector3.zero)
            {
                _man.StopWalking();
                _man.transform.localPosition = Vector3.zero;
                _man.transform.forward = seat.forward;
                yield return new WaitForSeconds(0.1f);
            }
        }


        public void LeaveCabin(float waitTime, Vector3 leaveCabinPosition, Action<bool> callback, bool goToWc = false)
        {
            _man.StopWalking();

            // Coroutines cannot start on an inactive object, so an inactive view leaves the cabin
            // at once without waiting.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(WaitAndLeaveCabin(waitTime, leaveCabinPosition, callback, goToWc));
            }
            else
            {
                _man.transform.parent = transform;
                _man.transform.position = leaveCabinPosition;
                _respawnFromCabinFx.Play();
                callback(goToWc);
                _man.transform.rotation = Quaternion.identity;
            }
        }

        private IEnumerator WaitAndLeaveCabin(float waitTime, Vector3 leaveCabinPosition, Action<bool> callback, bool goToWc = false)
        {
            yield return new WaitForSeconds(waitTime);
            // Reattaches the man to this view before moving him to the exit point, then passes
            // goToWc to the callback and resets his rotation.
            if (_man != null)
            {
                _man.transform.parent = transform;
                _man.transform.position = leaveCabinPosition;
                _respawnFromCabinFx.Play();
                callback(goToWc);
                _man.transform.rotation = Quaternion.identity;
            }
        }

        public Vector3 GetManWorldPosition()
        {
            return _man.transform.position;
        }

        public void StopWalking()
        {
            _man.StopWalking();
        }
    }
}
