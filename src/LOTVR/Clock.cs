/*
 * Drives three hand transforms of a clock face each frame, either from the system clock or from
 * the shared custom time at TimeManager.Instance.CustomTime. The nested DayCycle keeps a time of
 * day as a float count of seconds and derives hours, minutes, seconds and formatted strings from
 * it. Analog mode feeds fractional values so the hands sweep, and Digital mode feeds whole values
 * so they step.
 */
using System;
using UnityEngine;

namespace LOTVR
{
    public class Clock : MonoBehaviour
    {
        public enum TickMode { Digital = 0, Analog = 1 }

        public Transform hours;
        public Transform minutes;
        public Transform seconds;
        public TickMode tickMode;

        [HeaderAttribute("Custom Time")]
        public bool useCustomTime;

        /// <summary>
        /// Degrees per unit on the dial: 30 per hour, 6 per minute and 6 per second.
        /// </summary>
        const float hoursToDeg = 360f / 12f;
        const float minsToDeg = 360f / 60f;
        const float secsToDeg = 360f / 60f;

        public float m_timeAmplifier = 1f;
        public DayCycle m_customTime = new DayCycle();

        [Serializable]
        public class DayCycle
        {
            /// <summary>
            /// Seconds since midnight, kept private but serialized so it can be set in the
            /// inspector.
            /// </summary>
            [SerializeField]
            private float m_time;

            private const float m_hourInSeconds = 60f * 60f;
            private const float m_minuteInSeconds = 60f;

            public float RawTime { get { return m_time; } }
            /// <summary>
            /// Each getter wraps with Mathf.Repeat, so results stay in range even when m_time is
            /// negative or past a day. For m_time = 3725, Hours is 1.03, Minutes is 2.08 (62.08
            /// wrapped by 60) and Seconds is 5.
            /// </summary>
            public float Hours { get { return Mathf.Repeat(m_time / m_hourInSeconds, 24f); } }
            public float Minutes { get { return Mathf.Repeat(m_time / m_minuteInSeconds, m_minuteInSeconds); } }
            public float Seconds { get { return Mathf.Repeat(m_time, m_minuteInSeconds); } }

            public void AddSeconds(float durationInSeconds)
            {
                m_time += durationInSeconds;
                // Wraps only once, and only when the total is strictly above 86400, so a large or
                // negative step can leave m_time outside one day; the getters absorb that.
                if (m_time > 24 * m_hourInSeconds) m_time -= (24 * m_hourInSeconds);
            }

            public void AddMinutes(float durationInMinutes)
            {
                AddSeconds(durationInMinutes * m_minuteInSeconds);
            }

            public void AddHours(float durationInHours)
            {
                AddSeconds(durationInHours * m_hourInSeconds);
            }

            public void SetTime(int hour, int minute, int second)
            {
                // For example, 1:02:05 gives (60 + 2) * 60 + 5 = 3725; the parts are not
                // range-checked.
                m_time = ((hour * 60) + minute) * 60 + second;
            }

            public void SetTime(int seconds)
            {
                m_time = seconds;
            }

            public void ResetTime()
            {
                m_time = 0;
            }

            public void RandomizeTime()
            {
                // Integer Range excludes its max, so the result is 0 to 86400 inclusive.
                m_time = UnityEngine.Random.Range(0, 60 * 60 * 24 + 1);
            }

            public string ToMilitaryString()
            {
                int intHours = Mathf.FloorToInt(Hours);
                int intMinutes = Mathf.FloorToInt(Minutes);
                int intSeconds = Mathf.FloorToInt(Seconds);

                return string.Format("{0}:{1}:{2}",
                    intHours.ToString("00"),
                    intMinutes.ToString("00"),
                    intSeconds.ToString("00"));
            }

            public string ToStandardTime()
            {
                int intHours = Mathf.FloorToInt(Hours);
                int intMinutes = Mathf.FloorToInt(Minutes);
                int intSeconds = Mathf.FloorToInt(Seconds);

                // Hour 13 gives 01 PM, while hours 0 and 12 both give 00.
                float standardHours = intHours % 12;
                string morningPostfix = intHours >= 12 ? "PM" : "AM";

                return string.Format("{0}:{1}:{2} {3}",
                    standardHours.ToString("00"),
                    intMinutes.ToString("00"),
                    intSeconds.ToString("00"),
                    morningPostfix);
            }
        }

        void Update()
        {
            // Custom time is read from TimeManager.Instance.CustomTime, not from this component's
            // m_customTime.
            if (useCustomTime)
            {
                switch (tickMode)
                {
                    case TickMode.Analog:
                        // Fractional values give a continuous sweep; for example, Minutes 2.5
                        // becomes -15 degrees.
                        hours.localRotation = Quaternion.Euler(0f, 0f, TimeManager.Instance.CustomTime.Hours * -hoursToDeg);
                        minutes.localRotation = Quaternion.Euler(0f, 0f, TimeManager.Instance.CustomTime.Minutes * -minsToDeg);
                        seconds.localRotation = Quaternion.Euler(0f, 0f, TimeManager.Instance.CustomTime.Seconds * -secsToDeg);
                        break;

                    case TickMode.Digital:
                        // RoundToInt makes the hands step, moving to the next mark halfway through
                        // a unit; for example, Minutes 2.6 rounds to 3, giving -18 degrees.
                        hours.localRotation = Quaternion.Euler(0f, 0f, Mathf.RoundToInt(TimeManager.Instance.CustomTime.Hours) * -hoursToDeg);
                        minutes.localRotation = Quaternion.Euler(0f, 0f, Mathf.RoundToInt(TimeManager.Instance.CustomTime.Minutes) * -minsToDeg);
                        seconds.localRotation = Quaternion.Euler(0f, 0f, Mathf.RoundToInt(TimeManager.Instance.CustomTime.Seconds) * -secsToDeg);
                        break;
                }
            }
            else
            {
                switch (tickMode)
                {
                    case TickMode.Analog:
                        // TotalHours, TotalMinutes and TotalSeconds count from midnight and pass
                        // one full turn; for example, 14.5 hours gives -435 degrees, which looks
                        // the same as -75.
                        TimeSpan time = DateTime.Now.TimeOfDay;
                        hours.localRotation = Quaternion.Euler(0f, 0f, (float)time.TotalHours * -hoursToDeg);
                        minutes.localRotation = Quaternion.Euler(0f, 0f, (float)time.TotalMinutes * -minsToDeg);
                        seconds.localRotation = Quaternion.Euler(0f, 0f, (float)time.TotalSeconds * -secsToDeg);
                        break;

                    case TickMode.Digital:
                        DateTime digitalTime = DateTime.Now;
                        // The whole DateTime fields truncate, so here a hand moves only when its
                        // unit changes.
                        hours.localRotation = Quaternion.Euler(0f, 0f, digitalTime.Hour * -hoursToDeg);
                        minutes.localRotation = Quaternion.Euler(0f, 0f, digitalTime.Minute * -minsToDeg);
                        seconds.localRotation = Quaternion.Euler(0f, 0f, digitalTime.Second * -secsToDeg);
                        break;
                }
            }
        }
    }
}
