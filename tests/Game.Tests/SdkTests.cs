/*
 * Runs game code that relies on SDK libraries: MiniJSON reading a Graph API reply the way the
 * share button does, and the Preloader's check for an expansion file. Each instance makes its own
 * temporary OBB folder, points OBB_PATH at it, and removes both in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's code running through the SDK stand-ins.
    /// </summary>
    [Collection("Engine")]
    public class SdkTests : IDisposable
    {
        /// <summary>
        /// A GUID in format N (32 hex digits, no hyphens) keeps the folder unique to each test
        /// instance.
        /// </summary>
        private readonly string _obbFolder = Path.Combine(Path.GetTempPath(), "sdk-tests-obb-" + Guid.NewGuid().ToString("N"));

        public SdkTests()
        {
            Engine.Reset();
            Directory.CreateDirectory(_obbFolder);
            Environment.SetEnvironmentVariable("OBB_PATH", _obbFolder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("OBB_PATH", null);
            Directory.Delete(_obbFolder, true);
            Engine.Reset();
        }

        /// <summary>
        /// A Graph API body read back the way FacebookShareButton reads it (dictionaries, lists,
        /// strings cast directly), and written again unchanged.
        /// </summary>
        [Fact]
        public void MiniJsonRoundTripKeepsTheShapesSrcCastsTo()
        {
            string body = "{\"data\":[{\"permission\":\"publish_actions\",\"status\":\"granted\"}],\"count\":2,\"ratio\":0.5,\"ok\":true,\"next\":null}";

            Dictionary<string, object> read = Json.Deserialize(body) as Dictionary<string, object>;
            Dictionary<string, object> permission = (read["data"] as List<object>)[0] as Dictionary<string, object>;

            Assert.Equal("publish_actions", (string)permission["permission"]);
            // Whole numbers come back as long and fractions as double, so casts must use those
            // types; the serialized text matches the input exactly, keys in their original order.
            Assert.Equal(2L, read["count"]);
            Assert.Equal(0.5, read["ratio"]);
            Assert.Equal(body, Json.Serialize(read));
            // Malformed input yields null rather than an exception.
            Assert.Null(Json.Deserialize("{not json"));
        }

        [Fact]
        public void PreloaderLoadsTheNextSceneWhenTheMainObbIsThere()
        {
            File.WriteAllText(Path.Combine(_obbFolder, "main.1.com.game.obb"), "obb");

            new GameObject("Preloader").AddComponent<Preloader>();
            Engine.Run(1, 0.02f);

            Assert.Equal("bootstrap", Application.loadedLevelName);
        }

        [Fact]
        public void PreloaderWaitsWhileTheMainObbIsMissing()
        {
            File.WriteAllText(Path.Combine(_obbFolder, "patch.1.com.game.obb"), "obb");

            new GameObject("Preloader").AddComponent<Preloader>();
            // Sixty frames of 0.05 s, three simulated seconds, with only a patch file present: no
            // level gets loaded.
            Engine.Run(60, 0.05f);

            Assert.Equal(string.Empty, Application.loadedLevelName);
        }
    }
}
