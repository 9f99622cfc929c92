/*
 * Tests the course progression asset and the config loaders against the shipped Resources data,
 * and drives the course card UI against a fresh player profile. Most tests read the shared map
 * config singleton directly, with no setup. Only the locked-course test builds a new profile
 * through StartWithNewProfile, and Dispose removes the temporary data folder afterwards.
 * WithWidgets and FillWidgets stand in for a scene: they create a behaviour and give each of its
 * public object and component fields an object of its own, so that UI code can run without a scene
 * file.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The course progression asset as the game reads it (holes by level number, their course,
    /// club-house unlock conditions, leaderboards) and the config bases' loading of the assets
    /// that ship under Resources.
    /// </summary>
    [Collection("Engine")]
    public class CourseConfigTests : IDisposable
    {
        /// <summary>
        /// Stays null unless a test calls StartWithNewProfile, which is why Dispose uses a
        /// null-conditional call.
        /// </summary>
        private TestDataFolder _data;

        public void Dispose()
        {
            _data?.Dispose();
        }

        private void StartWithNewProfile()
        {
            // The order matters. The engine is cleared first, then a fresh data folder is created,
            // and only then are the downloader reset and the players loaded, so that loading reads
            // the empty new folder rather than data left by an earlier test.
            Engine.Reset();
            _data = new TestDataFolder();
            UnityService<AssetDownloader>.Instance.Reset();
            UnityService<PersistentManager>.Instance.LoadPlayers();
        }

        /// <summary>
        /// A behaviour with its widgets, as its scene fills them: each public GameObject or
        /// component field gets an object of its own (the game's own widget classes get theirs in
        /// turn); the owner is left out.
        /// </summary>
        private static T WithWidgets<T>() where T : Component
        {
            GameObject go = new GameObject(typeof(T).Name);
            // In Unity, a component added to an inactive object gets no Awake or OnEnable until
            // the object is activated. Keeping the object inactive until the fields are filled
            // means those callbacks see the widgets already in place.
            go.SetActive(false);
            T behaviour = go.AddComponent<T>();
            FillWidgets(behaviour, true);
            go.SetActive(true);
            return behaviour;
        }

        private static void FillWidgets(Component behaviour, bool fillOwnWidgets)
        {
            // DeclaredOnly means public fields inherited from a base class are not filled and stay
            // at their defaults.
            foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(behaviour, new GameObject(field.Name));
                }
                else if (typeof(Component).IsAssignableFrom(field.FieldType) && field.Name != "Owner")
                {
                    Component widget = new GameObject(field.Name).AddComponent(field.FieldType);
                    // Recursion goes only one level deep, because the nested call passes false. A
                    // game widget's own widgets get objects, but their fields stay empty. Engine
                    // and library component types are never recursed into.
                    if (fillOwnWidgets && field.FieldType.Assembly == typeof(CourseSelectItem).Assembly)
                    {
                        FillWidgets(widget, false);
                    }
                    field.SetValue(behaviour, widget);
                }
            }
        }
        /// <summary>
        /// Reads the singleton on every access, so all tests share one loaded map asset.
        /// </summary>
        private static GameProgressionMapSettings Map
        {
            get { return ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance; }
        }

        [Fact]
        public void MapSettingsFindAHoleByLevelNumberAndItsCourse()
        {
            LevelInfo hole = Map.GetLevelInfoByLevelNumber(20);

            Assert.Equal(20, hole.LevelNumber);
            Assert.Equal(3, hole.Par);
            Assert.Equal(LevelInfo.WindSpeed.Strong, hole.LevelWindSpeed);
            Assert.Equal(LevelInfo.Size.Small, hole.CupSize);
            // The course index is zero-based and the course number is one-based: level 20 is in
            // index 1, which is course number 2.
            Assert.Equal(1, Map.GetCourseIndexByLevelNumber(20));
            Assert.Equal(2, Map.GetCourseNumber(20));
            CourseInfo course = Map.GetCourseInfoByLevelNumber(20);
            // Assert.Same checks that the lookup by level and the lookup by index return the same
            // CourseInfo instance, not a copy.
            Assert.Same(Map.GetCourseInfoByCourseIndex(1), course);
            Assert.Equal("Hawaii", course.CourseThemeName);
            Assert.Equal(18, course.Levels.Count);
            Assert.Equal(72, course.GetCoursePar());
        }

        [Fact]
        public void ALevelNumberOfNoCourseFindsNothing()
        {
            // Level 55 would be hole 1 of a fourth course, which there isn't.
            Assert.Null(Map.GetLevelInfoByLevelNumber(55));
            Assert.Equal(-1, Map.GetCourseIndexByLevelNumber(55));
            Assert.Null(Map.GetCourseInfoByLevelNumber(55));
            // Each lookup reports a missing course in its own way: null for info objects, -1 for
            // an index and 0 for a course number.
            Assert.Equal(0, Map.GetCourseNumber(55));
        }

        [Fact]
        public void ACourseIsFoundByTheSceneOfOneOfItsHoles()
        {
            CourseInfo course;
            LevelInfo hole;
            Map.GetCourseAndLevelInfoByLevelName("Hole38", out course, out hole);

            Assert.Equal(3, course.CourseNumber);
            Assert.Equal(38, hole.LevelNumber);

            Map.GetCourseAndLevelInfoByLevelName("NoSuchScene", out course, out hole);
            Assert.Null(course);
            Assert.Null(hole);
        }

        [Fact]
        public void CourseUnlockConditionsGiveTheCourseToCompleteTheStarsAndTheFee()
        {
            // Read by position, as CourseSelectItem and PlayerScore do: [0] course to complete,
            // [1] stars, [2] membership fee.
            List<ClubHouseConditions.Condition> conditions = ClubHouseConditionsManager.Instance.RetrieveCourseConditions(1);

            Assert.Equal(1, conditions[0].CourseIndexToComplete);
            Assert.Equal(6, conditions[1].StarsNeeded);
            Assert.False(string.IsNullOrEmpty(conditions[1].Description));
            Assert.Equal(5000, conditions[2].MembershipFee);

            List<ClubHouseConditions.Condition> first = ClubHouseConditionsManager.Instance.RetrieveCourseConditions(0);
            // The first course needs no stars, so its star condition has 0 and an empty
            // description.
            Assert.Equal(0, first[1].StarsNeeded);
            Assert.True(string.IsNullOrEmpty(first[1].Description));
        }

        [Fact]
        public void CourseLeaderboardsAreFoundByNameNotByPosition()
        {
            // LeaderboardName holds the courses out of order (Course2 comes after H36).
            Assert.Equal(LeaderboardName.Course1, CourseInfoExtension.RetrieveCourseLeaderboardName(0));
            Assert.Equal(LeaderboardName.Course2, CourseInfoExtension.RetrieveCourseLeaderboardName(1));
            Assert.Equal(LeaderboardName.Course7, CourseInfoExtension.RetrieveCourseLeaderboardName(6));
        }

        [Fact]
        public void ACopiedHoleChangesItsTeeWithoutTouchingTheAsset()
        {
            LevelInfo asset = Map.GetLevelInfoByLevelNumber(1);
            // Copy constructor. The tee change below applies only to the copy, and the asserts on
            // the asset confirm it still has its short tee at 330, against 385 for the copy's long
            // tee.
            LevelInfo play = new LevelInfo(asset);

            play.SetTeePosition(LevelInfo.StartPosition.LongTee);

            Assert.Equal(LevelInfo.StartPosition.LongTee, play.GetTeePosition());
            Assert.Equal(385f, play.GetDistanceFromTeePosition(play.GetTeePosition()));
            Assert.Equal(LevelInfo.StartPosition.ShortTee, asset.GetTeePosition());
            Assert.Equal(330f, asset.GetDistanceFromTeePosition(asset.GetTeePosition()));
        }

        [Fact]
        public void ADownloadableConfigWithNoDownloadedBundleLoadsItsLocalCopy()
        {
            IAPDataConfig iap = ConfigPattern<IAPDataConfig, IAPData>.Instance;
            // Unloads first, so that LoadConfig is exercised from the unloaded state rather than
            // passing on an earlier load.
            iap.UnloadConfig();
            Assert.False(iap.IsLoaded());

            iap.LoadConfig();

            Assert.True(iap.IsLoaded());
            Assert.Equal(PurchaseProductType.SoftCurrency, iap.GetProductType("com.golf.sc.small"));
            // An unknown product id gives None rather than throwing.
            Assert.Equal(PurchaseProductType.None, iap.GetProductType("com.golf.no.such.pack"));
        }

        [Fact]
        public void ALockedCourseAsksForItsStarsAndFeeAndAVipMemberMayBuyItWithoutTheStars()
        {
            StartWithNewProfile();
            CourseInfo second = Map.GetCourseInfoByCourseIndex(1);
            CourseSelectItem item = WithWidgets<CourseSelectItem>();

            item.InitInfo(second);

            // The fee label uses the game's thousands formatting, so the expected text is built
            // with the same extension method instead of being written as a literal.
            Assert.Equal(5000.AddCommaBetweenThousand(), item.SoftCurrencyLabel.text);
            // A new profile has earned no stars yet, so it shows 0 of the 6 needed, the unlock
            // collider is off and the VIP upgrade prompt is shown.
            Assert.Equal("0/6", item.CourseRestriction.StarRemaining.text);
            Assert.False(item.UnlockButtonCollider.enabled);
            Assert.True(item.UpgradeVipState.activeSelf);

            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasVipMembership();
            // InitInfo is called again so the card rereads the profile. With VIP membership the
            // unlock collider turns on even though the stars are still 0, and the upgrade prompt
            // hides.
            item.InitInfo(second);

            Assert.True(item.UnlockButtonCollider.enabled);
            Assert.False(item.UpgradeVipState.activeSelf);
        }
    }
}
