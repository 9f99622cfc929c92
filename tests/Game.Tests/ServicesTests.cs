using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's services: marketing analytics reaching the analytics stand-ins.
    /// </summary>
    [Collection("Engine")]
    public class ServicesTests
    {
        private static string CaptureConsole(Action action)
        {
            TextWriter original = Console.Out;
            StringWriter capture = new StringWriter();
            Console.SetOut(capture);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            return capture.ToString();
        }

        [Fact]
        public void LogVisitMenuReachesBothAnalyticsSystemsWithTheMenuVisitEvent()
        {
            string output = CaptureConsole(() => UnityService<MarketingServices>.Instance.LogVisitMenu(Analytics.Menus.GearUp));

            Assert.Contains("[GameAnalytics] CustomEvent", output);
            Assert.Contains("\"event_id\":\"" + Analytics.EventId.MenuVisit + "\"", output);
            Assert.Contains("[Swrve] event " + Analytics.EventId.MenuVisit, output);
            Assert.Contains(Analytics.Menus.GearUp, output);
        }

        [Fact]
        public void FunnelStepIsSentOnlyTheFirstTime()
        {
            PlayerPrefs.DeleteKey("MarketingServices.FunnelLogged." + FtueProgress.FunnelEvent.FTUEGearUp);

            bool first = false;
            bool second = true;
            string output = CaptureConsole(() =>
            {
                first = UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEGearUp);
                second = UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEGearUp);
            });

            Assert.True(first);
            Assert.False(second);
            Assert.Equal(2, output.Split("[Swrve] event " + Analytics.EventId.FTUEGearUp).Length);
        }
    }
}
