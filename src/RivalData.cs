/*
 * Holds a single School, set directly through its public field.
 */
using UnityEngine;

namespace Archmage
{
    public class RivalData
    {
        public School school;
        public RivalData()
        {
        }
    }
}
