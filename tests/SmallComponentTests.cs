/*
 * Checks small app components one at a time. The server-backed class starts the in-process server
 * for point uploads and remote pictures; the plain class covers local image files, a crash test
 * script, the player's body and phone text formatting. Each test builds its objects inside
 * PlayerLoop.Build, advances frames with Frame, RunFrames or RunUntil, and checks results through
 * component fields, Debug.lines and the shared Store.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Xunit;

namespace Tests
{
    /// <summary>Small components against the game server stand-in, started in-process on a free loopback port.</summary>
    public class SmallComponentServerTests : PlayerTest
    {
        const string Picture = "https://static.example/media/blank.png";

        public SmallComponentServerTests()
        {
            StartServer();
        }

        [Fact]
        public void UploadsReachTheServerAndTheNextMondayEveningIsLogged()
        {
            // UploadZip sends profile 33 with its placeholder token: the test's own account.
            User user = GameServerHost.Store.Add(new User());
            user.profile.id = 33;
            user.token = "YOUR_TEST_TOKEN";
            Directory.CreateDirectory(dataPath);
            // The saved progress has a single step worth 80 points, which is expected back both as
            // the record's point and in its steps map.
            File.WriteAllText(Path.Combine(dataPath, "test_up.json"), "{\"steps\":{\"7\":{\"point\":80,\"result\":{}}},\"extra\":1}");

            UploadZip zip = null;
            PlayerLoop.Build(() => zip = Make<UploadZip>("Upload"));
            PlayerLoop.Frame();
            // UploadZip logs its next scheduled time on the first frame; the test expects a Monday
            // at hour 20, zero to six days from today.
            DateTime monday = DateTime.Parse(Debug.lines.Last());
            Assert.Equal(DayOfWeek.Monday, monday.DayOfWeek);
            Assert.Equal(20, monday.Hour);
            Assert.InRange((monday.Date - DateTime.Today).Days, 0, 6);

            zip.GetJson();
            zip.UpPointToServer();
            // Waits for the reply line that starts with "mess: ", then checks that it is the
            // success text.
            Assert.True(PlayerLoop.RunUntil(() => Debug.lines.Any(l => l.StartsWith("mess: ")), 30f));
            Assert.Contains("mess: Points saved", Debug.lines);
            PointRecord points = GameServerHost.Store.Points.Single();
            // The written file holds no level, unit, lesson or part ids, so these values come from
            // the upload itself.
            Assert.Equal((33, 24, 88, 215, 402, 80f), (points.profileId, points.levelId, points.unitId, points.lessonId, points.partId, points.point));
            Assert.Equal(80f, points.steps["7"]);
        }

        [Fact]
        public void CardPicturesArriveAfterTheirTexts()
        {
            ProfileCardController profile = null;
            NotifyCardController notice = null;
            PlayerLoop.Build(() =>
            {
                profile = Make<ProfileCardController>("ProfileCard");
                profile.avatarImage = Make<Image>("Avatar", profile.transform);
                profile.nameText = Label("Name", profile.transform);
                profile.ageText = Label("Age", profile.transform);
                notice = Make<NotifyCardController>("NotifyCard");
                notice.icon = Make<ProceduralImage>("Icon", notice.transform);
                notice.contentText = Label("Content", notice.transform);
                notice.timeCountText = Label("Time", notice.transform);
            });

            profile.Initialize(Picture, "Lan", "7");
            notice.Initialize("n1", Picture, "A new lesson", "2 hours ago");
            Sprite loose = null;
            profile.StartCoroutine(ImagePersistor.GetImageFromURL(Picture, s => loose = s));
            Assert.Equal(("Lan", "7", true), (profile.nameText.text, profile.ageText.text, profile.ageText.gameObject.activeSelf));
            Assert.Equal(("n1", "A new lesson", "2 hours ago"), (notice.idNotify, notice.contentText.text, notice.timeCountText.text));
            // Initialize sets the texts at once, but the pictures only arrive on later frames.
            Assert.True(profile.avatarImage.sprite == null && notice.icon.sprite == null);

            Assert.True(PlayerLoop.RunUntil(() => profile.avatarImage.sprite != null && notice.icon.sprite != null && loose != null, 30f));
            foreach (Sprite s in new[] { profile.avatarImage.sprite, notice.icon.sprite, loose })
            {
                // All three sprites come from the same picture, which is 8 by 8.
                Assert.Equal((8f, 8f), (s.rect.width, s.rect.height));
            }
        }
    }

    public class SmallComponentTests : PlayerTest
    {
        [Fact]
        public void ImagesSaveLoadCopyAndDuplicateWithTheirSizes()
        {
            var texture = new Texture2D(300, 200);
            string saved = LocalPathUtils.GetSpritePathByName("Avatar", "cat");
            ImagePersistor.SaveTextureToFile(texture, saved);
            Sprite loaded = ImagePersistor.GetSpriteFromLocal(saved);
            Assert.Equal((300f, 200f), (loaded.rect.width, loaded.rect.height));

            // The file holds the texture as it was, and the copy holds the file; so does the duplicate.
            string copy = LocalPathUtils.GetTempImagePathForProfile("33");
            Assert.True(ImagePersistor.CopyImage(saved, copy));
            // The copy matches the saved file byte for byte, and both match a fresh 300 by 200
            // texture's PNG, so the texture was saved unchanged.
            Assert.Equal(File.ReadAllBytes(saved), File.ReadAllBytes(copy));
            Assert.Equal(new Texture2D(300, 200).EncodeToPNG(), File.ReadAllBytes(copy));
            Assert.Equal(File.ReadAllBytes(saved), ImagePersistor.DuplicateTexture(texture).EncodeToPNG());

            string missing = Path.Combine(dataPath, "none.png");
            // A missing source file gives false instead of an exception.
            Assert.False(ImagePersistor.CopyImage(missing, copy));
            Sprite avatarDefault = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            Resources.Register("AvatarDefault", avatarDefault);
            // Loading a missing file falls back to the AvatarDefault sprite from Resources.
            Assert.Same(avatarDefault, ImagePersistor.GetSpriteFromLocal(missing));
        }

        [Fact]
        public void CrashlyticsTesterThrowsOnTheFirstFrameThenAfterSixtyQuietOnes()
        {
            PlayerLoop.Build(() => Make<CrashlyticsTester>("Tester"));
            PlayerLoop.Frame();
            // One exception on the first frame, none over the next 60, and a second one on frame
            // 62.
            Assert.Single(PlayerLoop.exceptions);
            PlayerLoop.RunFrames(60);
            Assert.Single(PlayerLoop.exceptions);
            PlayerLoop.Frame();
            Assert.Equal(2, PlayerLoop.exceptions.Count);
            Assert.All(PlayerLoop.exceptions, e => Assert.Equal("test exception please ignore", e.Message));
        }

        [Fact]
        public void PlayButtonMakesThePlayersBodyDynamic()
        {
            Player player = null;
            PlayerLoop.Build(() =>
            {
                player = Make<Player>("Player");
                player.rb = player.gameObject.AddComponent<Rigidbody2D>();
                player.rb.bodyType = RigidbodyType2D.Kinematic;
            });
            // Three frames with no input leave the body kinematic.
            PlayerLoop.RunFrames(3);
            Assert.Equal(RigidbodyType2D.Kinematic, player.rb.bodyType);
            Input.SetButtonDown("Play");
            PlayerLoop.Frame();
            Assert.Equal(RigidbodyType2D.Dynamic, player.rb.bodyType);
        }

        [Fact]
        public void PhoneTextsShowTheNumberWithPlus84()
        {
            PhoneForm form = null;
            PhoneNumbersController numbers = null;
            PlayerLoop.Build(() =>
            {
                form = Make<PhoneForm>("PhoneForm");
                form.toPhoneNumbers = Label("To", form.transform);
                numbers = Make<PhoneNumbersController>("PhoneNumbers");
                numbers.toPhoneNumbers = Label("To", numbers.transform);
            });
            // Outer spaces are trimmed and a leading 0 or 84 becomes +84; 902030405, which has
            // neither, is shown as typed.
            foreach ((string typed, string shown) in new[] { (" 0902030405 ", "+84902030405"), ("84902030405", "+84902030405"), ("902030405", "902030405") })
            {
                form.SetTextToPhoneNumbers(typed);
                numbers.SetTextToPhoneNumbers(typed);
                Assert.EndsWith(" <b>" + shown + "</b>.", form.toPhoneNumbers.text);
                Assert.Equal(form.toPhoneNumbers.text, numbers.toPhoneNumbers.text);
            }
        }
    }
}
