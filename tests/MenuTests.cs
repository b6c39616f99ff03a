/*
 * Walks the menus through the real ScreenManager by tapping screen coordinates and waiting for the
 * next screen type, then checks the settings and phone tasks each tap leaves behind. ToMainMenu
 * and OpenTrialList are the shared routes the other test classes also take to reach the main menu
 * and the trial level list. Output captures what a tap writes to the console, which is where these
 * tests read the phone tasks and their values.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Tanks_Classic.Utils;
using Xunit;

namespace Tanks_Classic.Tests
{
    /// <summary>
    /// The menu screens as the screen manager runs them: each opens with its buttons and its
    /// main button does what the code says.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        internal static MainMenuScreen ToMainMenu(GameHarness h)
        {
            // A tap near the top of the splash screen leaves it for the main menu.
            h.Tap(240, 20);
            return h.WaitFor<MainMenuScreen>();
        }

        /// <summary>From the main menu through Play and Normal to the trial level list.</summary>
        internal static TrialLevelSelectionScreen OpenTrialList(GameHarness h)
        {
            // (240, 370) is Play on the main menu and (240, 200) is Normal in the mode list.
            h.Tap(240, 370);
            h.WaitFor<ModeSelectionScreen>();
            h.Tap(240, 200);
            return h.WaitFor<TrialLevelSelectionScreen>();
        }

        static string Output(Action action)
        {
            // Console.Out is put back in finally, so an action that throws does not leave later
            // output captured.
            TextWriter old = Console.Out;
            StringWriter text = new StringWriter();
            Console.SetOut(text);
            try { action(); } finally { Console.SetOut(old); }
            return text.ToString();
        }

        [Fact]
        public void OptionsSaveSoundOffAndBackReturns()
        {
            using (GameHarness h = new GameHarness())
            {
                ToMainMenu(h);
                // (140, 590) opens Options and (360, 220) there turns the sound off.
                h.Tap(140, 590);
                h.WaitFor<OptionsScreen>();
                h.Tap(360, 220);
                Assert.False(Config.Sound);
                h.Back();
                h.WaitFor<MainMenuScreen>();
                // Setting Sound in memory and then reloading shows that the false comes from the
                // save.
                Config.Sound = true;
                Config.CargarConfig();
                Assert.False(Config.Sound);
            }
        }

        [Fact]
        public void ModeSelectionInTheTrialLeadsToTankSelectionOrThePurchaseScreen()
        {
            using (GameHarness h = new GameHarness())
            {
                ToMainMenu(h);
                // Even with the retro mode unlocked, its button at (240, 300) leads to the
                // purchase screen in the trial.
                Config.ModeRetroUnlocked = true;
                h.Tap(240, 370);
                h.WaitFor<ModeSelectionScreen>();
                h.Tap(240, 300);
                h.WaitFor<PurchaseScreen>();
                // Back from the purchase screen reaches the main menu, not the mode list, so Play
                // is tapped again.
                h.Back();
                h.WaitFor<MainMenuScreen>();
                h.Tap(240, 370);
                h.WaitFor<ModeSelectionScreen>();
                // (240, 600) leads to tank selection and sets Mode to 4.
                h.Tap(240, 600);
                h.WaitFor<TankSelectionScreen>();
                Assert.Equal(4, Config.Mode);
            }
        }

        [Fact]
        public void TrialLevelListTakesTapsOnUnlockedLevelsAndHoldsAsCodeDigits()
        {
            using (GameHarness h = new GameHarness())
            {
                ToMainMenu(h);
                TrialLevelSelectionScreen list = MenuTests.OpenTrialList(h);

                // (352, 260) falls on a level the fresh save has not unlocked, so no load is asked
                // for.
                h.Tap(352, 260);
                Assert.False(GameHarness.Field<bool>(list, "loadNext"));

                h.Touch(Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Pressed, 128, 260);
                // Held long enough, with real sleeps for the touch panel's clock, the button
                // enters 1 as the first code digit instead of loading its level.
                h.Until(() => GameHarness.Field<int[]>(list, "code")[0] == 1, 200, 16, realTime: true);
                h.Touch(Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Released, 128, 260);
                h.Frames(40);
                Assert.False(GameHarness.Field<bool>(list, "loadNext"));

                // A plain tap on the same button loads its level.
                h.Tap(128, 260);
                Assert.True(GameHarness.Field<bool>(list, "loadNext"));
                h.WaitFor<GameplayScreen>();
            }
        }

        [Fact]
        public void ExtrasHandEachPhoneTaskItsValues()
        {
            using (GameHarness h = new GameHarness())
            {
                ToMainMenu(h);
                h.Tap(360, 590);
                h.WaitFor<InfoScreen>();
                // Each tap must write its named task and values; the info screen stays on top
                // after all five.
                Assert.Contains("MarketplaceReviewTask", Output(() => h.Tap(240, 500)));
                Assert.Contains("SearchTerms=Pixelwerk", Output(() => h.Tap(240, 600)));
                Assert.Contains("URL=http://www.pixelwerk.example", Output(() => h.Tap(112, 748)));
                Assert.Contains("To=contact@pixelwerk.example Subject=Related to Tanks Classic", Output(() => h.Tap(259, 748)));
                Assert.Contains("URL=http://social.pixelwerk.example/page", Output(() => h.Tap(407, 748)));
                Assert.IsType<InfoScreen>(h.Top);

                // How-to and credits each return to the info screen with Back.
                h.Tap(240, 200);
                h.WaitFor<HowtoScreen>();
                h.Back();
                h.WaitFor<InfoScreen>();
                h.Tap(240, 400);
                h.WaitFor<CreditsScreen>();
                h.Back();
                h.WaitFor<InfoScreen>();
                h.Tap(240, 300);
                h.WaitFor<PurchaseScreen>();
            }
        }

        [Fact]
        public void PurchaseAsksTheMarketplaceAndTheGameStaysATrial()
        {
            using (GameHarness h = new GameHarness())
            {
                ToMainMenu(h);
                h.Tap(240, 750);
                h.WaitFor<PurchaseScreen>();
                Assert.Contains("Marketplace", Output(() => h.Tap(240, 650)));
                // The purchase request leaves trial mode on in both Guide and Config.
                Assert.True(Guide.IsTrialMode);
                Assert.True(Config.IsTrial);
                // (240, 750) leads from the purchase screen back to the main menu.
                h.Tap(240, 750);
                h.WaitFor<MainMenuScreen>();
                Assert.True(Config.IsTrial);
            }
        }
    }
}
