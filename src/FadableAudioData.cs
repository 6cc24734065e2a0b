/*
 * Holds an audio ID with its fade-in and fade-out times, plus the PlaySoundResult once the sound
 * has been played.
 */
using DarkTonic.MasterAudio;
using QFSW.QC;
using UnityEngine;
using static Defiance.DLogger;

namespace Archmage
{
    public class FadableAudioData
    {
        public PlaySoundResult soundResult;
        public string audioID;
        public float fadeInTime;
        public float fadeOutTime;

        public FadableAudioData(string audioID, float fadeInTime, float fadeOutTime)
        {
            this.audioID = audioID;
            this.fadeInTime = fadeInTime;
            this.fadeOutTime = fadeOutTime;
        }

        /// <summary>
        /// The copy gets the same soundResult reference, so both objects point at one playing
        /// sound.
        /// </summary>
        public FadableAudioData Clone()
        {
            return new FadableAudioData(audioID: audioID, fadeInTime: fadeInTime, fadeOutTime: fadeOutTime)
            {
                soundResult = soundResult,
            };
        }
    }
}
