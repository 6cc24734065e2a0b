/*
 * Describes a sound source by type, wall facing and distance. Key maps only the type to a sound
 * name, so distance and direction never change it.
 */
using UnityEngine;
using DarkTonic.MasterAudio;


namespace Archmage
{
    public class SoundSource
    {
        public SoundSourceType source;
        public int distance;
        public WallFacing direction;

        /// <summary>
        /// Leaves source at the enum's default value, direction likewise and distance at 0.
        /// </summary>
        public SoundSource()
        {
        }

        public SoundSource(SoundSourceType _source, WallFacing _direction, int _distance)
        {
            source = _source;
            direction = _direction;
            distance = _distance;
        }

        /// <summary>
        /// Each listed type has its own sound name, and any other value falls back to GoblinsNear.
        /// As a result Key never returns the empty initial string.
        /// </summary>
        public string Key
        {
            get
            {
                string _actualSound = "";

                switch (source)
                {
                    case SoundSourceType.Bandits:
                        _actualSound = "BanditsNear";
                        break;
                    case SoundSourceType.Goblins:
                        _actualSound = "GoblinsNear";
                        break;
                    case SoundSourceType.Skeletons:
                        _actualSound = "SkeletonsNear";
                        break;
                    case SoundSourceType.Spiders:
                        _actualSound = "SpidersNear";
                        break;
                    case SoundSourceType.WaterDrain:
                        _actualSound = "WaterDrain";
                        break;
                    case SoundSourceType.WaterSource:
                        _actualSound = "WaterSource";
                        break;
                    case SoundSourceType.Wolves:
                        _actualSound = "WolvesNear";
                        break;
                    default:
                        _actualSound = "GoblinsNear";
                        break;
                }

                return _actualSound;
            }
        }
    }
}
