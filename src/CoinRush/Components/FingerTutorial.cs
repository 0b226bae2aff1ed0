/*
 * Each time the object is enabled, it makes FadeTarget fully opaque, waits TimeUntilFade seconds,
 * then tweens its alpha to zero over FadeTime and deactivates its own object.
 */
using HyperCasual.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components
{
    public class FingerTutorial : MonoBehaviour
    {
        public float TimeUntilFade;
        public float FadeTime;
        public Image FadeTarget;

        public void OnEnable()
        {
            // Alpha is set back to 1 first because the last fade left it at zero just before the
            // object was deactivated.
            FadeTarget.color = FadeTarget.color.SetAlpha(1.0f);

            StartCoroutine(PerformFade());
        }

        private System.Collections.IEnumerator PerformFade()
        {
            yield return new UnityEngine.WaitForSeconds(TimeUntilFade);

            LeanTween.value(gameObject, UpdateAlpha, FadeTarget.color.a, 0.0f, FadeTime)
                .setOnComplete(() => gameObject.SetActiveState(false));
        }

        private void UpdateAlpha(float value)
        {
            FadeTarget.color = FadeTarget.color.SetAlpha(value);
        }
    }
}
