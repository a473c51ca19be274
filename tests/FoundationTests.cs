/*
 * Tests the popup dialog manager, a hex colour parser, the connection check and two UI pieces
 * driven by player time, all run through the scripted player loop. The dialog tests build a
 * PopupManager prefab and register it under a resource name next to a canvas tagged PopupRoot.
 * They then open dialogs with the static PopUpDialog call and read the manager back from Instance.
 * The timing tests advance PlayerLoop by player seconds and check state just before and just after
 * a threshold, so the results follow Time.time rather than frame counts.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DialogTests : PlayerTest
    {
        /// <summary>
        /// Set from PopupManager.Instance after the first PopUpDialog call, so it refers to the
        /// manager that the static call produced.
        /// </summary>
        PopupManager popup;

        /// <summary>
        /// Each serialized field is wired to a named child, and each label sits under the dialog
        /// object it belongs to. The text and title arrays hold one label each, which is why the
        /// tests read index 0.
        /// </summary>
        void BuildPopupPrefab()
        {
            GameObject prefab = GameObject.NewPrefab("PopupManager");
            PlayerLoop.Build(() =>
            {
                var p = prefab.AddComponent<PopupManager>();
                p.background = Child("Background", prefab.transform);
                p.okDialogObject = Child("Ok", prefab.transform);
                p.yesNoDialogObject = Child("YesNo", prefab.transform);
                p.okLabel = Label("OkLabel", p.okDialogObject.transform);
                p.yesLabel = Label("YesLabel", p.yesNoDialogObject.transform);
                p.noLabel = Label("NoLabel", p.yesNoDialogObject.transform);
                p.dialogText = new TMP_Text[] { Label("Text", prefab.transform) };
                p.dialogTitle = new TMP_Text[] { Label("Title", prefab.transform) };
                p.FailImg = Child("Fail", prefab.transform);
                p.TrueImg = Child("True", prefab.transform);
            });
            // Registered under the PopupManager name. The canvas built next carries the PopupRoot
            // tag, which the first test expects as the parent of the shown popup.
            Resources.Register("PopupManager", prefab);
            PlayerLoop.Build(() => new GameObject("Canvas") { tag = "PopupRoot" });
        }

        [Fact]
        public void OkDialogShowsItsTextsAndRunsTheAnswer()
        {
            BuildPopupPrefab();
            bool answered = false;
            // Only the title, body and ok label are given; the dialog type is left at its default,
            // which the asserts show is the ok dialog.
            PopupManager.PopUpDialog("Title", "Body", "Fine", _dialogAnswer: () => answered = true, ImgDialog: "Fail");
            popup = PopupManager.Instance;
            Assert.Equal("PopupRoot", popup.transform.parent.gameObject.tag);
            Assert.Equal("Body", popup.dialogText[0].text);
            Assert.Equal("Title", popup.dialogTitle[0].text);
            Assert.Equal("Fine", popup.okLabel.text);
            Assert.True(popup.okDialogObject.activeInHierarchy);
            Assert.True(popup.FailImg.activeSelf);
            Assert.False(popup.TrueImg.activeSelf);

            // Dismissing with true runs the positive answer and hides both the ok dialog and the
            // shared background.
            popup.DismissDialog(true);
            Assert.True(answered);
            Assert.False(popup.okDialogObject.activeSelf);
            Assert.False(popup.background.activeSelf);

            // An answer that opens the next dialog leaves that one showing.
            PopupManager.PopUpDialog("T", "Sure?", _desiredDialog: PopupManager.DialogType.YesNoDialog, _dialogAnswer: () => PopupManager.PopUpDialog("Done", "Saved"));
            // This answer opens an ok dialog while the yes/no one is being dismissed, so the
            // assert shows the dismissal does not hide what the answer just showed.
            popup.DismissDialog(true);
            Assert.True(popup.okDialogObject.activeSelf && popup.background.activeSelf && PopupManager.showingDialog);
        }

        [Fact]
        public void YesNoDialogRunsTheNegativeAnswerOrRemovesTheManager()
        {
            BuildPopupPrefab();
            bool no = false;
            // No label text is passed, yet noLabel reads "No", so the yes/no labels have a
            // default.
            PopupManager.PopUpDialog("T", "Sure?", _desiredDialog: PopupManager.DialogType.YesNoDialog, _dialogNegativeAnswer: () => no = true);
            popup = PopupManager.Instance;
            Assert.True(popup.yesNoDialogObject.activeSelf);
            Assert.Equal("No", popup.noLabel.text);
            // With false, the negative answer runs instead of the positive one.
            popup.DismissDialog(false);
            Assert.True(no);

            // There is no negative answer this time, so dismissing with false removes the manager
            // itself, which shows only after one frame.
            PopupManager.PopUpDialog("T", "Again?", _desiredDialog: PopupManager.DialogType.YesNoDialog);
            popup.DismissDialog(false);
            PlayerLoop.Frame();
            // Checks the held reference rather than Instance, to show that the old manager object
            // is gone.
            Assert.True(popup == null);
            // Reading Instance after the removal gives a fresh manager, not the removed one.
            PopupManager next = PopupManager.Instance;
            Assert.True(next != null && next != popup);
        }
    }

    public class SmallHelperTests : PlayerTest
    {
        [Fact]
        public void ToColorReadsSixAndEightDigitsAndRejectsOtherText()
        {
            // In "#FF8000", FF gives r = 255/255 = 1, 80 gives g = 128/255 and 00 gives b = 0.
            // With six digits, alpha comes out as 1.
            Color c = "#FF8000".ToColor();
            Assert.Equal(1f, c.r);
            Assert.Equal(128 / 255f, c.g);
            Assert.Equal(0f, c.b);
            Assert.Equal(1f, c.a);
            // Eight digits without the leading '#' are read too, and the last pair is alpha: 0x44
            // = 68, so a = 68/255.
            Assert.Equal(0x44 / 255f, "11223344".ToColor().a);
            // Non-hex digits make the parse throw FormatException instead of returning a colour.
            Assert.Throws<FormatException>(() => "#GG0000".ToColor());
        }

        [Fact]
        public void ConnectionCheckFollowsReachability()
        {
            // Reachability starts out reachable, so the check is true before it is changed.
            Assert.True(CheckInternetConnection.CheckConnectionNow());
            Application.SetInternetReachability(NetworkReachability.NotReachable);
            Assert.False(CheckInternetConnection.CheckConnectionNow());
            CheckInternetConnection.CheckConnectionStatus();
            // CheckConnectionStatus logs the current reachability, and a logged line equal to
            // "NotReachable" is expected.
            Assert.Contains("NotReachable", Debug.lines);
        }
    }

    public class PlayerClockTests : PlayerTest
    {
        [Fact]
        public void ResendButtonComesBackOnlyAfterSixtySecondsOfPlayerTime()
        {
            PanelUsedCode_GetOTP panel = null;
            PlayerLoop.Build(() =>
            {
                panel = Make<PanelUsedCode_GetOTP>("OtpPanel");
                panel.timer = Label("Timer", panel.transform);
                panel.timerPa = Label("TimerRow", panel.transform);
                panel.resendOTP = Btn("Resend", panel.transform);
            });
            // Hiding the resend button starts its sixty-second countdown in player time.
            panel.SetHideBtnReSend();
            Assert.False(panel.resendOTP.gameObject.activeSelf);
            // A condition that is never true makes RunUntil simply advance 59.5 player seconds,
            // half a second short of the limit.
            PlayerLoop.RunUntil(() => false, 59.5f);
            Assert.False(panel.resendOTP.gameObject.activeSelf);
            // The button comes back within five more seconds, and the next assert pins that to no
            // earlier than 60 s.
            Assert.True(PlayerLoop.RunUntil(() => panel.resendOTP.gameObject.activeSelf, 5f));
            Assert.True(Time.time >= 60f);
            // At that point the countdown reads zero and its row is hidden.
            Assert.Equal("00:00s", panel.timer.text);
            Assert.False(panel.timerPa.gameObject.activeSelf);
        }

        [Fact]
        public void RatingPartSlidesToItsTargetAfterItsDelay()
        {
            RatingPart part = null;
            PlayerLoop.Build(() =>
            {
                part = Make<RatingPart>("Rating");
                // Starts at x 5, y -300, with a target y of 40, a delay of 2 s and a duration of 1
                // s, so the slide should be over by 3 s.
                part.transform.localPosition = new Vector3(5, -300, 0);
                part.toObject = Child("Target", null).transform;
                part.toObject.localPosition = new Vector3(0, 40, 0);
                part.duration = 1f;
                part.delay = 2f;
            });
            // At 1.9 s the delay has not run out, so y is still -300.
            PlayerLoop.RunUntil(() => false, 1.9f);
            Assert.Equal(-300f, part.transform.localPosition.y);
            // 1.9 + 1.5 = 3.4 s, which is past delay plus duration, so y has reached 40 to three
            // decimals.
            PlayerLoop.RunUntil(() => false, 1.5f);
            Assert.Equal(40f, part.transform.localPosition.y, 3);
            // The target sits at x 0, yet x stays at 5, so only y is moved.
            Assert.Equal(5f, part.transform.localPosition.x);
        }
    }
}
