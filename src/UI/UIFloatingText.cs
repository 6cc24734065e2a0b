/*
 * Shows short-lived text that pops out, falls and bounces at a given world position, reusing
 * objects from a pool. UIFloatingTextPool loads its templates into a guid lookup on Awake and
 * exposes a static Create. Create packs the text, position, color and template into a
 * UIFloatingTextSettings and activates a pooled UIFloatingText. Activate caches components on
 * first use, rolls random start speeds from the template and stamps the unscaled start time. Each
 * frame, Update pulses the scale, fades near the end, applies gravity, friction and bounces, and
 * deactivates the object once its lifetime is over, which hands it back for reuse.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Defiance;
using DG.Tweening;
using QFSW.QC;
using SquirrelNoise5;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace Archmage.UI
{
    
    public class UIFloatingText : MonoBehaviour
    {
        TMP_Text textMesh;
        CanvasGroup canvasGroup;

        Random random;

        [ReadOnly]
        public UIFloatingTextTemplates settings;

        [ReadOnly]
        public float ySpeed;
        [ReadOnly]
        public float xSpeed;

        [ReadOnly]
        public int bounces;

        [ReadOnly]
        public float timeCreated;

        [ReadOnly]
        public Vector3 startPosition;

        /// <summary>
        /// Components and the noise-based random are looked up only while textMesh is still null,
        /// so only the first activation of a pooled object pays for it; later calls just reset
        /// per-use state.
        /// </summary>
        public void Activate(UIFloatingTextSettings initSettings)
        {
            if(textMesh == null)
            {
                textMesh = GetComponentInChildren<TMP_Text>(true);
                Canvas canvas = GetComponentInChildren<Canvas>(true);
                canvasGroup = GetComponentInChildren<CanvasGroup>(true);

                canvas.transform.localScale = Vector3.one;

                random = new RandomSquirrelNoise();
            }

            settings = initSettings.flyweight;
            textMesh.text = initSettings.text;
            textMesh.color = initSettings.color;
            gameObject.transform.position = initSettings.position;
            // Alpha, bounces and start time are reset on each activation because a pooled object
            // keeps the values from its last run.
            canvasGroup.alpha = 1;

            // Each axis picks one of the template's speed ranges with the shared random and draws
            // a value at the template's step size.
            ySpeed = settings.verticalSpeedRanges.ChooseOne(random).GetRandomFloatStepped(random, settings.verticalSpeedStep);
            xSpeed = settings.horizontalSpeedRanges.ChooseOne(random).GetRandomFloatStepped(random, settings.horizontalSpeedStep);

            bounces = 0;

            timeCreated = Time.unscaledTime;

            // Stored as the ground reference: the text lands at startPosition.y plus
            // yOffsetGround, not at a world height.
            startPosition = initSettings.position;

            gameObject.SetActive(true);
        }

        public void Update()
		{
            //This is not time scaled at the moment, because we don't want the text to freeze when the game is paused.
            var timeSinceStartup = Time.unscaledTime - timeCreated;
            // The lifetime, pulse and fade durations are divided by Time.timeScale. At lifetime 2
            // and timeScale 0.5 the text lives 4 unscaled seconds, and at timeScale 2 it lives 1.
            var timeScaledTimeSinceStartup = timeSinceStartup;
            var lifetime = settings.lifetime / Time.timeScale;
            var timeToPulse = settings.pulseDuration / Time.timeScale;
            var timeToFadeOut = settings.fadeOutTime / Time.timeScale;
            var timeRemaining = lifetime - timeScaledTimeSinceStartup;
            // Deactivating on expiry is the only exit; it frees the object for reuse by the pool.
            if (lifetime < timeSinceStartup) 
			{
                gameObject.SetActive(false);
                return;
			}
            if(timeScaledTimeSinceStartup < timeToPulse) //Pulse.
			{
                //Define where we are on the arc of the pulse. [0,1]

                //Define the "curve" of the arc. It is a triangle peaking halfway through the pulse.
                var yOnCurve = utility.Abs(1 * (timeScaledTimeSinceStartup / timeToPulse) - 0.5f) * 2;

                //Define where on the curve we are. 
                var xOfCurve = 1 - yOnCurve;

                //Define what scale we want.
                var scale = Vector3.one * settings.pulseScaleIncrease * xOfCurve;

                // Worked numbers: with a pulse of 0.4s at t=0.1, |0.25-0.5|*2=0.5, so xOfCurve=0.5
                // and the scale is 1+0.5*pulseScaleIncrease. At t=0.2 it reaches the full
                // increase, and at 0 and 0.4 it is back to 1.
                textMesh.transform.localScale = Vector3.one + scale;
			}
			else 
			{
                //No scale.
                textMesh.transform.localScale = Vector3.one;
            }

            //This acts like a linear decay. 
            if (timeRemaining <= timeToFadeOut)
			{
                // Alpha goes linearly from 1 to 0 over the fade window; with fadeOutTime 0.5 and
                // 0.25 remaining, alpha is 0.5.
                var alpha = timeRemaining / timeToFadeOut;
                canvasGroup.alpha = alpha;
			}

			//Decay horizontal speed relative to time
			var magnitude = settings.xSpeedDecay * Time.deltaTime;
            xSpeed = xSpeed.MoveTowards(0, magnitude);

            // Gravity is added as given, so a negative value pulls the text down; movement below
            // uses scaled deltaTime.
            ySpeed += settings.gravity * Time.deltaTime;
            var yPosition = 0f;
            // The test uses the predicted next position, so the text never ends a frame below
            // ground. Each contact also scales horizontal speed by friction.
            if (transform.position.y + (ySpeed * Time.deltaTime) <= startPosition.y + settings.yOffsetGround)
			{
                xSpeed *= settings.friction;
                if (bounces < settings.maxBounces)
                {
                    bounces++;
                    // Flips the fall into a rise and damps it; falling at -4 with bounciness 0.5
                    // leaves the text rising at 2.
                    ySpeed *= settings.bounciness * -1;
                    yPosition = transform.position.y + ySpeed * Time.deltaTime;
                }
				else
				{
                    // After maxBounces the text is pinned to the ground line and vertical speed is
                    // zeroed, so it keeps sliding only horizontally.
                    ySpeed = 0;
                    yPosition = startPosition.y + settings.yOffsetGround;
                }
            }
            else
			{
                yPosition = transform.position.y + ySpeed * Time.deltaTime;
            }
            var xPosition = transform.position.x + xSpeed * Time.deltaTime;
            transform.position = new Vector3(xPosition, yPosition, transform.position.z);
		}
    }

    [CommandPrefix("FloatingText.")]
    public class UIFloatingTextPool : MonoBehaviour 
    {
		/// <summary>
		/// Set in Awake; the static Create needs a pool that has already woken up.
		/// </summary>
		static UIFloatingTextPool instance;

		[SerializeField]
		GameObjectPool<UIFloatingText> pool = new ();
		[SerializeField]
		List<UIFloatingTextTemplates> templates = new ();

        [NonSerialized]
        Dictionary<string, UIFloatingTextTemplates> templatesByGuid = new ();

        void Awake()
		{
			Initialize();
		}

		void Initialize()
		{
            instance = this;
            foreach(var template in templates)
			{
                templatesByGuid.Add(template.guid, template);
			}
		}

		void CreateInternal(string templateGuid, string text, Vector3 position = default,Color color = default)
		{
            // A null or unknown guid is logged and nothing is shown, rather than falling back to
            // some default template.
            if(templateGuid != null && templatesByGuid.TryGetValue(templateGuid, out var template))
			{
                var settings = new UIFloatingTextSettings(text, position, color, template);
                // The pooled object is requested under this pool's transform and activated right
                // away with the combined settings.
                pool.GetAvailableInstance(transform).Activate(settings);
            }
            else
			{
                DLogger.Error("No settings of template found. No text will display.");
			}
		}

		public static void Create(string settingsGuid, string text, Vector3 position = default, Color color = default)
		{
            instance.CreateInternal(settingsGuid, text, position, color);
		}
	}

    /// <summary>
    /// Per-call values for one floating text, paired with the shared template that holds the motion
    /// and timing tuning.
    /// </summary>
    [Serializable]
    public class UIFloatingTextSettings
    {     
        [ReadOnly]
        public UIFloatingTextTemplates flyweight;

        [ReadOnly]
        [Header("Set During Gameplay")]
        public string text;
        [ReadOnly]
        public Color color;
        [ReadOnly]
        public Vector3 position;

        public UIFloatingTextSettings(string text, Vector3 position, Color color, UIFloatingTextTemplates flyweight)
		{
            this.text = text;
            this.position = position;
            this.color = color;
            this.flyweight = flyweight;
        }
    }
}
