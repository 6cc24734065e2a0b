namespace Archmage
{
    /// <summary>
    /// A panel told when its canvas group fades in or out, so it can fill or clear itself;
    /// clearing is optional.
    /// </summary>
    public interface IFadeable
    {
        void OnFadeIn();
        void OnFadeOut() { }
    }
}
