using System.Collections;
using TMPro;
using UnityEngine;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace Zaltanix.IdleMarket.Utils
{
    public class VisualFeedback : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _moneyLabel;

        public void ShowMoneyFeedback(double amount, Vector3 position, float duration)
        {
            string unit;
            _moneyLabel.text = "+" + amount.ToShortUnit(out unit) + unit;
            _moneyLabel.transform.position = position;
            _moneyLabel.gameObject.SetActive(true);
            // Cancels the previous hide timer so a quick second feedback stays up for its whole
            // duration.
            StopAllCoroutines();
            StartCoroutine(WaitAndHide(duration));
        }

        private IEnumerator WaitAndHide(float duration)
        {
            yield return new WaitForSeconds(duration);
            _moneyLabel.gameObject.SetActive(false);
        }
    }
}
