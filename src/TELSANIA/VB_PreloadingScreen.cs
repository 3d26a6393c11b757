/*
 * Shows the site's preloader image while the MainMenu scene loads additively, keeps it on screen
 * for a minimum time, triggers the finish animation, fades everything out, then unloads its own
 * scene and destroys itself. Web builds get a dark background and a 3 second minimum, mobile
 * builds a 2 second minimum.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

namespace TELSANIA
{
    public class VB_PreloadingScreen : MonoBehaviour
    {
        public Image backgroundOverlay;
        public Image preloaderVitality;
        public Image preloaderBrightest;
        public Animator dotsAnim;
        public Text version;

        private float preloaderDurationMax = 3;
        private float fadeDuration = 0.5f;
        private Scene currentScene;
        private bool canClick;

        void Start()
        {
            if (!VB_Controller.isMobile())
                backgroundOverlay.color = new Color32(34, 44, 55, 255);
            else
                preloaderDurationMax = 2;

            if (VB_Controller.isGarvaZo())
            {
                preloaderVitality.enabled = true;
                preloaderBrightest.enabled = false;
            }
            else
            {
                preloaderVitality.enabled = false;
                preloaderBrightest.enabled = true;
            }

            // Captured before the additive load so the later unload removes this preloader's scene
            // and leaves MainMenu loaded.
            currentScene = SceneManager.GetActiveScene();
            StartCoroutine(LoadAsync("MainMenu"));

            version.text = Application.version;
        }

        private IEnumerator LoadAsync(string val)
        {
            float time = Time.time;
            Application.backgroundLoadingPriority = ThreadPriority.High;

            AsyncOperation operation = SceneManager.LoadSceneAsync(val, LoadSceneMode.Additive);
            float lastProgress = 0f;

            while (!operation.isDone)
            {
                if (!Mathf.Approximately(operation.progress, lastProgress))
                {
                    lastProgress = operation.progress;
                }

                yield return null;
            }

            time = Time.time - time;

            // Pads the load time up to the minimum: on mobile a 0.5 second load waits 1.5 more
            // seconds, and a load longer than the minimum adds no wait.
            if (time < preloaderDurationMax)
            {
                time = preloaderDurationMax - time;
                yield return new WaitForSeconds(time);
            }
            
            dotsAnim.SetTrigger("done");

            // The done animation gets one second, then all images fade over fadeDuration before
            // the scene is unloaded.
            yield return new WaitForSeconds(1);
            backgroundOverlay.CrossFadeAlpha(0, fadeDuration, true);
            preloaderVitality.CrossFadeAlpha(0, fadeDuration, true);
            preloaderBrightest.CrossFadeAlpha(0, fadeDuration, true);
            version.CrossFadeAlpha(0, fadeDuration, true);
            canClick = true;

            yield return new WaitForSeconds(fadeDuration);
            SceneManager.UnloadScene(currentScene.name);
            Destroy(gameObject);
        }

        public void OnClickPreloader()
        {
            // The link opens only on web and only before the fade starts, since canClick turns
            // true when fading begins.
            if (!VB_Controller.isMobile() && !canClick)
                VB_Controller.instance.OpenPreloaderGameLink();
        }
    }
}
