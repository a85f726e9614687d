/*
 * Maps each employee index to scene objects: a cabin whose children are seats, a customer spot, an
 * employee object and a production bar. A bar goes from 0 at StartProduction to 1 at
 * EndProduction, and UpdateProductionStatus takes the remaining work as a 0–1 fraction. The
 * animator's playing flag drives the amusement animation. Its duration is divided by the model's
 * speed multiplier, so Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.Generators
{
    public class GeneratorView : GeneratorViewBase
    {
        [SerializeField] private GameObject[] _employees;
        [SerializeField] private Transform[] _customerPositions;
        [SerializeField] private Transform[] _cabins;
        [SerializeField] private Transform _leaveCabinPosition;
        [SerializeField] private GeneratorQueueVisualModel[] _queues;
        [SerializeField] private Slider[] _productionBars;
        [SerializeField] private Animator _animator;
        [SerializeField] private float _amusementAnimationDuration = 5f;

        public float GetAmusementAnimationDuration()
        {
            // Example: 5 seconds at speed multiplier 2 gives 2.5, and a multiplier of 0 gives
            // infinity.
            return _amusementAnimationDuration / (float)_model.speedMultiplier;
        }

        public int GetCabinCapacity(int employeeIndex)
        {
            // Capacity is the number of seat children placed under that cabin in the scene.
            return _cabins[employeeIndex].childCount;
        }

        public Transform GetCustomerSeat(int employeeIndex, int seatIndex)
        {
            return _cabins[employeeIndex].GetChild(seatIndex);
        }

        public Vector3 GetCustomerPosition(int employeeIndex)
        {
            return _customerPositions[employeeIndex].position;
        }

        public Vector3 GetLeaveCabinPosition()
        {
            return _leaveCabinPosition.position;
        }

        public GameObject GetEmployeeGameObject(int employeeIndex)
        {
            return _employees[employeeIndex];
        }

        public GeneratorQueueVisualModel GetCurrentQueue()
        {
            // Clamped, so a product index past the last queue reuses the last queue.
            return _queues[Mathf.Clamp(_model.ProductIndex, 0, _queues.Length - 1)];
        }

        public void PlayAmusementAnimations(float duration)
        {
            _animator.SetBool("playing", true);
        }

        public override void StopAllAnimations()
        {
            _animator.SetBool("playing", false);
        }

        public void StartProduction(int employeeIndex)
        {
            _productionBars[employeeIndex].value = 0;
            _productionBars[employeeIndex].gameObject.SetActive(true);
        }

        public void UpdateProductionStatus(int employeeIndex, float remaining)
        {
            // With 0.25 remaining, the bar shows 0.75 filled.
            _productionBars[employeeIndex].value = 1 - remaining;
        }

        public void EndProduction(int employeeIndex)
        {
            _productionBars[employeeIndex].value = 1;
            // Ending any one employee's production stops the animator that all of them share.
            StopAllAnimations();
        }

        public void UnactivateObjects(int employeeIndex)
        {
            _productionBars[employeeIndex].gameObject.SetActive(false);
        }
    }
}
