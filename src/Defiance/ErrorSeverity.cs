namespace Defiance
{
    /// <summary>
    /// How bad a logged error is. The names fall into five ordered levels (Discard &lt; Debug &lt; Info &lt; Bad
    /// &lt; Worst); the other names are aliases of these, so comparisons and the error badges (Info, Bad, Worst)
    /// see one level per name.
    /// </summary>
    public enum ErrorSeverity
    {
        Discard = 0,

        Debug = 1,
        Development = Debug,

        Info = 2,
        Information = Info,
        Change = Info,
        NeedToKnow = Info,

        Bad = 3,
        Low = Bad, Minor = Bad, Warning = Bad, Moderate = Bad, Medium = Bad, Recoverable = Bad, RecoverableError = Bad,
        Caught = Bad, Assert = Bad, Significant = Bad, Important = Bad, Unexpected = Bad, Error = Bad, ERROR = Bad,
        Exception = Bad, High = Bad, Major = Bad, UserPrevented = Bad, UserImpacting = Bad, Severe = Bad, MustFix = Bad,

        Worst = 4,
        Critical = Worst, CRITICAL = Worst, BlockingAutomaticError = Worst, CantHappen = Worst, Fatal = Worst,
        CatastrophicVoidItemGone = Worst, wronginator = Worst,
    }
}
