/*
 * Runs the text side of the talent-upgrade tutorial. openText and SwapText set the masking and
 * hand the term to WriteText, which looks up its translation and starts a typewriter reveal that
 * Update advances. The reveal ends in skipText, reached when all letters are out or when it is
 * called early; skipText shows the full text and runs the stored callback once. CloseText ends the
 * text without the callback. The remaining methods move the hand pointers from the page tutorial
 * to the academy to the upgrade button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Belvovia
{
    /// <summary>
    /// The lesson's convo panel, which writes a term's text letter by letter, and the panels and
    /// hands that point the way.
    /// </summary>
    public class UpgradeTalentTutorialView : MonoBehaviour
    {
        public Building building;
        public Button skipTextBtn;
        public Button smallConvoButton;
        public Button pageSelectionBtn;
        public GameObject convo;
        public Text convoText;
        public GameObject masking;
        public GameObject smallBlackPanel;
        public GameObject handClaim;
        public GameObject handPage;
        public GameObject pageTutorial;
        public GameObject handAcademy;
        public GameObject handUpgrade;
        public float lettersPerSecond = 40;

        string fullText = string.Empty;
        /// <summary>
        /// A fractional letter count, so rates below one letter per frame still build up.
        /// </summary>
        float letters;
        bool writing;
        Action textCallback;

        void Update()
        {
            if (!writing) return;
            // Time.deltaTime is scaled, so the reveal stops while TimeManager pauses and speeds up
            // with the game. Example: 40 letters per second over 0.5 s reveal 20 letters.
            letters += lettersPerSecond * Time.deltaTime;
            if (letters >= fullText.Length)
                skipText();
            else
                convoText.text = fullText.Substring(0, (int)letters);
        }

        public void openText(string term, bool bigConvo, bool disableMasking, Action callback, TutorialConvo convoType)
        {
            masking.SetActive(!disableMasking);
            WriteText(term, callback);
        }

        public void SwapText(string term, bool bigConvo, MaskingTalent mask, bool waitText, Action callback)
        {
            // Any MaskingTalent other than NONE shows the masking.
            masking.SetActive(mask != MaskingTalent.NONE);
            WriteText(term, callback);
        }

        void WriteText(string term, Action callback)
        {
            convo.SetActive(true);
            // A term with no translation is shown as written.
            fullText = I2.Loc.LocalizationManager.GetTermTranslation(term) ?? term;
            letters = 0;
            convoText.text = string.Empty;
            // A new text replaces a pending callback without running it.
            textCallback = callback;
            writing = true;
        }

        /// <summary>
        /// Makes the text whole at once and runs its callback.
        /// </summary>
        public void skipText()
        {
            // The guard makes a second skip, or a skip after the reveal has ended, a no-op.
            if (!writing) return;
            writing = false;
            convoText.text = fullText;
            Debug.Log("Tutorial: " + fullText);
            Action callback = textCallback;
            // Cleared before the call, so a callback that opens new text keeps that text's own
            // callback.
            textCallback = null;
            if (callback != null) callback();
        }

        public void CloseText()
        {
            writing = false;
            textCallback = null;
            convo.SetActive(false);
        }

        public void BackToDefault()
        {
            CloseText();
            masking.SetActive(false);
            smallBlackPanel.SetActive(false);
            handClaim.SetActive(false);
            handPage.SetActive(false);
            pageTutorial.SetActive(false);
            handAcademy.SetActive(false);
            handUpgrade.SetActive(false);
        }

        public void pageTutorialOpen()
        {
            pageTutorial.SetActive(true);
        }

        public void movetoAcademyTutorial()
        {
            pageTutorial.SetActive(false);
            handAcademy.SetActive(true);
        }

        public void upgradeTalentTutorial()
        {
            handAcademy.SetActive(false);
            handUpgrade.SetActive(true);
        }
    }
}
