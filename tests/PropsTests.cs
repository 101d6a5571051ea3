using DaydreamElements.Main;
using LOTVR.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace LOTVR.Tests
{
    public class PropsTests
    {
        [Fact]
        public void SpatialAudioPlaysAtTheCameraAndCachesClipsByName()
        {
            Play.Level();
            ResonanceAudioManager.PlayAudio(Params.HoverAudio, 0.5f);

            var source = GameObject.Find("ResonanceAudioSource");
            Assert.Equal(Camera.main.transform.position, source.transform.position);
            Assert.Equal(("Hover", 0.5f), (source.GetComponent<AudioSource>().clip.name, source.GetComponent<AudioSource>().volume));

            ResonanceAudioManager.PlayAudio(Host.Scenes.Clip("Chime", 0.1f));
            ResonanceAudioManager.PlayAudio("Chime");
            Assert.Equal(2, Play.Output.Split("plays Chime").Length - 1);

            Play.Level();
            new GameObject("Audio").AddComponent<ResonanceAudioManager>();
            ResonanceAudioManager.PlayAudio(Params.HoverAudio);
            Assert.Equal("Hover", GameObject.Find("ResonanceAudioSource").GetComponent<AudioSource>().clip.name);
        }

        [Fact]
        public void MissingClipWarns()
        {
            Play.Level();
            ResonanceAudioManager.PlayAudio("Audio/Nothing");
            Assert.Contains("Warning: The audio clip \"\" was not found.", Play.Output);
        }

        [Fact]
        public void ButtonHoverPlaysItsSoundAndColoursTheLabel()
        {
            Play.Menu();
            var label = Play.Get<Text>("NextLabel");

            Play.Do("gaze Next");
            Assert.Contains("ResonanceAudioSource plays Hover", Play.Output);
            Play.Wait(0.1f);
            Assert.Equal(Color.black, label.canvasRenderer.GetColor());
            Assert.Equal(Color.black, Play.Get<Image>("Next").canvasRenderer.GetColor());

            Play.Do("gaze Title");
            Play.Wait(0.1f);
            Assert.Equal(Color.white, label.canvasRenderer.GetColor());
        }

        [Fact]
        public void DoorOpensOnGazeClosesAfterAndOpensTheFullSummary()
        {
            Play.Level();
            var door = Play.Get<Animator>("Door");
            door.ResetTrigger(Params.OpenHash);

            Play.Do("gaze Door");
            Assert.True(door.GetBool(Params.OpenHash));
            Play.Do("gaze Ball");
            Assert.True(door.GetBool(Params.CloseHash));

            Play.Click("Door");
            Assert.True(Play.Active("Save") && Play.Active("Quit"));
        }

        [Fact]
        public void GazeInteractableOutlinesResetsAndTeleports()
        {
            Play.Level();
            var ball = Play.Get<GazeInteractable>("Ball");
            Play.Do("gaze Ball");
            Assert.Equal(0.5f, Play.Outline("Ball"));
            Play.Do("gaze Door");
            Assert.Equal(0f, Play.Outline("Ball"));
            ball.transform.localPosition = Vector3.one;
            ball.Reset();
            Assert.Equal(new Vector3(-1, 0, -3), ball.transform.localPosition);

            Play.Click("Ball");
            Assert.Equal("Park", SceneManager.GetActiveScene().name);
            Play.Click("Ball");
            Assert.Equal("Hospital", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PlayerIsFoundByTagAgainAfterReloadAndTriggersMove()
        {
            Play.Level();
            var player = PlayerManager.GetPlayer();
            Assert.Same(GameObject.FindWithTag("Player"), player);
            Assert.True(player.GetComponent<Animator>().GetBool(AnimatorHelper.MoveHash));

            Play.Load("Marina");
            Assert.NotSame(player, PlayerManager.GetPlayer());
            Assert.Same(GameObject.FindWithTag("Player"), PlayerManager.GetPlayer());
        }

        [Fact]
        public void WaveformNormalisesBucketsAndPaintsMirroredBars()
        {
            var clip = AudioClip.Create("Tone", 1000, 1, 1000, false);
            clip.SetData(Enumerable.Range(0, 1000).Select(i => i < 500 ? 1f : 0.5f).ToArray(), 0);

            var waveform = SubtitledAudio.GetWaveform(clip, 10, 1f);
            Assert.Equal(1f, waveform[0]);
            Assert.Equal(0.5f, waveform[6], 3);
            Assert.Equal(0.5f, waveform[9], 3);

            var texture = SubtitledAudio.PaintWaveformSpectrum(new[] { 1f, 0.5f, 0f }, 8, Color.red);
            Assert.Equal(Color.red, texture.GetPixel(1, 6));
            Assert.Equal(Color.red, texture.GetPixel(1, 2));
            Assert.NotEqual(Color.red, texture.GetPixel(1, 7));
            Assert.Equal(Color.red, texture.GetPixel(0, 7));
            Assert.Equal(Color.red, texture.GetPixel(2, 4));
            Assert.NotEqual(Color.red, texture.GetPixel(2, 5));
        }

        [Fact]
        public void TimelinePausesAfterItsDelayAndTheFaderFades()
        {
            Play.Level();
            var radio = Play.Get<PlayableDirector>("Radio");
            Play.Click("Radio");
            Play.Wait(1f);
            Assert.Equal(1.0, radio.playableGraph.GetRootPlayable(0).GetSpeed());
            Play.Wait(1.1f);
            Assert.Equal(0.0, radio.playableGraph.GetRootPlayable(0).GetSpeed());

            var fade = Play.Get<ScreenFade>("ScreenFade");
            var fader = Play.Get<TimelineFader>("TimelineFader");
            fader.fadeToColor = Color.red;
            fader.FadeToColor();
            Play.Wait(0.6f);
            Assert.Equal(Color.red, fade.FadeColor);
            fader.FadeToClear();
            Play.Wait(0.6f);
            Assert.Equal(0f, fade.FadeColor.a);
        }

        [Fact]
        public void TriggerMessagesRaiseTheirEventsAndEnterOnlyForTheTarget()
        {
            Play.Level();
            Assert.True(Play.Triggered("Door", "Open"));
            var handler = Play.Get<TriggerEventHandler>("Doorway");
            var raised = new List<string>();
            foreach (var e in new[] { "OnTriggerEnterEvent", "OnTriggerStayEvent", "OnTriggerExitEvent", "OnCollisionEnterEvent", "OnCollisionStayEvent", "OnCollisionExitEvent" })
            {
                Play.Field<UnityEvent>(handler, e).AddListener(() => raised.Add(e));
            }
            var door = Play.Get<Collider>("Door");

            foreach (var message in new[] { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" }) handler.gameObject.SendMessage(message, door);
            foreach (var message in new[] { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" }) handler.gameObject.SendMessage(message, new Collision());
            handler.gameObject.SendMessage("OnTriggerEnter", GameObject.FindWithTag("Player").GetComponent<Collider>());

            Assert.Equal(new[] { "OnTriggerStayEvent", "OnTriggerExitEvent", "OnCollisionEnterEvent", "OnCollisionStayEvent", "OnCollisionExitEvent", "OnTriggerEnterEvent" }, raised);
        }
    }
}
