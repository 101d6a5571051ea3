using System.Reflection;
using LOTVR.Main;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace LOTVR.Tests
{
    public class MenuTests
    {
        [Fact]
        public void FirstRunTutorialStepsThroughAndEndsAtTheDefaultMenu()
        {
            Play.Menu();
            int ended = 0;
            Play.Field<UnityEvent>(Play.Get<InstructionsView>("Instructions"), "OnTutorialEnded").AddListener(() => ended++);

            Assert.Equal("E N T I T Y   C O U N T", Play.Text("Subtitle"));
            Assert.Equal("These counts show how many items prove each element.", Play.Text("DescriptionTMP"));
            Assert.True(Play.Active("EntityCountSample"));
            Assert.False(Play.Active("Continue"));
            Play.Click("Next", "Next");
            Assert.Equal("D E C I D E", Play.Text("Subtitle"));
            Play.Click("Next");
            Assert.False(Play.Active("EntityCountSample"));
            Assert.True(Play.Active("SummarySample"));
            Play.Click("Next");
            Assert.Equal("E X I T", Play.Text("Subtitle"));
            Assert.True(Play.Active("MenuDoor"));
            Assert.False(Play.Active("Next"));

            Play.Click("MenuDoor");

            Assert.Equal("1.0", PlayerPrefs.GetString("LastTutorialVerPlayed", string.Empty));
            Assert.Equal(1, ended);
            Assert.Equal("M A I N   M E N U", Play.Text("Subtitle"));
            Assert.True(Play.Active("Continue") && Play.Active("Credits"));
            Assert.Equal("TUTORIAL", Play.Text("TutorialLabel"));
        }

        [Fact]
        public void StoredOlderTutorialShowsTheMenuWithNewLabel()
        {
            Play.Menu();
            PlayerPrefs.SetString("LastTutorialVerPlayed", "0.9");
            Play.Load("MainMenu");

            Assert.Equal("TUTORIAL (NEW)", Play.Text("TutorialLabel"));
            Assert.Equal("M A I N   M E N U", Play.Text("Subtitle"));
            Assert.False(Play.Active("Next"));
        }

        [Fact]
        public void TutorialButtonStartsTheSequenceAgain()
        {
            Play.Menu();
            Play.FinishTutorial();
            // The contextual image is optional; the steps still toggle their objects without it.
            typeof(InstructionsView).GetField("contextualImage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Play.Get<InstructionsView>("Instructions"), null);

            Play.Click("Tutorial");

            Assert.Equal("E N T I T Y   C O U N T", Play.Text("Subtitle"));
            Assert.False(Play.Active("Continue") || Play.Active("Tutorial") || Play.Active("Credits"));
            Assert.True(Play.Active("Next") && Play.Active("EntityCountSample"));
        }

        [Fact]
        public void CreditsShowAndBackRestoresTheDefaultText()
        {
            Play.Menu();
            Play.FinishTutorial();
            var canvas = (RectTransform)GameObject.Find("Instructions").transform;

            Play.Click("Credits");

            Assert.Equal("C R E D I T S", Play.Text("Subtitle"));
            Assert.Equal("Programming, art and sound by the training team.", Play.Text("DescriptionTMP"));
            Assert.Equal(1f, canvas.position.y, 3);
            Assert.Equal(270f, canvas.sizeDelta.y, 3);
            Assert.True(Play.Active("Logos") && Play.Active("Back"));
            Assert.False(Play.Active("Credits"));

            Play.Click("Back");

            Assert.Equal("Main Menu", Play.Text("Subtitle"));
            Assert.Equal("Find the evidence of negligence before the time runs out.", Play.Text("DescriptionTMP"));
            Assert.True(Play.Active("Credits"));
            Assert.False(Play.Active("Back"));
        }

        [Fact]
        public void ContinueLoadsTheLevelAndTheSummaryLoadsTheNext()
        {
            Play.Menu();
            Play.FinishTutorial();

            Play.Click("Continue");
            Play.Wait(0.1f);

            Assert.Equal("Hospital", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(ESceneIndex.MainMenu, Utility.LevelUtility.PreviousScene);

            Play.Click("Door", "ContinueLevel");
            Play.Wait(0.1f);

            Assert.Equal("Marina", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(ESceneIndex.Hospital, Utility.LevelUtility.PreviousScene);
        }
    }
}
