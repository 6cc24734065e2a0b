/*
 * Drives an AlienFX lighting device through the LightFX wrapper. A single lazily created instance
 * is switched on by TryEnable and off by Disable. Each effect is a Unity coroutine that ends at
 * once when the device is not enabled. Otherwise it builds every frame the same way: clear all
 * zones, stage zone colors, call UpdateLights, then yield a WaitForSeconds. The standard effects
 * clamp their arguments alike, can shorten the frame delay after each loop, and broadcast
 * Events.AlienFXDone when they finish. The buff effects pulse fixed colors on zones 1 to 4, either
 * while a spell-sourced light buff is active or for a fixed number of pulses.
 */
using AlienFXManagedWrapper;
using DG.Tweening;
using QFSW.QC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class AlienFXController
    {
        /// <summary>
        /// Number of cycles TorchLightPulsate runs; each cycle fades its zones up once and back
        /// down once.
        /// </summary>
        public const int Pulsations = 5;

        private static AlienFXController instance;
        /// <summary>
        /// Built on the first read of this property; the constructor is private, so no other
        /// instance can be created from outside the class.
        /// </summary>
        public static AlienFXController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AlienFXController();
                }
                return instance;
            }
        }

        /// <summary>
        /// Wrapper handle created together with the controller; the effects reach it only after
        /// TryEnable has set isEnabled.
        /// </summary>
        private ILightFXController lightFX = new LightFXController();
        /// <summary>
        /// Each effect reads this once, at its start; clearing it while an effect is running does
        /// not stop that coroutine.
        /// </summary>
        public bool isEnabled = false;

        private AlienFXController()
        {
        }

        /// <summary>
        /// Does nothing when already enabled or when the user setting is off. Otherwise the flag
        /// follows the result of LFX_Initialize, and any exception the wrapper throws leaves the
        /// flag false instead of propagating to the caller.
        /// </summary>
        public void TryEnable()
        {
            if (isEnabled)
                return;

            if (!ApplicationMaster.Instance.Settings.isAlienFXEnabled)
                return;

            try
            {
                // Any result other than Success counts as failure, so a later call to TryEnable
                // can try initializing again.
                if (AlienFXManagedWrapper.LFX_Result.Success == lightFX.LFX_Initialize())
                {
                    isEnabled = true;
                }
                else
                {
                    isEnabled = false;
                }
            }
            catch
            {
                isEnabled = false;
            }
        }

        /// <summary>
        /// Releases only after a successful TryEnable, and clears the flag first, so a repeated
        /// call is a no-op.
        /// </summary>
        public void Disable()
        {
            if (!isEnabled)
                return;

            isEnabled = false;
            lightFX.LFX_Release();
        }

        #region LightFX interpretation

        private void SetZone(uint zone, LFX_ColorStruct color)
        {
            // The wrapper takes the color by reference, so the parameter is passed on with ref.
            lightFX.LFX_SetLightColor(0, zone, ref color);
        }

        private void SetAllZones(uint color)
        {
            lightFX.LFX_Light(LFX_Position.All, color);
        }

        /// <summary>
        /// Resets the device and lights every position with 0x00000000, giving the blank frame that
        /// each effect step draws onto.
        /// </summary>
        private void AllZonesOff()
        {
            uint color = 0x00000000;
            lightFX.LFX_Reset();
            lightFX.LFX_Light(LFX_Position.All, color);
        }

        private void UpdateLights()
        {
            lightFX.LFX_Update();
        }

        private uint ColorToUInt(Color32 color)
        {
            // Packs the channels as ARGB with alpha in the top byte, for example Color32(255, 128,
            // 0, 255) becomes 0xFFFF8000.
            return (uint)((color.a << 24) | (color.r << 16) | (color.g << 8) | (color.b << 0));
        }

        /// <summary>
        /// Copies the channels one to one, with alpha used as brightness, so a color with alpha 0
        /// is sent at zero brightness.
        /// </summary>
        private LFX_ColorStruct ColorToLFXColor(Color32 color)
        {
            var LFXColor = new LFX_ColorStruct();
            LFXColor.red = color.r;
            LFXColor.green = color.g;
            LFXColor.blue = color.b;
            LFXColor.brightness = color.a;

            return LFXColor;
        }

        #endregion LightFX interpretation

        #region Standard Effects

        /// <summary>
        /// Steps one lit zone through 0, 1, 2 and 3, each paired with zone 10 (for 0 and 1) or zone
        /// 9 (for 2 and 3), holding each frame for speed seconds. It then blanks the device and
        /// waits PauseWaitTime, and repeats this repeatTimes times.
        /// </summary>
        public IEnumerator RightToLeft(Color32 color, int repeatTimes = 1, float speed = 0.15f, float PauseWaitTime = 0.0f,
            bool increaseSpeedPerLoop = false, float percentSpeedIncrease = 0.2f)
        {
            if (!isEnabled)
                yield break;

            // A repeat count of zero or less still plays the sweep once.
            if (repeatTimes <= 0)
            {
                repeatTimes = 1;
            }

            // Only a fraction strictly between 0 and 1 is kept and anything else becomes 0.1, so
            // the speed-up shrinks the delay but can never make it zero or negative.
            if (percentSpeedIncrease >= 1.0f || percentSpeedIncrease <= 0.0f)
            {
                percentSpeedIncrease = 0.1f;
            }

            for (int i = 1; i <= repeatTimes; i++)
            {
                for (int x = 0; x <= 3; x++)
                {
                    // The loop index doubles as the zone number, so the sweep covers exactly zones
                    // 0 to 3.
                    var zone = (uint)x;
                    AllZonesOff();
                    SetZone(zone, ColorToLFXColor(color));
                    // Zones 2 and 3 also light zone 9; zones 0 and 1 also light zone 10.
                    if (zone >= 2)
                    {
                        SetZone(9, ColorToLFXColor(color));
                    }
                    else
                    {
                        SetZone(10, ColorToLFXColor(color));
                    }
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                }
                // Blanks the device after the last zone so no color lingers through the pause.
                AllZonesOff();
                UpdateLights();

                if (increaseSpeedPerLoop)
                {
                    // Shortens the delay geometrically: 0.15 s with a fraction of 0.2 becomes 0.12
                    // s, then 0.096 s on the loop after that.
                    speed -= speed * percentSpeedIncrease;
                }

                yield return new UnityEngine.WaitForSeconds(PauseWaitTime);
            }

            // Reached only when the effect actually ran; the early exit for a disabled device
            // skips this broadcast.
            Messenger.Broadcast(Events.AlienFXDone);
        }

        /// <summary>
        /// Same as RightToLeft except that the zones run in the order 3, 2, 1, 0, with the same
        /// zone 9/10 pairing, argument clamping and speed-up.
        /// </summary>
        public IEnumerator LeftToRight(Color32 color, int repeatTimes = 1, float speed = 0.15f, float PauseWaitTime = 0.0f,
            bool increaseSpeedPerLoop = false, float percentSpeedIncrease = 0.2f)
        {
            if (!isEnabled)
                yield break;

            if (repeatTimes <= 0)
            {
                repeatTimes = 1;
            }

            if (percentSpeedIncrease >= 1.0f || percentSpeedIncrease <= 0.0f)
            {
                percentSpeedIncrease = 0.1f;
            }

            for (int i = 1; i <= repeatTimes; i++)
            {
                for (int x = 3; x >= 0; x--)
                {
                    var zone = (uint)x;
                    AllZonesOff();
                    SetZone(zone, ColorToLFXColor(color));
                    if (zone >= 2)
                    {
                        SetZone(9, ColorToLFXColor(color));
                    }
                    else
                    {
                        SetZone(10, ColorToLFXColor(color));
                    }
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                }
                AllZonesOff();
                UpdateLights();

                if (increaseSpeedPerLoop)
                {
                    speed -= speed * percentSpeedIncrease;
                }

                yield return new UnityEngine.WaitForSeconds(PauseWaitTime);
            }

            Messenger.Broadcast(Events.AlienFXDone);
        }

        /// <summary>
        /// Sweeps zones 3 down to 0, blanks for one speed interval, then sweeps 0 up to 3, with the
        /// same zone 9/10 pairing. One loop therefore spans nine speed waits plus PauseWaitTime.
        /// </summary>
        public IEnumerator LeftToRightAndBack(Color32 color, int repeatTimes = 1, float speed = 0.125f, float PauseWaitTime = 0.0f,
            bool increaseSpeedPerLoop = false, float percentSpeedIncrease = 0.2f)
        {
            if (!isEnabled)
                yield break;

            if (repeatTimes <= 0)
            {
                repeatTimes = 1;
            }

            if (percentSpeedIncrease >= 1.0f || percentSpeedIncrease <= 0.0f)
            {
                percentSpeedIncrease = 0.1f;
            }

            for (int i = 1; i <= repeatTimes; i++)
            {
                for (int x = 3; x >= 0; x--)
                {
                    var zone = (uint)x;
                    AllZonesOff();
                    SetZone(zone, ColorToLFXColor(color));
                    if (zone >= 2)
                    {
                        SetZone(9, ColorToLFXColor(color));
                    }
                    else
                    {
                        SetZone(10, ColorToLFXColor(color));
                    }
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                }
                AllZonesOff();
                UpdateLights();
                // The gap between the two halves uses speed rather than PauseWaitTime, so it
                // shrinks along with the frames.
                yield return new UnityEngine.WaitForSeconds(speed);
                for (int x = 0; x <= 3; x++)
                {
                    var zone = (uint)x;
                    AllZonesOff();
                    SetZone(zone, ColorToLFXColor(color));
                    if (zone >= 2)
                    {
                        SetZone(9, ColorToLFXColor(color));
                    }
                    else
                    {
                        SetZone(10, ColorToLFXColor(color));
                    }
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                }
                AllZonesOff();
                UpdateLights();

                if (increaseSpeedPerLoop)
                {
                    speed -= speed * percentSpeedIncrease;
                }

                yield return new UnityEngine.WaitForSeconds(PauseWaitTime);
            }

            Messenger.Broadcast(Events.AlienFXDone);
        }

        /// <summary>
        /// Mirror of LeftToRightAndBack: zones 0 up to 3, one blank interval, then 3 down to 0.
        /// </summary>
        public IEnumerator RightToLeftAndBack(Color32 color, int repeatTimes = 1, float speed = 0.125f, float PauseWaitTime = 0.0f,
            bool increaseSpeedPerLoop = false, float percentSpeedIncrease = 0.2f)
        {
            if (!isEnabled)
                yield break;

            if (repeatTimes <= 0)
            {
                repeatTimes = 1;
            }

            if (percentSpeedIncrease >= 1.0f || percentSpeedIncrease <= 0.0f)
            {
                percentSpeedIncrease = 0.1f;
            }

            for (int i = 1; i <= repeatTimes; i++)
            {
                for (int x = 0; x <= 3; x++)
                {
                    var zone = (uint)x;
                    AllZonesOff();
                    SetZone(zone, ColorToLFXColor(color));
                    if (zone >= 2)
                    {
                        SetZone(9, ColorToLFXColor(color));
                    }
                    else
                    {
                        SetZone(10, ColorToLFXColor(color));
                    }
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                }
                AllZonesOff();
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed);
                for (int x = 3; x >= 0; x--)
                {
                    var zone = (uint)x;
                    AllZonesOff();
                    SetZone(zone, ColorToLFXColor(color));
                    if (zone >= 2)
                    {
                        SetZone(9, ColorToLFXColor(color));
                    }
                    else
                    {
                        SetZone(10, ColorToLFXColor(color));
                    }
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                }
                AllZonesOff();
                UpdateLights();

                if (increaseSpeedPerLoop)
                {
                    speed -= speed * percentSpeedIncrease;
                }

                yield return new UnityEngine.WaitForSeconds(PauseWaitTime);
            }

            Messenger.Broadcast(Events.AlienFXDone);
        }

        /// <summary>
        /// Lights fixed pairs in the order 1+10, 2+9, 0+10, 3+9, one speed interval each, then
        /// blanks the device. Its defaults put a 0.25 s pause between loops.
        /// </summary>
        public IEnumerator InsideToOutsideRight(Color32 color, int repeatTimes = 1, float speed = 0.2f, float PauseWaitTime = 0.25f,
                    bool increaseSpeedPerLoop = false, float percentSpeedIncrease = 0.2f)
        {
            if (!isEnabled)
                yield break;

            if (repeatTimes <= 0)
            {
                repeatTimes = 1;
            }

            if (percentSpeedIncrease >= 1.0f || percentSpeedIncrease <= 0.0f)
            {
                percentSpeedIncrease = 0.1f;
            }

            for (int i = 1; i <= repeatTimes; i++)
            {
                AllZonesOff();
                SetZone(1, ColorToLFXColor(color));
                SetZone(10, ColorToLFXColor(color));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed);
                AllZonesOff();
                SetZone(2, ColorToLFXColor(color));
                SetZone(9, ColorToLFXColor(color));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed);
                AllZonesOff();
                SetZone(0, ColorToLFXColor(color));
                SetZone(10, ColorToLFXColor(color));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed);
                AllZonesOff();
                SetZone(3, ColorToLFXColor(color));
                SetZone(9, ColorToLFXColor(color));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed);
                AllZonesOff();
                UpdateLights();

                if (increaseSpeedPerLoop)
                {
                    speed -= speed * percentSpeedIncrease;
                }

                yield return new UnityEngine.WaitForSeconds(PauseWaitTime);
            }

            Messenger.Broadcast(Events.AlienFXDone);
        }

        /// <summary>
        /// Same timing as InsideToOutsideRight, with the pairs in the order 2+9, 1+10, 3+9, 0+10.
        /// </summary>
        public IEnumerator InsideToOutsideLeft(Color32 color, int repeatTimes = 1, float speed = 0.2f, float PauseWaitTime = 0.25f,
            bool increaseSpeedPerLoop = false, float percentSpeedIncrease = 0.2f)
        {
            if (!isEnabled)
                yield break;

            if (repeatTimes <= 0)
            {
                repeatTimes = 1;
            }

            if (percentSpeedIncrease >= 1.0f || percentSpeedIncrease <= 0.0f)
            {
                percentSpeedIncrease = 0.1f;
            }

            for (int i = 1; i <= repeatTimes; i++)
            {
                AllZonesOff();
                SetZone(2, ColorToLFXColor(color));
                SetZone(9, ColorToLFXColor(color));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed);
                AllZonesOff();
                SetZone(1, ColorToLFXColor(color));
                SetZone(10, ColorToLFXColor(color));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed);
                AllZonesOff();
                SetZone(3, ColorToLFXColor(color));
                SetZone(9, ColorToLFXColor(color));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed);
                AllZonesOff();
                SetZone(0, ColorToLFXColor(color));
                SetZone(10, ColorToLFXColor(color));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed);
                AllZonesOff();
                UpdateLights();

                if (increaseSpeedPerLoop)
                {
                    speed -= speed * percentSpeedIncrease;
                }

                yield return new UnityEngine.WaitForSeconds(PauseWaitTime);
            }

            Messenger.Broadcast(Events.AlienFXDone);
        }

        /// <summary>
        /// Each loop blinks all zones on and off with a shrinking interval until that interval
        /// drops below 0.1 s, then holds the color solid for PauseWaitTime. With the defaults of
        /// 0.2 s and 0.2, the interval runs 0.2, 0.16, 0.128 and 0.1024, then stops at 0.08192,
        /// giving four blinks per loop.
        /// </summary>
        public IEnumerator BlinkToSolid(Color32 color,
            int repeatTimes = 1, float startSpeed = 0.2f, float PauseWaitTime = 0.5f,
            float percentSpeedIncrease = 0.2f)
        {
            if (!isEnabled)
                yield break;

            // Saved so that every repeat restarts the blink ramp from the caller's interval, not
            // from the already shortened one.
            var oldStartSpeed = startSpeed;

            if (repeatTimes <= 0)
            {
                repeatTimes = 1;
            }

            if (percentSpeedIncrease >= 1.0f || percentSpeedIncrease <= 0.0f)
            {
                percentSpeedIncrease = 0.1f;
            }

            for (int i = 1; i <= repeatTimes; i++)
            {
                // A starting interval under 0.1 s skips blinking entirely, and the loop only shows
                // the solid color.
                while (startSpeed >= 0.1f)
                {
                    AllZonesOff();
                    SetAllZones(ColorToUInt(color));
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(startSpeed);
                    AllZonesOff();
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(startSpeed);
                    startSpeed -= startSpeed * percentSpeedIncrease;
                }
                startSpeed = oldStartSpeed;
                SetAllZones(ColorToUInt(color));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(PauseWaitTime);
            }

            // The lights go off only once, after the final solid hold.
            AllZonesOff();
            UpdateLights();

            Messenger.Broadcast(Events.AlienFXDone);
        }

        /// <summary>
        /// Shows startColor for two speed intervals, then fades to EndColor in steps of
        /// percentSpeedIncrease at one speed interval each. It then holds EndColor for two
        /// intervals and can blank for PauseWaitTime. The same fraction is used both as the fade
        /// step and as the per-loop speed reduction, so the default 0.1 gives roughly eleven fade
        /// frames.
        /// </summary>
        public IEnumerator ChangeColorOverTime(Color32 startColor, Color32 EndColor, int repeatTimes = 1, float speed = 0.05f, float PauseWaitTime = 0.0f,
            bool increaseSpeedPerLoop = false, float percentSpeedIncrease = 0.1f)
        {
            if (!isEnabled)
                yield break;

            if (repeatTimes <= 0)
            {
                repeatTimes = 1;
            }

            if (percentSpeedIncrease >= 1.0f || percentSpeedIncrease <= 0.0f)
            {
                percentSpeedIncrease = 0.1f;
            }

            for (int i = 1; i <= repeatTimes; i++)
            {
                SetAllZones(ColorToUInt(startColor));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed * 2.0f);

                var lerpCount = 0.0f;
                while (lerpCount <= 1.0f)
                {
                    var lerped = Color32.Lerp(startColor, EndColor, lerpCount);
                    AllZonesOff();
                    SetAllZones(ColorToUInt(lerped));
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                    lerpCount += percentSpeedIncrease;
                }

                // Sets EndColor explicitly because the accumulated float steps can stop just short
                // of 1, which would leave the last faded frame slightly off the target.
                SetAllZones(ColorToUInt(EndColor));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed * 2.0f);

                if (increaseSpeedPerLoop)
                {
                    speed -= speed * percentSpeedIncrease;
                }

                // A zero pause skips the blank frame too, so the next loop's startColor follows
                // EndColor directly.
                if (PauseWaitTime != 0.0f)
                {
                    AllZonesOff();
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(PauseWaitTime);
                }
            }

            AllZonesOff();
            UpdateLights();

            Messenger.Broadcast(Events.AlienFXDone);
        }

        /// <summary>
        /// Like ChangeColorOverTime, but each loop fades from start to end and back to start, then
        /// holds startColor for two speed intervals. It also blanks the device before the first
        /// frame of every loop.
        /// </summary>
        public IEnumerator ChangeColorOverTimeAndBack(Color32 startColor, Color32 endColor, int repeatTimes = 1, float speed = 0.05f,
            float PauseWaitTime = 0.0f, bool increaseSpeedPerLoop = false, float percentSpeedIncrease = 0.1f)
        {
            if (!isEnabled)
                yield break;

            if (repeatTimes <= 0)
            {
                repeatTimes = 1;
            }

            if (percentSpeedIncrease >= 1.0f || percentSpeedIncrease <= 0.0f)
            {
                percentSpeedIncrease = 0.1f;
            }

            for (int i = 1; i <= repeatTimes; i++)
            {
                AllZonesOff();
                SetAllZones(ColorToUInt(startColor));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed * 2.0f);

                var lerpCount = 0.0f;
                while (lerpCount <= 1.0f)
                {
                    var lerped = Color32.Lerp(startColor, endColor, lerpCount);
                    AllZonesOff();
                    SetAllZones(ColorToUInt(lerped));
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                    lerpCount += percentSpeedIncrease;
                }

                // Reset so the return fade covers the full range again.
                lerpCount = 0.0f;
                while (lerpCount <= 1.0f)
                {
                    var lerped = Color32.Lerp(endColor, startColor, lerpCount);
                    AllZonesOff();
                    SetAllZones(ColorToUInt(lerped));
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                    lerpCount += percentSpeedIncrease;
                }

                AllZonesOff();
                SetAllZones(ColorToUInt(startColor));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed * 2.0f);

                if (increaseSpeedPerLoop)
                {
                    speed -= speed * percentSpeedIncrease;
                }

                if (PauseWaitTime != 0.0f)
                {
                    AllZonesOff();
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(PauseWaitTime);
                }
            }

            AllZonesOff();
            UpdateLights();

            Messenger.Broadcast(Events.AlienFXDone);
        }
        #endregion

        #region Buff Effects

        // Spell-Related

        public IEnumerator SpellLightPulsate()
        {
            if (!isEnabled)
                yield break;

            // The center zones fade between light blues and the outer zones between deeper blues;
            // all are fully opaque, so they are sent at full brightness.
            var centerStartColor = new Color32(128, 128, 255, 255);
            var centerEndColor = new Color32(200, 200, 255, 255);

            var outerStartColor = new Color32(0, 0, 255, 255);
            var outerEndColor = new Color32(64, 64, 255, 255);

            float speed = 0.05f;

            // The buff is checked only at the top of each cycle, so a cycle that began while the
            // buff was active always plays to its end. The fade step is fixed at 0.1.
            while (IsSpellLightBuffActive())
            {
                AllZonesOff();
                // Every frame paints all zones black before setting zones 4, 2, 3 and 1, so any
                // other zone stays dark.
                SetAllZones(ColorToUInt(Color.black));
                SetZone(4, ColorToLFXColor(centerStartColor));
                SetZone(2, ColorToLFXColor(centerStartColor));
                SetZone(3, ColorToLFXColor(outerStartColor));
                SetZone(1, ColorToLFXColor(outerStartColor));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed * 2.0f);

                var lerpCount = 0.0f;
                while (lerpCount <= 1.0f)
                {
                    var lerpedCenter = Color32.Lerp(centerStartColor, centerEndColor, lerpCount);
                    var lerpedOuter = Color32.Lerp(outerStartColor, outerEndColor, lerpCount);
                    AllZonesOff();
                    SetAllZones(ColorToUInt(Color.black));
                    SetZone(4, ColorToLFXColor(lerpedCenter));
                    SetZone(2, ColorToLFXColor(lerpedCenter));
                    SetZone(3, ColorToLFXColor(lerpedOuter));
                    SetZone(1, ColorToLFXColor(lerpedOuter));
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                    lerpCount += 0.1f;
                }

                lerpCount = 0.0f;
                while (lerpCount <= 1.0f)
                {
                    var lerpedCenter = Color32.Lerp(centerEndColor, centerStartColor, lerpCount);
                    var lerpedOuter = Color32.Lerp(outerEndColor, outerStartColor, lerpCount);
                    AllZonesOff();
                    SetAllZones(ColorToUInt(Color.black));
                    SetZone(4, ColorToLFXColor(lerpedCenter));
                    SetZone(2, ColorToLFXColor(lerpedCenter));
                    SetZone(3, ColorToLFXColor(lerpedOuter));
                    SetZone(1, ColorToLFXColor(lerpedOuter));
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                    lerpCount += 0.1f;
                }

                AllZonesOff();
                SetAllZones(ColorToUInt(Color.black));
                SetZone(4, ColorToLFXColor(centerStartColor));
                SetZone(2, ColorToLFXColor(centerStartColor));
                SetZone(3, ColorToLFXColor(outerStartColor));
                SetZone(1, ColorToLFXColor(outerStartColor));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed * 2.0f);
            }

            // Leaves every zone black rather than reset, and broadcasts no completion event.
            SetAllZones(ColorToUInt(Color.black));
            UpdateLights();
        }

        // Item-Related

        public IEnumerator TorchLightPulsate()
        {
            if (!isEnabled)
                yield break;

            // Orange center and red outer colors fading toward yellow and orange, on the same
            // zones and with the same timing as the spell pulse.
            var centerStartColor = new Color32(255, 128, 0, 255);
            var centerEndColor = new Color32(255, 255, 0, 255);

            var outerStartColor = new Color32(255, 0, 0, 255);
            var outerEndColor = new Color32(255, 128, 0, 255);

            float speed = 0.05f;

            // Runs a fixed Pulsations cycles instead of polling a buff, so it always lasts the
            // same time.
            for (int i = 0; i < Pulsations; i++)
            {
                AllZonesOff();
                SetAllZones(ColorToUInt(Color.black));
                SetZone(4, ColorToLFXColor(centerStartColor));
                SetZone(2, ColorToLFXColor(centerStartColor));
                SetZone(3, ColorToLFXColor(outerStartColor));
                SetZone(1, ColorToLFXColor(outerStartColor));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed * 2.0f);

                var lerpCount = 0.0f;
                while (lerpCount <= 1.0f)
                {
                    var lerpedCenter = Color32.Lerp(centerStartColor, centerEndColor, lerpCount);
                    var lerpedOuter = Color32.Lerp(outerStartColor, outerEndColor, lerpCount);
                    AllZonesOff();
                    SetAllZones(ColorToUInt(Color.black));
                    SetZone(4, ColorToLFXColor(lerpedCenter));
                    SetZone(2, ColorToLFXColor(lerpedCenter));
                    SetZone(3, ColorToLFXColor(lerpedOuter));
                    SetZone(1, ColorToLFXColor(lerpedOuter));
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                    lerpCount += 0.1f;
                }

                lerpCount = 0.0f;
                while (lerpCount <= 1.0f)
                {
                    var lerpedCenter = Color32.Lerp(centerEndColor, centerStartColor, lerpCount);
                    var lerpedOuter = Color32.Lerp(outerEndColor, outerStartColor, lerpCount);
                    AllZonesOff();
                    SetAllZones(ColorToUInt(Color.black));
                    SetZone(4, ColorToLFXColor(lerpedCenter));
                    SetZone(2, ColorToLFXColor(lerpedCenter));
                    SetZone(3, ColorToLFXColor(lerpedOuter));
                    SetZone(1, ColorToLFXColor(lerpedOuter));
                    UpdateLights();
                    yield return new UnityEngine.WaitForSeconds(speed);
                    lerpCount += 0.1f;
                }

                AllZonesOff();
                SetAllZones(ColorToUInt(Color.black));
                SetZone(4, ColorToLFXColor(centerStartColor));
                SetZone(2, ColorToLFXColor(centerStartColor));
                SetZone(3, ColorToLFXColor(outerStartColor));
                SetZone(1, ColorToLFXColor(outerStartColor));
                UpdateLights();
                yield return new UnityEngine.WaitForSeconds(speed * 2.0f);
            }

            SetAllZones(ColorToUInt(Color.black));
            UpdateLights();
        }

        #endregion Buff Effects

        /// <summary>
        /// True when any active light-type buff on the player has a Spell as its source.
        /// </summary>
        public bool IsSpellLightBuffActive()
        {
            return System.Linq.Enumerable.Any(Game.Instance.player.GetActiveBuffs(BuffType.Light), x => x.source is Archmage.Spell);
        }
        /// <summary>
        /// Asks the player whether a buff of the Torch type is active.
        /// </summary>
        public bool IsTorchLightBuffActive()
        {
            return Game.Instance.player.IsBuffActive(typeof(Torch));
        }
    }
}
