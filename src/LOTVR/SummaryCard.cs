/*
 * Fills one result card for a legal entity: it shows the entity's name and icon, tints the four
 * legal-element icons and the distractor icon to match how the player classified it, and records a
 * Score. Setup switches on SelectionChoice. Inside each case it either tweens the icons with
 * CrossFadeColor or assigns their colours at once, depending on crossFade. The small helpers turn
 * a "contains this element" flag into a colour and an alpha, and GetColorAtAlpha joins them into
 * one Color. Callers read Score after Setup to build a total.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LOTVR
{
    public class SummaryCard : MonoBehaviour
    {
        [Header("Setup card references")]
        [SerializeField] Image entityImage;
        [SerializeField] Text entityText;

        [Header("Setup legal entity icon references")]
        [SerializeField] Image dutyOfCareImage;
        [SerializeField] Image breachImage;
        [SerializeField] Image causationImage;
        [SerializeField] Image defencesImage;
        [SerializeField] Image distractorImage;

        [Header("Setup status color indicators")]
        [SerializeField] Color neutralColor = Color.white;
        [SerializeField] Color correctColor = Color.white;
        [SerializeField] Color incorrectColor = Color.white;

        // Image color settings
        float m_DisabledAlpha = 0.1f;
        float m_EnabledAlpha = 1f;
        /// <summary>
        /// Fade time in seconds for every CrossFadeColor call below. Because ignoreTimeScale is
        /// passed as true, the fade runs in unscaled time and still plays when timeScale is 0.
        /// </summary>
        float m_FadeDuration = 0.1f;

        /// <summary>
        /// Written only by Setup: 0 for None and Ignore, -1 for a distractor picked as evidence,
        /// and the number of legal elements for any other evidence pick.
        /// </summary>
        public int Score { get; private set; }

        /// <summary>
        /// crossFade chooses between a tween and an instant assignment, and SummaryView passes
        /// false when it builds its cards. The five legal icon Images are used without null checks,
        /// so all must be assigned; the name Text and the icon Image are optional.
        /// </summary>
        public void Setup(LegalEntity entity, bool crossFade = true)
        {
            // Only the Ignore case reads this result.
            var entityCorrect = entity.IsCorrectlyIdentified();

            switch (entity.SelectionChoice)
            {
                // An unclassified entity resets every icon to neutralColor at that colour's own
                // alpha, since no GetColorAtAlpha is applied here.
                case SelectionChoice.None:

                    if (crossFade)
                    {
                        // CrossFadeColor tints the CanvasRenderer rather than Graphic.color, and
                        // the two are multiplied when drawn, so the tweened and assigned paths
                        // combine if both are used on one card.
                        dutyOfCareImage.CrossFadeColor(neutralColor, m_FadeDuration, true, true);
                        breachImage.CrossFadeColor(neutralColor, m_FadeDuration, true, true);
                        causationImage.CrossFadeColor(neutralColor, m_FadeDuration, true, true);
                        defencesImage.CrossFadeColor(neutralColor, m_FadeDuration, true, true);
                        distractorImage.CrossFadeColor(neutralColor, m_FadeDuration, true, true);
                    }
                    else
                    {
                        dutyOfCareImage.color = neutralColor;
                        breachImage.color = neutralColor;
                        causationImage.color = neutralColor;
                        defencesImage.color = neutralColor;
                        distractorImage.color = neutralColor;
                    }

                    Score = 0;
                    break;

                case SelectionChoice.Evidence:

                    // Picking a distractor as evidence marks every legal icon incorrect and costs
                    // one point.
                    if (entity.IsDistractor())
                    {
                        if (crossFade)
                        {
                            // Colour and dimming are tweened in one fade (useAlpha true), because a
                            // second fade on the same graphic would replace the first.
                            dutyOfCareImage.CrossFadeColor(GetColorAtAlpha(incorrectColor, m_DisabledAlpha), m_FadeDuration, true, true);
                            breachImage.CrossFadeColor(GetColorAtAlpha(incorrectColor, m_DisabledAlpha), m_FadeDuration, true, true);
                            causationImage.CrossFadeColor(GetColorAtAlpha(incorrectColor, m_DisabledAlpha), m_FadeDuration, true, true);
                            defencesImage.CrossFadeColor(GetColorAtAlpha(incorrectColor, m_DisabledAlpha), m_FadeDuration, true, true);
                            distractorImage.CrossFadeColor(GetColorAtAlpha(neutralColor, m_DisabledAlpha), m_FadeDuration, true, true);
                        }
                        else
                        {
                            dutyOfCareImage.color = GetColorAtAlpha(incorrectColor, m_EnabledAlpha);
                            breachImage.color = GetColorAtAlpha(incorrectColor, m_EnabledAlpha);
                            causationImage.color = GetColorAtAlpha(incorrectColor, m_EnabledAlpha);
                            defencesImage.color = GetColorAtAlpha(incorrectColor, m_EnabledAlpha);
                            distractorImage.color = GetColorAtAlpha(neutralColor, m_DisabledAlpha);
                        }

                        // This is negative; SummaryView's FinalScore setter rejects any total that
                        // would fall below zero.
                        Score = -1;
                    }
                    else
                    {
                        // For real evidence, each legal icon lights only if the entity lists that
                        // element. Example: elements {DutyOfCare, Breach} give those two icons
                        // correctColor at alpha 1, causation and defences neutralColor at 0.1, and
                        // a Score of 2.
                        if (crossFade)
                        {
                            dutyOfCareImage.CrossFadeColor(GetColorAtAlpha(GetEntityImageColor(entity.LegalElements.Contains(LegalElement.DutyOfCare)), GetEntityImageAlpha(entity.LegalElements.Contains(LegalElement.DutyOfCare))), m_FadeDuration, true, true);
                            breachImage.CrossFadeColor(GetColorAtAlpha(GetEntityImageColor(entity.LegalElements.Contains(LegalElement.Breach)), GetEntityImageAlpha(entity.LegalElements.Contains(LegalElement.Breach))), m_FadeDuration, true, true);
                            causationImage.CrossFadeColor(GetColorAtAlpha(GetEntityImageColor(entity.LegalElements.Contains(LegalElement.CausationAndRemoteness)), GetEntityImageAlpha(entity.LegalElements.Contains(LegalElement.CausationAndRemoteness))), m_FadeDuration, true, true);
                            defencesImage.CrossFadeColor(GetColorAtAlpha(GetEntityImageColor(entity.LegalElements.Contains(LegalElement.Defence)), GetEntityImageAlpha(entity.LegalElements.Contains(LegalElement.Defence))), m_FadeDuration, true, true);
                            // The distractor icon stays dim for real evidence.
                            distractorImage.CrossFadeColor(GetColorAtAlpha(neutralColor, m_DisabledAlpha), m_FadeDuration, true, true);
                        }
                        else
                        {
                            dutyOfCareImage.color = GetColorAtAlpha(GetEntityImageColor(entity.LegalElements.Contains(LegalElement.DutyOfCare)), GetEntityImageAlpha(entity.LegalElements.Contains(LegalElement.DutyOfCare)));
                            breachImage.color = GetColorAtAlpha(GetEntityImageColor(entity.LegalElements.Contains(LegalElement.Breach)), GetEntityImageAlpha(entity.LegalElements.Contains(LegalElement.Breach)));
                            causationImage.color = GetColorAtAlpha(GetEntityImageColor(entity.LegalElements.Contains(LegalElement.CausationAndRemoteness)), GetEntityImageAlpha(entity.LegalElements.Contains(LegalElement.CausationAndRemoteness)));
                            defencesImage.color = GetColorAtAlpha(GetEntityImageColor(entity.LegalElements.Contains(LegalElement.Defence)), GetEntityImageAlpha(entity.LegalElements.Contains(LegalElement.Defence)));
                            distractorImage.color = GetColorAtAlpha(neutralColor, m_DisabledAlpha);
                        }

                        // Length counts each entry, so a repeated element adds twice though it
                        // lights only one icon.
                        Score = entity.LegalElements.Length;
                    }
                    break;

                // Ignoring an entity dims the legal icons and judges only the distractor icon:
                // correctColor when IsCorrectlyIdentified is true, otherwise incorrectColor, both
                // at full alpha.
                case SelectionChoice.Ignore:

                    if (crossFade)
                    {
                        dutyOfCareImage.CrossFadeColor(GetColorAtAlpha(neutralColor, m_DisabledAlpha), m_FadeDuration, true, true);
                        breachImage.CrossFadeColor(GetColorAtAlpha(neutralColor, m_DisabledAlpha), m_FadeDuration, true, true);
                        causationImage.CrossFadeColor(GetColorAtAlpha(neutralColor, m_DisabledAlpha), m_FadeDuration, true, true);
                        defencesImage.CrossFadeColor(GetColorAtAlpha(neutralColor, m_DisabledAlpha), m_FadeDuration, true, true);
                        distractorImage.CrossFadeColor(GetColorAtAlpha(entityCorrect ? correctColor : incorrectColor, m_EnabledAlpha), m_FadeDuration, true, true);
                    }
                    else
                    {
                        dutyOfCareImage.color = GetColorAtAlpha(neutralColor, m_DisabledAlpha);
                        breachImage.color = GetColorAtAlpha(neutralColor, m_DisabledAlpha);
                        causationImage.color = GetColorAtAlpha(neutralColor, m_DisabledAlpha);
                        defencesImage.color = GetColorAtAlpha(neutralColor, m_DisabledAlpha);
                        distractorImage.color = GetColorAtAlpha(entityCorrect ? correctColor : incorrectColor, m_EnabledAlpha);
                    }

                    Score = 0;
                    break;
            }

            // The name and sprite are written after the icons, and each is skipped when its
            // reference is unset.
            if (entityText != null)
                entityText.text = entity.ItemName;

            if (entityImage != null)
                entityImage.sprite = entity.Icon;
        }

        /// <summary>
        /// true gives m_EnabledAlpha (1) and false gives m_DisabledAlpha (0.1).
        /// </summary>
        private float GetEntityImageAlpha(bool contains)
        {
            return contains ? m_EnabledAlpha : m_DisabledAlpha;
        }

        /// <summary>
        /// Paired with GetEntityImageAlpha: a listed element is shown in correctColor and an
        /// unlisted one in neutralColor.
        /// </summary>
        private Color GetEntityImageColor(bool contains)
        {
            return contains ? correctColor : neutralColor;
        }

        /// <summary>
        /// Color is a struct, so only the copy changes and the caller's colour is left as it was.
        /// Example: incorrectColor (1, 0, 0, 1) at 0.1 returns (1, 0, 0, 0.1).
        /// </summary>
        private Color GetColorAtAlpha(Color color, float alpha)
        {
            var assignedColor = color;
            assignedColor.a = alpha;
            return assignedColor;
        }

    }
}
