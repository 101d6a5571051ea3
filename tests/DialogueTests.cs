/*
 * Plays the level through the Play helper and checks its dialogue actors: a two-actor exchange, an
 * actor's reset and view recentre, a timeline that stores its progress, comes back frozen after a
 * reload and is cleared on quit, a timeline refused when the clock runs short, and the timed Randy
 * prompt. Time moves only through Play.Wait, so pairs of waits bracket when each event may happen.
 */
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

namespace LOTVR.Tests
{
    public class DialogueTests
    {
        /// <summary>
        /// Counts non-overlapping occurrences in the captured output: splitting "a X b X" on "X"
        /// gives three pieces, so 2.
        /// </summary>
        static int Count(string text) { return Play.Output.Split(text).Length - 1; }

        [Fact]
        public void DialogueLinesPlayInTurnWhileTheActorsWait()
        {
            Play.Level();
            var nurse = Play.Get<DialogInteractable>("Nurse");
            var doctor = Play.Get<DialogInteractable>("Doctor");

            Play.Do("gaze Nurse");
            Assert.Equal(0.5f, Play.Outline("Nurse"));
            Play.Do("click");
            Assert.Equal(1, Count("Nurse plays NurseTalk"));
            Assert.True(Play.Triggered("Nurse", "Talk"));
            // Both actors are expected to stay disabled until the whole exchange ends.
            Assert.False(nurse.enabled || doctor.enabled);

            // Calling Interact again while the first line plays must not restart it: the count
            // stays at 1.
            nurse.Interact();
            // The doctor's cue is bracketed: not yet played 1.4 s from here, played by 1.6 s; by
            // 4.1 s both actors are enabled again.
            Play.Wait(1.4f);
            Assert.Equal(1, Count("Nurse plays NurseTalk"));
            Assert.Equal(0, Count("Doctor plays NurseListen"));
            Play.Wait(0.2f);
            Assert.Equal(1, Count("Doctor plays NurseListen"));
            Assert.True(Play.Triggered("Nurse", "Listen"));
            Play.Wait(2.5f);
            Assert.True(nurse.enabled && doctor.enabled);
        }

        [Fact]
        public void ActorResetsItsPlaceAndRecentersTheView()
        {
            Play.Level();
            var nurse = Play.Get<DialogInteractable>("Nurse");
            nurse.transform.position = new Vector3(9, 9, 9);
            Camera.main.transform.localRotation = Quaternion.Euler(0, 90, 0);

            nurse.Reset();
            nurse.Recenter();

            // Reset must restore (-3, 0, 2) whatever the actor was moved to, and an angle of 0
            // means the camera's local rotation is exactly identity again.
            Assert.Equal(new Vector3(-3, 0, 2), nurse.transform.position);
            Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, Camera.main.transform.localRotation));
        }

        [Fact]
        public void TimelinePlaysStoresItsStateAndShowsFrozenOnReload()
        {
            Play.Level();
            var timeline = Play.Get<DialogTimelineBehaviour>("Receptionist");
            int started = 0, ended = 0, post = 0;
            timeline.OnDialogStarted.AddListener(() => started++);
            timeline.OnDialogEnded.AddListener(() => ended++);
            // Read before the reload so the same object can still be checked after the new scene
            // loads and after quitting.
            var data = timeline.m_ActorsData;

            Play.Click("Receptionist");
            Assert.Equal(PlayState.Playing, timeline.playableDirector.state);
            Assert.False(Play.Raycaster.enabled);
            Assert.Equal((1, 0), (started, ended));
            // After 4.1 s of frames the timeline is expected to have ended, storing state 1 and
            // time 4 in the actors data.
            Play.Wait(4.1f);
            Assert.Equal(1, ended);
            Assert.True(Play.Raycaster.enabled);
            Assert.Equal((1, 4f), (data.dialogueState, data.initTime));

            Play.Load("Hospital");
            // The reload replaces the scene's objects, so the behaviour is looked up again; the
            // dictionary must hold only this new instance.
            timeline = Play.Get<DialogTimelineBehaviour>("Receptionist");
            Assert.Equal(new[] { timeline }, DialogTimelineBehaviour.DialogDictionary.Keys);
            timeline.OnPostDialogInteraction.AddListener(() => post++);
            Assert.Equal(4.0, timeline.playableDirector.time);
            // In this stub GetRootPlayable throws unless Play or Evaluate built the graph, so this
            // check also requires the frozen view to have been built.
            Assert.Equal(0.0, timeline.playableDirector.playableGraph.GetRootPlayable(0).GetSpeed());

            timeline.Interact();
            Assert.Equal(1, post);
            Assert.Equal(PlayState.Playing, timeline.playableDirector.state);
            // Expected to stop the director that Interact just started.
            DialogTimelineBehaviour.ForceStopScheduledRoutines();
            Assert.Equal(PlayState.Paused, timeline.playableDirector.state);

            UnityEngine.Application.Quit();
            // Quit sent OnApplicationQuit to every awoken script; the data read before the reload
            // is expected back at zero.
            Assert.Equal((0, 0f), (data.dialogueState, data.initTime));
        }

        [Fact]
        public void TimelineIsRefusedWhenTooLittleTimeIsLeft()
        {
            Play.Level();
            var timeline = Play.Get<DialogTimelineBehaviour>("Receptionist");
            // Sets a clock time at which Interact must refuse to start; the refusal is read from
            // the log text.
            TimeManager.Instance.CustomTime.SetTime(43200 + 117);

            timeline.Interact();

            Assert.Contains("There is not enough time on the clock to start this interaction!", Play.Output);
            Assert.NotEqual(PlayState.Playing, timeline.playableDirector.state);
        }

        [Fact]
        public void RandyPromptsAfterItsDelayNearTheStartTime()
        {
            Play.Level();
            // The prompt must come between 0.9 s and 1.1 s after the level starts, with the
            // RandyAwake clip on the voice source.
            Play.Wait(0.9f);
            Assert.False(Play.Triggered("Randy", "AwakePrompt"));
            Play.Wait(0.2f);
            Assert.True(Play.Triggered("Randy", "AwakePrompt"));
            Assert.Equal("RandyAwake", Play.Get<AudioSource>("RandyVoice").clip.name);
        }

        [Fact]
        public void RandyStaysQuietDuringATimelineOrLateInTheRun()
        {
            Play.Level();
            // With a timeline playing, the same 1.1 s passes without a prompt; ten seconds later,
            // in Marina, it stays silent too.
            Play.Click("Receptionist");
            Play.Wait(1.1f);
            Assert.False(Play.Triggered("Randy", "AwakePrompt"));

            Play.Wait(10f);
            Play.Load("Marina");
            Play.Wait(1.1f);
            Assert.False(Play.Triggered("Randy", "AwakePrompt"));
        }
    }
}
