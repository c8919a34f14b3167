using UnityEngine;
using System.Collections;

namespace Lanneza
{
    /// <summary>
    /// Plain class: Track must be run as a coroutine on a MonoBehaviour, after SetUpQualityChange.
    /// </summary>
    public class QualityTracker
    {
        public float fps;

        public float minFPS;
        public float maxFPS;

        int frameCount;
        public float averageDeltaTime = -1;

        float startTime;
        public float minTimer;
        public float maxTimer;
        public float normalTimer;
        int minCounter;
        int maxCounter;
        bool minTiming;
        bool maxTiming;

		/// <summary>
		/// The seconds to wait between the checks;
		/// </summary>
        public float waitTime;

		/// <summary>
		/// List of all the QualityLevels
		/// </summary>
		public string[] qualityLevels;

		/// <summary>
		/// The current level which the quality is in;
		/// </summary>
		public int currentQuality;

		/// <summary>
		/// The option to change stuff such as anti aliassing - this is not free!
		/// </summary>
		private bool applyExpensiveChanges; //These are not free operations, and if you are setting the quality to low, they are worth doing (for instance, on Intel
		//GPU systems, changing the AA level is a huge performance gain, but awfully expensive).


		/// <summary>
		/// Sets up the quality change.
		/// </summary>
		/// <param name="minFPS">Minimum FPS.</param>
		/// <param name="maxFPS">Max FPS.</param>
		/// <param name="waitTime">Wait time.</param>
		/// <param name="applyExpensiveChanges">If set to <c>true</c> apply expensive changes.</param>
        public void SetUpQualityChange(float minFPS, float maxFPS, float waitTime, bool applyExpensiveChanges = false)
        {
            this.minFPS = minFPS;
            this.maxFPS = maxFPS;
            this.waitTime = waitTime;
            this.applyExpensiveChanges = applyExpensiveChanges;

            qualityLevels = QualitySettings.names;

            // currentQuality indexes qualityLevels and mirrors QualitySettings. Changing the level
            // elsewhere leaves it stale.
            currentQuality = QualitySettings.GetQualityLevel();
        }

        public IEnumerator Track ()
        {
            startTime = Time.realtimeSinceStartup;

            while (true)
            {
                // deltaTime follows Time.timeScale. At timeScale 0 this is infinity, which counts
                // as above maxFPS.
                fps = 1 / Time.deltaTime;
                averageDeltaTime = (Time.realtimeSinceStartup - startTime) / frameCount;
                frameCount++;

				//Below Min
                if (fps < minFPS)
                {
                    minTiming = true;
                    minCounter++;
                    minTimer += Time.deltaTime;
                }
				//Above max
                else if (fps > maxFPS)
                {
                    maxTiming = true;
                    maxCounter++;
                    maxTimer += Time.deltaTime;
                }
				//Between min and max
                else if (minTiming || maxTiming)
                {
                    normalTimer += Time.deltaTime;
                    if (normalTimer > waitTime)
                    {
                        ResetCounters();
                    }
                }
                else
                {
                    normalTimer = 0f;
                }

                if (minTimer > waitTime)
                {
                    // This is the share of slow time against slow plus normal time. For example, 2
                    // s slow and 0.5 s normal gives 0.8, enough to lower one level.
                    float percentageBelow = minTimer / (minTimer + normalTimer);

                    // Level 0 is the lowest, so the level never goes below it.
                    if (percentageBelow > 0.75f && currentQuality != 0)
                    {
						currentQuality--;
                        QualitySettings.DecreaseLevel(applyExpensiveChanges);
						Debug.LogWarning ("Quality level set to: " + qualityLevels [currentQuality] + "( " + (currentQuality + 1) + " of " + qualityLevels.Length + ")");
                    }

                    // Counters reset whether or not the level changed, so each decision needs
                    // another full waitTime.
                    ResetCounters();
                }

                if (maxTimer > waitTime)
                {
                    float percentageAbove = maxTimer / (maxTimer + normalTimer);

					// The top level is at qualityLevels.Length - 1.
					if (percentageAbove > 0.75f && currentQuality != qualityLevels.Length - 1)
                    {
						currentQuality++;
                        QualitySettings.IncreaseLevel(applyExpensiveChanges);
						Debug.LogWarning ("Quality level set to: " + qualityLevels [currentQuality] + "( " + (currentQuality + 1) + " of " + qualityLevels.Length + ")");

                    }

                    ResetCounters();
                }

                yield return null;
            }
        }

        void ResetCounters ()
        {
            minTimer = 0;
            maxTimer = 0;
            minTiming = false;
            maxTiming = false;
            minCounter = 0;
            maxCounter = 0;
            normalTimer = 0;
        }
    }
}
