/*
 * Texture generation settings that expose an X/Y offset as a float array.
 */
namespace Archmage
{
    public interface ITextureGenParams
    {
        float[] OffsetXY { get; set; }
    }
}
