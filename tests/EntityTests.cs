/*
 * Drives the entity inspection flow through the Play helper: gazing and clicking an item opens its
 * entity view, the Evidence and Ignore buttons judge a choice and colour it, the count view totals
 * each legal element, and the Door opens a summary that scores the run and can be saved as an
 * image. Level opens the level and hooks fresh listeners to the view's confirm and ignore events,
 * so every test that checks those counts must start with it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LOTVR.Tests
{
    public class EntityTests
    {
        /// <summary>
        /// Shared by the whole class and zeroed in Level; xUnit runs the tests of one class one at
        /// a time, so counts from different tests do not mix.
        /// </summary>
        static int s_Confirmed, s_Ignored;

        static EntityView Level()
        {
            Play.Level();
            var view = EntityController.Instance.GetEntityView();
            s_Confirmed = s_Ignored = 0;
            view.OnEntityConfirmedEvent.AddListener(e => s_Confirmed++);
            view.OnEntityIgnoredEvent.AddListener(e => s_Ignored++);
            return view;
        }

        /// <summary>
        /// Reads the colour the renderer has faded to, not Image.color; the tests wait 0.2 s first
        /// so the cross-fade is expected to have reached its target.
        /// </summary>
        static Color Icon(string element) { return Play.Get<Image>(element + "Icon").canvasRenderer.GetColor(); }

        [Fact]
        public void GazedItemOutlinesAndClickOpensItsEntity()
        {
            Level();
            var voice = GameObject.FindWithTag("Player").GetComponent<AudioSource>();

            Play.Do("gaze WetFloor");
            // The outline width must scale with distance: half the distance from the camera to (2,
            // 0, 4), compared to four decimal places.
            Assert.Equal(0.5f * Vector3.Distance(Camera.main.transform.position, new Vector3(2, 0, 4)), Play.Outline("WetFloor"), 4);
            Play.Do("click");

            Assert.Equal("Wet Floor", EntityController.Instance.CurrentEntity.ItemName);
            // The header is expected with one space between letters and three between words.
            Assert.Equal("W E T   F L O O R", Play.Text("EntityHeader"));
            Assert.Equal("Water pooled by the ward door, with no sign.", Play.Text("EntityDetails"));
            Assert.Equal("Wet Floor", Play.Text("EntityCardItem"));
            Assert.True(GameObject.Find("EntityView").transform.position.z > Camera.main.transform.position.z);
            Assert.Equal("WetFloorPrompt", voice.clip.name);
            Assert.True(voice.isPlaying);

            // Clearing the clip lets the last check show whether calling Interact directly plays
            // the prompt again; it must not.
            voice.clip = null;
            Play.Do("gaze Close");
            Assert.Equal(0f, Play.Outline("WetFloor"));
            Play.Get<GazeItem>("WetFloor").Interact();
            Assert.Null(voice.clip);
        }

        [Fact]
        public void EvidenceOnARealEntityIsRightAndCloseClearsIt()
        {
            var view = Level();
            // Click takes several names and clicks them in order.
            Play.Click("WetFloor", "Evidence");
            var entity = EntityController.Instance.CurrentEntity;

            Assert.Equal(SelectionChoice.Evidence, entity.SelectionChoice);
            // After one choice both buttons are locked, so the choice cannot be changed.
            Assert.False(Play.Get<Button>("Evidence").interactable || Play.Get<Button>("Ignore").interactable);
            Assert.Equal(Color.green, Play.Get<Image>("Evidence").color);
            Assert.Contains("plays Correct", Play.Output);
            Assert.Contains(entity, EntityController.UsedEntities);
            Assert.Equal((1, 0), (s_Confirmed, s_Ignored));
            Play.Wait(0.2f);
            Assert.Equal(Color.green, Icon("Breach"));

            Play.Click("Close");

            Assert.False(Play.Active("EntityView"));
            Assert.Null(EntityController.Instance.CurrentEntity);
            // A mask of -1 sets every layer bit, so closing the view must let the raycaster hit
            // all layers again.
            Assert.Equal(-1, Play.Raycaster.eventMask.value);
        }

        [Fact]
        public void WrongChoicesColourRedAndDistractorEvidenceIsIgnoredEvent()
        {
            Level();
            Play.Click("Roster", "Ignore");
            Assert.Equal(Color.red, Play.Get<Image>("Ignore").color);
            Assert.Contains("plays Wrong", Play.Output);
            Assert.Equal((0, 1), (s_Confirmed, s_Ignored));
            Play.Wait(0.2f);
            Assert.Equal(Color.red, Icon("Distractor"));

            // Vending taken as evidence is expected to be wrong and to raise the ignored event
            // rather than the confirmed one, taking the counts to (0, 2).
            Play.Click("Close", "Vending", "Evidence");

            Assert.Equal(Color.red, Play.Get<Image>("Evidence").color);
            Play.Wait(0.2f);
            var duty = Icon("DutyOfCare");
            // Only r, g and b are compared, so the icon's alpha may differ from Color.red's.
            Assert.Equal((1f, 0f, 0f), (duty.r, duty.g, duty.b));
            Assert.Equal((0, 2), (s_Confirmed, s_Ignored));
            // UsedEntities keeps entities in the order they were judged.
            Assert.Equal(new[] { "Duty Roster", "Vending Machine" }, EntityController.UsedEntities.Select(e => e.ItemName));
        }

        [Fact]
        public void IsCorrectlyIdentifiedForEachChoice()
        {
            var entity = ScriptableObject.CreateInstance<LegalEntity>();
            entity.LegalElements = new[] { LegalElement.Breach };
            var distractor = ScriptableObject.CreateInstance<LegalEntity>();
            distractor.LegalElements = new[] { LegalElement.Distractor };
            var results = new List<bool>();
            foreach (var choice in new[] { SelectionChoice.None, SelectionChoice.Evidence, SelectionChoice.Ignore })
            {
                entity.SelectionChoice = distractor.SelectionChoice = choice;
                results.Add(entity.IsCorrectlyIdentified());
                results.Add(distractor.IsCorrectlyIdentified());
            }
            // Read in pairs per choice: None is wrong for both, Evidence is right only for the
            // Breach entity, Ignore only for the distractor.
            Assert.Equal(new[] { false, false, true, false, false, true }, results);
        }

        [Fact]
        public void CountsShowTotalsResetHideAndOpenTheSummary()
        {
            Level();
            var count = EntityController.Instance.GetOverallEntityCountView();
            // Reads the five count labels in this fixed order.
            string[] Counts() => new[] { "DutyOfCare", "Breach", "Causation", "Defence", "Distractor" }.Select(n => Play.Text("Count" + n)).ToArray();

            // The level's starting totals; ResetView must zero every label.
            Assert.Equal(new[] { "1", "2", "1", "1", "1" }, Counts());
            count.ResetView();
            Assert.Equal(new[] { "0", "0", "0", "0", "0" }, Counts());

            // Passing true must show Resume and the score while Save and Quit stay hidden.
            count.ShowSummary(true);
            Assert.True(Play.Active("Resume") && Play.Active("FinalScore"));
            Assert.False(Play.Active("Save") || Play.Active("Quit"));

            count.HideView();
            Assert.False(Play.Active("EntityCount"));
        }

        [Fact]
        public void SummaryScoresCardsAndMissedEvidence()
        {
            Level();
            // Two items taken as evidence, then the Door opens the summary: score 3, two cards in
            // Content and 2 pieces of evidence missed.
            Play.Click("WetFloor", "Evidence", "Close", "XRay", "Evidence", "Close", "Door");

            Assert.Equal("3", Play.Text("FinalScore"));
            Assert.Equal(2, GameObject.Find("Content").transform.childCount);
            Assert.Equal("2", Play.Text("MissedEvidence"));
            Assert.Equal("Try again to find them all. Beware of distractors", Play.Text("Footer"));
            Assert.True(Play.Active("Save") && Play.Active("Resume") && Play.Active("Quit"));

            // Pressing S and letting a frame pass must leave the score and card count unchanged,
            // so no cards are added twice; H then hides the score.
            Play.Do("key S");
            Play.Wait(0.05f);
            Assert.Equal("3", Play.Text("FinalScore"));
            Assert.Equal(2, GameObject.Find("Content").transform.childCount);
            Play.Do("key H");
            Assert.False(Play.Active("FinalScore"));

            Play.Click("Resume");
            Assert.False(Play.Active("Summary"));
        }

        [Fact]
        public void SummaryScoreNeverGoesBelowZeroAndNoMissedEvidenceHasNoFooter()
        {
            Level();
            // Vending alone taken as evidence is expected to give a score of 0.
            Play.Click("Vending", "Evidence", "Close", "Door");
            Assert.Equal("0", Play.Text("FinalScore"));

            // After Resume, four more evidence picks and the Door give a total of 5 with nothing
            // missed.
            Play.Click("Resume", "WetFloor", "Evidence", "Close", "XRay", "Evidence", "Close", "Roster", "Evidence", "Close", "Consent", "Evidence", "Close", "Door");

            Assert.Equal("5", Play.Text("FinalScore"));
            Assert.Equal("0", Play.Text("MissedEvidence"));
            // A null or empty footer both count as no footer.
            Assert.Equal(string.Empty, Play.Text("Footer") ?? string.Empty);
        }

        [Fact]
        public void SavingTheSummaryWritesAnImageAndNotifies()
        {
            // HOME points at a fresh temporary folder so the saved image lands in its Documents
            // folder; the finally block restores HOME and deletes the folder even when a check
            // fails.
            var home = Environment.GetEnvironmentVariable("HOME");
            var folder = Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("HOME", folder);
            try
            {
                Level();
                Play.Click("Door", "Save");

                var file = Assert.Single(Directory.GetFiles(Path.Combine(folder, "Documents"), "Summary_*.png"));
                // Only the file's first four bytes are checked, against a fixed header, not its
                // whole content.
                Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4));
                Assert.Equal("SUMMARY SAVED TO MY DOCUMENTS", Play.Text("NotificationMessage"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(folder, true);
            }
        }
    }
}
