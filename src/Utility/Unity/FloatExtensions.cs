/*
 * Helpers that wait a span of game time by dividing real milliseconds by Time.timeScale. The
 * seconds variant converts to milliseconds first and truncates: 1.2345 s becomes 1234 ms.
 */
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.Utility.Unity
{
    public static class FloatExtensions
    {
        public async static Task AwaitTimescaledSeconds( this float seconds )
        {
            await AwaitTimescaledMilliseconds( (int)( seconds * 1000f ) );
        }

        public async static Task AwaitTimescaledMilliseconds( this int milliseconds )
        {
            // A wait cannot be scaled while time is stopped, so this yields until timeScale is
            // nonzero. A request of zero or less skips the loop.
            while ( milliseconds > 0 && Time.timeScale == 0f )
            {
                await Task.Yield();
            }
            // Real wait equals game time divided by timeScale. 1000 ms at timeScale 2 waits 500
            // ms, and at 0.5 it waits 2000 ms.
            milliseconds = (int)( milliseconds / Time.timeScale );

            //do not wait if time < 0
            if ( milliseconds > 0 )
            {
                await Task.Delay( milliseconds );
            }
        }
    }
}
