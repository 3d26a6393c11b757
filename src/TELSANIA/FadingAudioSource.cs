namespace TELSANIA
{
    using UnityEngine;

    [RequireComponent(typeof(AudioSource))]
    ///<summary>
    /// Allows you to randomly play a selection of from a playlist with smooth fade transitions.
    /// if you make more than 1 AudioSource available on the game object this component is on you
    /// can have smooth fading transition from one clip to the next.
    ///</summary>
    public class FadingAudioSource : MonoBehaviour {

        public enum FadeState
        {
            ///<summary>The audio source will stay at the current volume level </summary>
            None = 0,
            ///<summary>the audio source will fade out to no sound and then stop </summary>
            FadingOut = 1,
            ///<summary>the audio source will fade in from no sound to its playlist volume </summary>
            FadingIn = 2
        }

        private AudioSource[] audioSources;
        ///<summary>the current audio source that is being used to play audio </summary>
        private int playingAudioSource;
        private FadeState[] fadeStates;
        private AudioClip[] playList;
        private int currentSound;
        private bool[] currentlyPlaying;
        private float[] playListVolume;
        ///<summary>how fast to fade in </summary>
        private float FadeInSpeed = 1.5f;
        ///<summary>how fast to fade out </summary>
        private float FadeOutSpeed = 2.5f;

        public void Play(AudioClip[] playList, float volume )
        {
            if (playList == null || playList.Length <= 0)
                return;

            this.playList = playList;

            if (playingAudioSource != -1)
            {
                int nextAudioSource = playingAudioSource + 1;
                if (nextAudioSource >= audioSources.Length)
                    nextAudioSource = 0;

                Stop(true);//fade out to stop the current audio
                playingAudioSource = nextAudioSource;
            }
            else
            {
                playingAudioSource = 0;
            }

            playListVolume[playingAudioSource] = volume;
            //get a random sound to play from the list
            currentSound = RandomNumber(0, this.playList.Length);
            audioSources[playingAudioSource].clip = this.playList[currentSound];

            audioSources[playingAudioSource].Play();

            fadeStates[playingAudioSource] = FadeState.FadingIn;
            currentlyPlaying[playingAudioSource] = true;
        }

        /// <param name="fade">if set to <c>true</c> then when the audio stops it ill fade out</param>
        public void Stop( bool fade )
        {
            if (fade)
            {
                if (playingAudioSource != -1)
                    fadeStates[playingAudioSource] = FadeState.FadingOut;
            }
            else if (playingAudioSource != -1)
            {
                audioSources[playingAudioSource].Stop();
            }
        }

        private void Awake()
        {
            audioSources = GetComponents<AudioSource>();
            fadeStates = new FadeState[audioSources.Length];
            playListVolume = new float[audioSources.Length];
            currentlyPlaying = new bool[audioSources.Length];

            for (int i = 0; i < fadeStates.Length; i++)
            {
                audioSources[i].volume = 0;
                fadeStates[i] = FadeState.None;
                playListVolume[i] = 0;
                currentlyPlaying[i] = false;
            }
            playingAudioSource = -1;
        }

        private void OnDisable()
        {
            for (int i = 0; i < fadeStates.Length; i++)
            {
                audioSources[i].Stop();
                audioSources[i].enabled = false;
                currentlyPlaying[i] = false;
            }
        }

        private void OnEnable()
        {
            foreach (var item in audioSources)
            {
                item.enabled = true;
            }

            if (playingAudioSource != -1)
                Play(playList, playListVolume[playingAudioSource]);
        }

        private void Update()
        {
            if (audioSources == null && audioSources.Length <= 0)
                return;

            for (int i = 0; i < fadeStates.Length; i++)
            {
                if (audioSources[i].enabled)
                {
                    if (fadeStates[i] == FadeState.FadingIn)
                    {
                        if (audioSources[i].volume < playListVolume[i])
                        {
                            float volume = audioSources[i].volume + FadeInSpeed * Time.deltaTime;
                            //end fading in if the audio is at its playlist volume
                            if (volume >= playListVolume[i])
                            {
                                volume = playListVolume[i];
                                fadeStates[i] = FadeState.None;
                            }
                            audioSources[i].volume = volume;
                        }
                    }
                    else if (fadeStates[i] == FadeState.FadingOut)
                    {
                        if (audioSources[i].volume > 0)
                        {
                            float volume = audioSources[i].volume - FadeOutSpeed * Time.deltaTime;
                            //stop playing the clip and end fading out once the volume == 0
                            if (volume <= 0)
                            {
                                volume = 0;
                                fadeStates[i] = FadeState.None;
                                audioSources[i].Stop();
                                currentlyPlaying[i] = false;
                            }
                            audioSources[i].volume = volume;
                        }
                    }

                    if (currentlyPlaying[i])
                    {
                        //fade out and play the next sound when the current is about ready to end
                        if (audioSources[i].time >= (playList[currentSound].length) - 2)
                        {
                            currentlyPlaying[i] = false;

                            float tempVolume = playListVolume[playingAudioSource];

                            fadeStates[playingAudioSource] = FadeState.FadingOut;
                            playingAudioSource++;
                            if (playingAudioSource >= audioSources.Length)
                                playingAudioSource = 0;
                            playListVolume[playingAudioSource] = tempVolume;

                            currentSound++;
                            if (currentSound >= playList.Length)
                                currentSound = 0;

                            audioSources[playingAudioSource].clip = playList[currentSound];
                            audioSources[playingAudioSource].Play();

                            fadeStates[playingAudioSource] = FadeState.FadingIn;
                            currentlyPlaying[playingAudioSource] = true;
                        }
                    }

                }
            }
        }

        private int RandomNumber(int min, int max)
        {
            return Random.Range(min, max);
        }
    }
}
