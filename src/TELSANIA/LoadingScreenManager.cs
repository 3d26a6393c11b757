/*
 * Shows a fading loading screen while one scene replaces another. LoadScene stores the target
 * scene and the current scene in static fields, then additively loads "LoadingScene", whose
 * instance of this component reads them in Start. Its coroutines fade in, unload the old scene,
 * load the target additively and merge it into the loading scene. They then wait for
 * GameController to report the level loaded, fade out and destroy this object.
 */
namespace TELSANIA
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class LoadingScreenManager : MonoBehaviour
    {
        public Image[] fadeImages;
        public Image loadingIcon;
        ///<summary> higher values make the loading screen wait longer after finishing loading </summary>
        public float loaderDurationMax = 0.5f;
        ///<summary> time it takes for the loading screen to fade in and out </summary>
        public float fadeDuration = 0.5f;
        public int rotateSpeed = -300;

        private AsyncOperation operation;
        private Scene loadingScene;
        /// <summary>
        /// These are static so that values set in LoadScene reach the instance that lives in the
        /// newly loaded loading scene.
        /// </summary>
        private static Scene currentScene;
        private static string sceneToLoad;
        /// <summary>
        /// Holds the start time of ShowLoadingScene, and is later reused for the elapsed time and
        /// then for the remaining wait.
        /// </summary>
        private float time;

        public static void LoadScene(string level)
        {
            sceneToLoad = level;
            currentScene = SceneManager.GetActiveScene();

            Application.backgroundLoadingPriority = ThreadPriority.Normal;
            SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive);
        }

        private void Start()
        {
            foreach (var item in fadeImages)
            {
                // The images start transparent so that FadeIn can cross-fade them up to full
                // alpha.
                item.canvasRenderer.SetAlpha(0);
            }
            StartCoroutine(ShowLoadingScene());
        }

        private IEnumerator ShowLoadingScene()
        {
            time = Time.time;

            FadeIn();
            yield return new WaitForSeconds(fadeDuration);

            SceneManager.UnloadScene(currentScene.name);
            // After the unload, the active scene is taken as the loading scene, and the target
            // scene is merged into it later.
            loadingScene = SceneManager.GetActiveScene();

            StartCoroutine(LoadAsync(sceneToLoad));
        }

        private void Update()
        {
            loadingIcon.rectTransform.Rotate(Vector3.forward * Time.deltaTime * rotateSpeed);
        }

        private IEnumerator LoadAsync(string level)
        {
            // Cleared here so that the wait loop below ends only when GameController sets it again
            // for the new level.
            GameController.instance.isLoaded = false;
            Application.backgroundLoadingPriority = ThreadPriority.High;
            operation = SceneManager.LoadSceneAsync(level, LoadSceneMode.Additive);
            currentScene = SceneManager.GetSceneByName(level);

            float lastProgress = 0;
            while (!operation.isDone)
            {
                yield return null;
                if (!Mathf.Approximately(operation.progress, lastProgress))
                {
                    lastProgress = operation.progress;
                }
            }

            SceneManager.MergeScenes(loadingScene, currentScene);

            //wait until the end of the frame to call OnLevelWasLoaded
            yield return new WaitForEndOfFrame();
            GameController.instance.OnLevelWasLoaded(currentScene.buildIndex);
            while (!GameController.instance.isLoaded)
            {
                yield return null;
            }
            yield return new WaitForSeconds(1);

            //delay the fade in the of finished LoadingScene based on this frame's time taken
            time = Time.time - time;
            // Pads the total time up to loaderDurationMax. If the maximum is 3 s and 2.2 s have
            // passed, it waits 0.8 s more; otherwise it fades out at once.
            if (time < loaderDurationMax)
            {
                time = loaderDurationMax - time;
                yield return new WaitForSeconds(time);
            }

            FadeOut();
            yield return new WaitForSeconds(fadeDuration);
            Destroy(gameObject);
        }

        private void FadeIn()
        {
            foreach (var item in fadeImages)
            {
                item.CrossFadeAlpha(1, fadeDuration, true);
            }
        }

        private void FadeOut()
        {
            foreach (var item in fadeImages)
            {
                item.CrossFadeAlpha(0, fadeDuration, true);
            }
        }
    }
}
