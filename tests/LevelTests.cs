using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LOTVR.Tests
{
    public class LevelTests
    {
        [Fact]
        public void TimeRunsFromTheStartWarnsThenEndsWithTheSummary()
        {
            Play.Level();
            int warned = 0, ended = 0;
            TimeManager.Instance.OnTimeWarning.AddListener(() => warned++);
            TimeManager.Instance.OnTimeEnded.AddListener(() => ended++);
            var indicator = Play.Field<GameObject>(Play.Get<GazeItem>("Roster"), "m_indicator");
            var receptionist = Play.Get<DialogTimelineBehaviour>("Receptionist");
            receptionist.ignoreTimeRemaining = true;

            Play.Wait(10f);
            Assert.Equal(43210f, TimeManager.Instance.CustomTime.RawTime, 0);
            Play.Wait(107f);
            Assert.True(warned > 0);
            Assert.True(indicator.activeSelf);
            Play.Click("WetFloor");
            receptionist.Interact();
            Assert.True(Play.Active("EntityView"));
            // The time ends at 120 s, before the timeline would end by itself at 121 s.
            Play.Wait(3.5f);

            Assert.Equal(1, ended);
            Assert.False(receptionist.playableDirector.state == UnityEngine.Playables.PlayState.Playing);
            Assert.Null(DialogTimelineBehaviour.CurrentPlayableDirector);
            Assert.True(Play.Raycaster.enabled);
            Assert.False(Play.Active("EntityView") || Play.Active("EntityCount"));
            Assert.True(Play.Active("FinalScore") && Play.Active("Save"));
            Assert.False(Play.Active("Resume"));
            Assert.False(indicator.activeSelf);
            Play.Do("key H");
            Assert.Equal(1 << 5, Play.Raycaster.eventMask.value);
        }

        [Fact]
        public void TimerStopsOutsideTheLevelsAndGoesOnInTheNext()
        {
            Play.Level();
            Play.Load("MainMenu");
            float left = TimeManager.Instance.CustomTime.RawTime;
            Play.Wait(130f);
            Assert.Equal(left, TimeManager.Instance.CustomTime.RawTime);
            Assert.DoesNotContain("Exception", Play.Output);

            Play.Load("Marina");
            Play.Wait(1f);
            Assert.True(TimeManager.Instance.CustomTime.RawTime > left);
        }

        [Fact]
        public void ClockHandsFollowCustomOrSystemTime()
        {
            Play.Level();
            var clock = Play.Get<Clock>("Clock");
            TimeManager.Instance.CustomTime.SetTime(3, 30, 15);
            Play.Wait(0.05f);
            var time = TimeManager.Instance.CustomTime;

            Assert.Equal(Mathf.Repeat(-time.Hours * 30f, 360f), clock.hours.localRotation.eulerAngles.z, 1);
            Assert.Equal(Mathf.Repeat(-time.Seconds * 6f, 360f), clock.seconds.localRotation.eulerAngles.z, 1);

            clock.tickMode = Clock.TickMode.Digital;
            Play.Wait(0.05f);
            Assert.Equal(240f, clock.hours.localRotation.eulerAngles.z, 1);
            Assert.Equal(180f, clock.minutes.localRotation.eulerAngles.z, 1);

            clock.useCustomTime = false;
            Play.Wait(0.05f);
            Assert.Equal(Mathf.Repeat(-System.DateTime.Now.Hour * 30f, 360f), clock.hours.localRotation.eulerAngles.z, 1);
        }

        [Fact]
        public void DayCycleWrapsAndFormatsBothClocks()
        {
            var day = new Clock.DayCycle();
            day.SetTime(23, 59, 50);
            day.AddSeconds(20);
            Assert.Equal(10f, day.RawTime);
            Assert.Equal("00:00:10", day.ToMilitaryString());
            Assert.Equal("00:00:10 AM", day.ToStandardTime());

            day.SetTime(13, 5, 30);
            Assert.Equal("13:05:30", day.ToMilitaryString());
            Assert.Equal("01:05:30 PM", day.ToStandardTime());
            day.AddMinutes(-5.5f);
            day.AddHours(-1);
            Assert.Equal("12:00:00", day.ToMilitaryString());
            Assert.Equal("00:00:00 PM", day.ToStandardTime());
        }

        [Fact]
        public void NotificationFadesInHoldsAndFadesOut()
        {
            Play.Level();
            var group = Play.Get<CanvasGroup>("Notification");

            NotificationManager.Instance.SetNotification("Well done");

            Assert.Equal("WELL DONE", Play.Text("NotificationMessage"));
            Assert.Equal(new Vector3(0, 2.8f, 1.5f), GameObject.Find("Notification").transform.position);
            Play.Wait(0.5f);
            Assert.InRange(group.alpha, 0.3f, 0.7f);
            Play.Wait(2f);
            Assert.Equal(1f, group.alpha);
            Play.Wait(2f);
            Assert.Equal(0f, group.alpha);
        }
    }
}
