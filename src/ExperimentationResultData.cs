/*
 * Holds the result of one experimentation, which the summary window reads.
 */
namespace Archmage
{
    public class ExperimentationResultData
    {
        public bool successful;
        public SchoolSelection school;
        public string successMessage;
        public float libraryBonus;
        public float schoolBonus;
    }
}
