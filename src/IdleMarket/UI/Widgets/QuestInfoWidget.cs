/*
 * Temporary notification banner. ShowInfo sets the text and icon, slides the banner in and
 * schedules a hide after four seconds. Hide slides the banner further up, fades it out and then
 * deactivates it. A new ShowInfo cancels the pending hide timer, so each message gets the full
 * wait. Show also kills any running hide sequence, so an older hide cannot deactivate the new
 * banner when it finishes. Both sequences carry the "UI" id.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class QuestInfoWidget : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
        public TextMeshProUGUI label;
        public Image icon;
        public RectTransform rectTransform;

        private Coroutine _waitAndHideCoroutine;
        private Sequence _hideSequence;

        private const float ANIMATION_DURATION = 0.2f;
        private const float POSITION_Y = -220f;
        private const float OFFSET_Y = 108f;
        private const float WAIT_DURATION = 4f;

        public void ShowInfo(string text, Sprite sprite)
        {
            label.text = text;
            icon.sprite = sprite;

            if (_waitAndHideCoroutine != null)
            {
                StopCoroutine(_waitAndHideCoroutine);
                _waitAndHideCoroutine = null;
            }

            Show();

            // A coroutine can only start on an object that is active in the hierarchy. When a
            // parent is inactive, the banner is hidden at once instead of waiting.
            if (gameObject.activeInHierarchy)
            {
                _waitAndHideCoroutine = StartCoroutine(WaitAndHide());
                return;
            }

            Hide();
        }

        private IEnumerator WaitAndHide()
        {
            yield return new WaitForSeconds(WAIT_DURATION);
            Hide();
        }

        private void Show()
        {
            _hideSequence?.Kill();
            gameObject.SetActive(true);

            var sequence = DOTween.Sequence();
            sequence.SetId("UI");
            // Jumps instantly to -328 (rest position minus 108) while transparent. After 0.05 s it
            // moves to -220 and then fades in.
            sequence.Append(rectTransform.DOAnchorPosY(POSITION_Y - OFFSET_Y, 0f));
            sequence.Append(canvasGroup.DOFade(0f, 0f));
            sequence.AppendInterval(0.05f);
            sequence.Append(rectTransform.DOAnchorPosY(POSITION_Y, ANIMATION_DURATION));
            sequence.Append(canvasGroup.DOFade(1f, ANIMATION_DURATION));
            sequence.SetEase(Ease.OutBack);
            sequence.Play();
        }

        public void Hide()
        {
            var sequence = _hideSequence = DOTween.Sequence();
            sequence.SetId("UI");
            sequence.Append(rectTransform.DOAnchorPosY(POSITION_Y, 0f));
            sequence.Append(canvasGroup.DOFade(1f, 0f));
            sequence.AppendInterval(0.05f);
            // Leaves upward to -112 (-220 + 108), then fades out; on completion the object is
            // deactivated.
            sequence.Append(rectTransform.DOAnchorPosY(POSITION_Y + OFFSET_Y, ANIMATION_DURATION));
            sequence.Append(canvasGroup.DOFade(0f, ANIMATION_DURATION));
            sequence.SetEase(Ease.OutBack);
            sequence.OnComplete(HideImmediately);
            sequence.Play();
        }

        public void HideImmediately()
        {
            gameObject.SetActive(false);
        }
    }
}
