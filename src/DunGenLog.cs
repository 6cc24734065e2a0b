/*
 * Add appends to the public list, which starts out null, so a caller must assign log before the
 * first Add.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class DunGenLog
    {
        public List<string> log;

        public void Add(string message)
        {
            log.Add(message);
        }
    }
}
