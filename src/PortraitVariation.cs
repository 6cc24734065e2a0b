/*
 * Serializable description of one head variation, identified by id together with isMale; each
 * count gives how many numbered images a layer offers, and zero omits that layer.
 */
#pragma warning disable 0649

namespace Archmage
{
    [System.Serializable]
    public class PortraitVariation
    {
        public int id;
        public bool isMale;
        public int headOptions;
        public int eyebrowOptions;
        public int eyeOptions;
        public int mouthOptions;
        public int facialHairOptions;
        public int noseOptions;
        public int clothingOptions;
        public int accessoryFrontOptions;
        public int accessoryBackOptions;
        public int hairOptions;
        public int wrinklesYoungOptions;
        public int wrinklesOldOptions;
    }
}
